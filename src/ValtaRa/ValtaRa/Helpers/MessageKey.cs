namespace ValtaRa.Helpers
{
    /// <summary>
    /// Names of the city-guide map messages.
    /// </summary>
    public enum MessageKey
    {
        BuildMap,
        MoveMap
    }
}
