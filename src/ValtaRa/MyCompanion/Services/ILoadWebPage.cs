namespace MyCompanion.Services
{
    /// <summary>
    /// Opens a web address in the device's browser.
    /// </summary>
    public interface ILoadWebPage
    {
        bool Load(string websiteUrl);
    }
}
