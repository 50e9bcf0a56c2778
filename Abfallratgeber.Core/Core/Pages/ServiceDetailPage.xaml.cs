/*
 * Shows a detail page typed through BasePage to GlossaryDetailPageViewModel; its back button
 * resolves the navigation service from the Autofac container and navigates back.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Autofac;

using Abfallratgeber.Core.Pages.Base;

using Abfallratgeber.Services;
using Abfallratgeber.ViewModels;

namespace Abfallratgeber.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiceDetailPage : BasePage<GlossaryDetailPageViewModel>
    {
        public ServiceDetailPage()
        {
            InitializeComponent();
        }

        async void BackButton_OnClicked(object sender, EventArgs e)
        {
            // Resolved on each click rather than stored in a field.
            INavigationService navigationService = IoC.Container.Resolve<INavigationService>();
            await navigationService.NavigateBack();
        }
    }
}
