namespace MyCompanion.Services
{
    /// <summary>
    /// Where a platform file path points: the app's own data or the shared storage.
    /// </summary>
    public enum TypeFilePath
    {
        ApplicationData,
        SdCard
    }
}
