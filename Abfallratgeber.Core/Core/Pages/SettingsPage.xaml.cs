/*
 * Settings screen whose layout comes from its compiled XAML; the constructor only loads that
 * layout.
 */
using Abfallratgeber.Core.Pages.Base;
using Abfallratgeber.ViewModels;
using Xamarin.Forms.Xaml;

namespace Abfallratgeber.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : BasePage<SettingsPageViewModel>
    {
        public SettingsPage()
        {
            InitializeComponent();
        }
    }
}
