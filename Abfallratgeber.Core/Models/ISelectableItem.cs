/*
 * Items carrying a Selected flag that can be set.
 */
namespace Abfallratgeber.Models
{
    public interface ISelectableItem
    {
        bool Selected { get; set; }
    }
}
