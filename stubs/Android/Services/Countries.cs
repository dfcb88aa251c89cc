// Stands in for src/ValtaRa.Droid/MyCompanion/Droid/Services/Countries.cs: the device's country
// names, from .NET's regions instead of Java's locales.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common.Interfaces;

namespace MyCompanion.Droid.Services
{
    /// <summary>
    /// Cultures for the same country, such as en-US and es-US, give one name each.
    /// </summary>
    class Countries : ICountry
    {
        public List<string> GetAllNames()
        {
            var names = new List<string>();
            foreach (var culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                var region = new RegionInfo(culture.Name);
                // Names are always given in English; regions such as 001 (World) are no countries.
                var name = region.EnglishName;
                if (region.TwoLetterISORegionName.All(char.IsLetter) && name.Trim() != string.Empty && !names.Contains(name))
                    names.Add(name);
            }
            names.Sort();
            return names;
        }
    }
}
