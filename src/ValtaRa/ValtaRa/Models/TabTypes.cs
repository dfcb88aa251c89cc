namespace ValtaRa.Models
{
    /// <summary>
    /// Which home tab a congress opened: none, its news or its documents.
    /// </summary>
    public enum TabTypes
    {
        def,
        news,
        documents
    }
}
