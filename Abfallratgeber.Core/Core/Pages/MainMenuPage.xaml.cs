/*
 * Code-behind for a flyout page whose layout comes from its XAML, compiled at build time; it adds
 * no behavior.
 */
using Abfallratgeber.Core;
using Abfallratgeber.Core.Pages;
using Abfallratgeber.UIComponents.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Abfallratgeber.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenuPage : FlyoutPage
    {
        public MainMenuPage()
        {
            // Builds the XAML-declared elements; without this call the page has none of them.
            InitializeComponent();
        }
    }
}
