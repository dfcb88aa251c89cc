namespace Common.Interfaces
{
    /// <summary>
    /// The details of a city-guide place shown when its pin is tapped.
    /// </summary>
    public interface IDetailPlace
    {
        string Phone { get; set; }
        string Url { get; set; }
        string ImagePlace { get; set; }
    }
}
