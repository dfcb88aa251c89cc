namespace ValtaRa.Views.Renders
{
    /// <summary>
    /// Where a CPicker is used: the account form or an event.
    /// </summary>
    public enum TypeView
    {
        Create,
        Event
    }
}
