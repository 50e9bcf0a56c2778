/*
 * A dropdown choice: an id and the text shown for it.
 */
namespace Abfallratgeber.Models
{
    public class DropDownItem
    {
        public string ID { get; set; }
        public string Text { get; set; }
    }
}
