/*
 * Page whose view model builds a web view for a navigation target, after the base constructor
 * resolves it and before the XAML loads.
 */
using Abfallratgeber.Core.Pages.Base;
using Abfallratgeber.Models;
using Abfallratgeber.ViewModels;
using Xamarin.Forms.Xaml;

namespace Abfallratgeber.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : BasePage<WebViewPageViewModel>
    {
        public WebViewPage(NavigationPage navigationPage)
        {
            ViewModel.CreateWebView(navigationPage);
            InitializeComponent();
        }
    }
}
