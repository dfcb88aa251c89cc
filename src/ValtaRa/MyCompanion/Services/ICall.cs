namespace MyCompanion.Services
{
    /// <summary>
    /// Dials a phone number on the device.
    /// </summary>
    public interface ICall
    {
        bool PhoneCall(string PhoneNumber);
    }
}
