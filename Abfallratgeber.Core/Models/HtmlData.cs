/*
 * A piece of HTML content stored under a name.
 */
namespace Abfallratgeber.Models
{
    public class HtmlData
    {
        public string Name { get; set; }
        public string Html { get; set; }
    }
}
