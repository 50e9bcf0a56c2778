/*
 * Builds the page from its compiled XAML and, on each back-button click, resolves the navigation
 * service from the IoC container to go back.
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
	public partial class RecyclingYardsPage
    {
        public RecyclingYardsPage()
        {
	        InitializeComponent();
        }

        /// <summary>
        /// Event handlers must return void, so exceptions from NavigateBack cannot reach the
        /// caller.
        /// </summary>
        private async void BackButton_OnClicked(object sender, EventArgs e)
        {
            await IoC.Container.Resolve<INavigationService>().NavigateBack();
        }
    }
}
