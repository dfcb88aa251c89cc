namespace Common.Interfaces
{
    /// <summary>
    /// The congress lists of the home banners, numbered as the server's congress kinds.
    /// </summary>
    public enum TypeMenuCongress
    {
        ComingSoon = 1,
        Current = 2,
        Past = 3
    }
}
