/*
 * Maps each id of the Models NavigationPage enum, which is aliased over the Xamarin type, to a new
 * page instance and routes it. Every call builds a fresh page through CreatePage. Pushes and pops
 * go to whichever stack the Navigation property finds.
 */
using System.Threading.Tasks;
using Abfallratgeber.Core.Pages;
using Abfallratgeber.Models;
using Xamarin.Forms;
using NavigationPage = Abfallratgeber.Models.NavigationPage;

namespace Abfallratgeber.Services
{
    /// <summary>
    /// Opens pages by their id: the main page replaces the splash, other pages are pushed on the
    /// flyout's navigation stack, and a menu entry opens its page over the overview.
    /// </summary>
    public class NavigationService : INavigationService
    {
        /// <summary>
        /// When the main page is a FlyoutPage, the stack of its Detail is used; otherwise the main
        /// page's own stack is used.
        /// </summary>
        private static INavigation Navigation
            => (Application.Current.MainPage as FlyoutPage)?.Detail.Navigation ?? Application.Current.MainPage.Navigation;

        public async Task PushAsync(NavigationPage page)
        {
            await Navigation.PushAsync(CreatePage(page));
        }

        /// <summary>
        /// Replacing MainPage drops the previous page together with its whole stack. Nothing is
        /// awaited here, so a completed task is returned.
        /// </summary>
        public Task PushAsRootAsync(NavigationPage page)
        {
            Application.Current.MainPage = CreatePage(page);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The cast throws if the main page is not a FlyoutPage. The flyout is closed and the stack
        /// is popped without animation before anything is pushed, so the new page lands on a clean
        /// stack.
        /// </summary>
        public async Task OpenMenuAsync(NavigationPage page)
        {
            var flyout = (FlyoutPage)Application.Current.MainPage;
            flyout.IsPresented = false;
            await Navigation.PopToRootAsync(false);
            if (page != NavigationPage.Overview)
                await Navigation.PushAsync(CreatePage(page), false);
        }

        /// <summary>
        /// When only the root is left nothing happens, so going back never empties the stack.
        /// </summary>
        public async Task NavigateBack()
        {
            if (Navigation.NavigationStack.Count > 1)
                await Navigation.PopAsync();
        }

        private static Page CreatePage(NavigationPage page)
        {
            switch (page)
            {
                case NavigationPage.MainPage: return new MainMenuPage();
                case NavigationPage.Overview: return new OverviewPage();
                case NavigationPage.WasteCalendar: return new WasteCalendarPage();
                case NavigationPage.Service: return new GlossaryListPage();
                case NavigationPage.ServiceDetails: return new ServiceDetailPage();
                case NavigationPage.AddressDetails: return new AddressDetailsPage();
                case NavigationPage.AddReminder: return new AddReminderPage();
                case NavigationPage.Settings: return new SettingsPage();
                case NavigationPage.GlassContainers: return new GlassContainersPage();
                case NavigationPage.ClothesContainers: return new ClothesContainersPage();
                case NavigationPage.RecyclingYards: return new RecyclingYardsPage();
                case NavigationPage.ToxicWasteCollectionPlaces: return new ToxicWastePlacePage();
                case NavigationPage.TrashbagPoSPlaces: return new TrashbagPoSPlacePage();
                // Any id without its own case falls through to a WebViewPage, which receives that
                // id.
                default: return new WebViewPage(page);
            }
        }
    }
}
