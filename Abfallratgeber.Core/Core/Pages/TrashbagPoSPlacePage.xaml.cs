/*
 * Code-behind for a Xamarin.Forms page typed to TrashbagPoSViewModel via BasePage, which loads its
 * compiled XAML and handles the back button by resolving the navigation service and navigating
 * back.
 */
using System;
using Abfallratgeber.Core.Pages.Base;
using Abfallratgeber.Services;
using Abfallratgeber.ViewModels;
using Autofac;
using Plugin.Iconize;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Abfallratgeber.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrashbagPoSPlacePage : BasePage<TrashbagPoSViewModel>
    {
        public TrashbagPoSPlacePage()
        {
            InitializeComponent();
        }
    
    
        async void BackButton_OnClicked(object sender, EventArgs e)
        {
            // The service is resolved from the shared Autofac container on each click, not held in
            // a field.
            var navigationService = IoC.Container.Resolve<INavigationService>();
    
            await navigationService.NavigateBack();
        }
    }
}
