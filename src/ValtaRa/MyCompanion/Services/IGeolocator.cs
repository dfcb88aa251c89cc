namespace MyCompanion.Services
{
    /// <summary>
    /// Marks the platform's location service.
    /// </summary>
    public interface IGeolocator
    {
    }
}
