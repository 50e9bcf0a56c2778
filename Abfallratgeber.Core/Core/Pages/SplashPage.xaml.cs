/*
 * XAML page typed to SplashPageViewModel via BasePage, with its markup compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Abfallratgeber.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SplashPage : Base.BasePage<ViewModels.SplashPageViewModel>
    {
        public SplashPage()
        {
            // Builds the page's controls from the compiled XAML.
            InitializeComponent();
        }
    }
}
