/*
 * Builds a fixed two-level menu tree once in the constructor. Leaf entries carry the page to open.
 * Group entries carry children and no page, and selecting one expands or collapses it instead of
 * navigating. Navigation goes through the injected navigation service's OpenMenuAsync, so the menu
 * never builds pages itself.
 */
using System.Collections.Generic;
using Abfallratgeber.Core.Pages.Base.MasterDetail;
using Abfallratgeber.Services;
using Xamarin.Forms;
using NavigationPage = Abfallratgeber.Models.NavigationPage;

namespace Abfallratgeber.ViewModels
{
    /// <summary>The flyout menu: entries open their page, groups open and close their children.</summary>
    public class MainMenuViewModel : BaseViewModel
    {
        private readonly INavigationService _navigationService;

        public MainMenuViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            // Flips the group's Expanded flag. Showing or hiding the children is left to whatever
            // binds to that flag.
            ToggleMenuGroupPressed = new Command<MasterPageItem>(item => item.Expanded = !item.Expanded);
            // Group entries set no Page. OnMenuItemSelected treats them as groups only because
            // their Page then equals NavigationPage.None.
            MainMenuItems = new List<MasterPageItem>
            {
                new MasterPageItem { Title = "Übersicht", Page = NavigationPage.Overview },
                new MasterPageItem { Title = "Abfall-ABC", Page = NavigationPage.Service },
                new MasterPageItem
                {
                    Title = "Standorte",
                    Children = new List<MasterPageItem>
                    {
                        new MasterPageItem { Title = "Recyclinghöfe", Page = NavigationPage.RecyclingYards },
                        new MasterPageItem { Title = "Schadstoffsammlung", Page = NavigationPage.ToxicWasteCollectionPlaces },
                        new MasterPageItem { Title = "Verkaufsstellen Restabfallsäcke", Page = NavigationPage.TrashbagPoSPlaces },
                        new MasterPageItem { Title = "Glascontainer", Page = NavigationPage.GlassContainers },
                        new MasterPageItem { Title = "Altkleidercontainer", Page = NavigationPage.ClothesContainers }
                    }
                },
                new MasterPageItem { Title = "Einstellungen", Page = NavigationPage.Settings },
                new MasterPageItem { Title = "Hilfe", Page = NavigationPage.Help },
                new MasterPageItem
                {
                    Title = "Info",
                    Children = new List<MasterPageItem>
                    {
                        new MasterPageItem { Title = "Kontakt", Page = NavigationPage.Contact },
                        new MasterPageItem { Title = "Datenschutz", Page = NavigationPage.DataProtection },
                        new MasterPageItem { Title = "Impressum", Page = NavigationPage.Imprint }
                    }
                }
            };
        }

        public List<MasterPageItem> MainMenuItems { get; }

        public Command<MasterPageItem> ToggleMenuGroupPressed { get; }

        /// <summary>
        /// Any entry whose page is not None navigates, even if it has children. All other entries
        /// only toggle their expanded state.
        /// </summary>
        public async void OnMenuItemSelected(MasterPageItem item)
        {
            if (item.Page != NavigationPage.None)
                await _navigationService.OpenMenuAsync(item.Page);
            else
                item.Expanded = !item.Expanded;
        }
    }
}
