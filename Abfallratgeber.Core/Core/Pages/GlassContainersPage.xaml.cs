/*
 * A compiled XAML page tied to GlassContainersViewModel through BasePage, whose back button
 * returns to the previous page via the container's navigation service.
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
    public partial class GlassContainersPage : BasePage<GlassContainersViewModel>
    {
        public GlassContainersPage()
        {
            InitializeComponent();
        }

        private async void BackButton_OnClicked(object sender, EventArgs e)
        {
            // The service is looked up from the container on every click rather than kept in a
            // field.
            await IoC.Container.Resolve<INavigationService>().NavigateBack();
        }
    }
}
