/*
 * Code-behind for a Xamarin.Forms page bound to ClothesContainersViewModel through BasePage, whose
 * only logic handles a back-button click by asking the navigation service to go back.
 */
using System;
using Abfallratgeber.Core.Pages.Base;
using Abfallratgeber.Services;
using Abfallratgeber.ViewModels;
using Autofac;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Abfallratgeber.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClothesContainersPage : BasePage<ClothesContainersViewModel>
    {
        public ClothesContainersPage()
        {
            InitializeComponent();
        }

        private async void BackButton_OnClicked(object sender, EventArgs e)
        {
            // The navigation service is looked up from the shared Autofac container on each click,
            // not stored in a field.
            await IoC.Container.Resolve<INavigationService>().NavigateBack();
        }
    }
}
