namespace Abfallratgeber.Models
{
    /// <summary>A group whose items show only while it is expanded.</summary>
    public interface IExpandableGroup
    {
        bool Expanded { get; set; }
        int ExpandedItemsCount { get; }
    }
}
