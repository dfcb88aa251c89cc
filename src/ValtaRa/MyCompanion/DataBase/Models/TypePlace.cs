namespace MyCompanion.DataBase.Models
{
    /// <summary>
    /// Kind of a city-guide place; the name is shown upper-cased in the detail panel.
    /// </summary>
    public enum TypePlace
    {
        Restaurant
    }
}
