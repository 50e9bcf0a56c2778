/*
 * Code-behind for a page bound to ToxicWastePlaceViewModel, where the constructor builds the
 * XAML-declared view and the back button's click handler awaits a backward navigation.
 */
using Abfallratgeber.Core.Pages.Base;
using Abfallratgeber.ValueConverters;
using Abfallratgeber.ViewModels;
using Autofac;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using ContentView = Xamarin.Forms.ContentView;

namespace Abfallratgeber.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToxicWastePlacePage
        : BasePage<ToxicWastePlaceViewModel>
    {
        public ToxicWastePlacePage()
        {
            InitializeComponent();
        }

        private async void BackButton_OnClicked(object sender, System.EventArgs e)
        {
            // The navigation service is resolved from the Autofac container on every click rather
            // than kept in a field.
            await IoC.Container.Resolve<Services.INavigationService>().NavigateBack();
        }
    }
}
