/*
 * A NavigationPage subclass that only passes its startup page to the base constructor.
 */
using Xamarin.Forms;

namespace Abfallratgeber.UIComponents.Navigation
{
    public class CustomNavigationPage : NavigationPage
    {
        public CustomNavigationPage(Page startupPage) : base(startupPage)
        {
        }
    }
}
