/*
 * A Xamarin.Forms Button subclass that adds no members of its own.
 */
using Xamarin.Forms;

namespace Abfallratgeber.UIComponents.Iconize
{
    public class CSIconButton : Button
    {
        public CSIconButton()
        {
        }
    }
}
