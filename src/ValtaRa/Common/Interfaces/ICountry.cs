using System.Collections.Generic;

namespace Common.Interfaces
{
    /// <summary>
    /// Country names known to the device, for the country pickers.
    /// </summary>
    public interface ICountry
    {
        List<string> GetAllNames();
    }
}
