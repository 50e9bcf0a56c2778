/*
 * An autocomplete entry: the name shown to the user and its phonetic form.
 */
namespace Abfallratgeber.Models
{
    public class AutocompleteDataModel
    {
        public string DisplayName { get; set; }
        public string Phonetic { get; set; }
    }
}
