/*
 * Items whose content can be shown or hidden through Visible.
 */
namespace Abfallratgeber.Models
{
    public interface IExpandableItem
    {
        bool Visible { get; set; }
    }
}
