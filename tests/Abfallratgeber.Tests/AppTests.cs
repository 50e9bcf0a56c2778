/*
 * Runs the app end to end against the data server fixture: the splash start-up, the flyout menu,
 * the overview's rows and their popups, the web pages and the settings switch. Each test points
 * TestHome at a fresh home and starts a TestApp before building any UI, then seeds repositories
 * through the app's resolved services. Pages are driven with Ui.Run, and every step that changes
 * page is followed by a Ui.Until wait for the expected page type before the next action.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Abfallratgeber.Core.Pages;
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Core.Pages.Base.MasterDetail;
using Abfallratgeber.Models;
using Abfallratgeber.Services;
using Plugin.Iconize;
using Rg.Plugins.Popup.Services;
using Abfallratgeber.ViewModels;
using Xamarin.Forms;
using NavigationPage = Abfallratgeber.Models.NavigationPage;
using Xunit;

namespace Abfallratgeber.Tests
{
    public class AppTests : IClassFixture<DataServerFixture>
    {
        [Fact]
        public async Task SplashShowsATipSyncsPrunesAndOpensTheOverviewAfterFourSeconds()
        {
            TestHome.Use();
            using var app = TestApp.Start();
            // This is the only Waste ABC entry, so the splash tip is built from it: topic with
            // details in brackets and an ellipsis as title, the note as description.
            await app.Resolve<IWasteAbcRepository>().AddAsync(new WasteAbc { Topic = "Batterien", Details = "Knopfzellen", Note = "Zum Handel" });
            // An alarm item dated yesterday, which start-up must prune.
            await app.AlarmItems.AddAsync(new AlarmNotificationItem { NotificationDate = DateTime.Now.AddDays(-1), Status = AlarmNotificationStatus.Active });

            // Started before the app loads, so the elapsed time covers the whole splash.
            var clock = Stopwatch.StartNew();
            Ui.Load(() => new App());
            // The splash is checked at once, before start-up moves the app on.
            var splash = Assert.IsType<SplashPage>(Ui.Current);
            // The larger wait limit leaves room for the four-second splash hold and the sync.
            Assert.True(Ui.Until(() => Ui.Current is OverviewPage, 30));

            Assert.True(clock.ElapsedMilliseconds >= 4000);
            var tip = (SplashPageViewModel)splash.BindingContext;
            Assert.Equal((true, "Batterien (Knopfzellen) ...", "Zum Handel"), (tip.HasDataToShowDuringLoading, tip.LoadingTextTitle, tip.LoadingTextDescription));
            // Recycling yards exist only if start-up synced from the data server.
            Assert.NotEmpty(await app.Resolve<IRecyclingYardRepository>().GetAllAsync());
            // The overview opens inside the flyout menu page, which becomes MainPage.
            Assert.IsType<MainMenuPage>(Application.Current.MainPage);
            // The past alarm item is gone.
            Assert.Empty(await app.AlarmItems.GetAllAsync());
        }
    
        [Fact]
        public void MenuGroupsExpandAndAnEntryOpensItsPage()
        {
            TestHome.Use();
            using var app = TestApp.Start();
            // Starts directly on the main page, without the splash.
            Ui.Start(NavigationPage.MainPage);
            var flyout = (MainMenuPage)Application.Current.MainPage;
            Ui.Run(() => flyout.IsPresented = true);
            var menu = flyout.Flyout.Find<ListView>();
            // Item 2 is the group whose first child opens the recycling yards page; its Children
            // fill the nested list.
            var places = (MasterPageItem)((System.Collections.IList)menu.ItemsSource)[2];

            var group = menu.TemplatedItems[2];
            // The group's icon button toggles Expanded, which also shows or hides each child.
            group.Find<IconButton>().Click();
            Assert.True(places.Expanded);
            Assert.All(places.Children, child => Assert.True(child.Visible));

            // Selecting a child entry navigates to its page and closes the flyout.
            Ui.Run(() => group.Find<ListView>().SelectedItem = places.Children[0]);
            Assert.True(Ui.Until(() => Ui.Current is RecyclingYardsPage));
            Assert.False(flyout.IsPresented);
            // A second click collapses the group and hides the children again.
            group.Find<IconButton>().Click();
            Assert.All(places.Children, child => Assert.False(child.Visible));
        }

        [Fact]
        public async Task OverviewShowsNextPickupsAndActsOnItsRows()
        {
            TestHome.Use();
            using var app = TestApp.Start();
            // Each pickup is a short title and a day offset from today: R2 today and in 14 days, B
            // in 2, G in 6.
            var address = await app.AddressWithPickupsAsync(("R2", 0), ("R2", 14), ("B", 2), ("G", 6));
            // A reminder on R2, one day before at 18, marks its row.
            await app.AddReminderAsync(address, "R2", 1, 18);
            Ui.Start(NavigationPage.MainPage);
            var page = (OverviewPage)Ui.Current;
            var overview = (OverviewPageViewModel)page.BindingContext;
            // The overview reloads each time it shows again; acting before that ends would race it.
            void GoBackAndWaitForReload()
            {
                // A reload assigns a new Reminders collection, so comparing references tells when
                // it has happened.
                var shown = overview.Reminders;
                Ui.Run(() => app.Resolve<INavigationService>().NavigateBack());
                Assert.True(Ui.Until(() => Ui.Current is OverviewPage && overview.Reminders != shown));
            }
            // One row per waste type with its next date, so R2's second pickup in 14 days adds no
            // row.
            Assert.True(Ui.Until(() => overview.Reminders.Count == 3));
            // Day 0 reads heute, day 2 reads in 2 Tagen, and day 6 shows weekday and date.
            Assert.Equal(new[] { "heute", "in 2 Tagen", $"am {DateTime.Today.AddDays(6):ddd., dd.MM.}" }, overview.Reminders.Select(r => r.Upcoming));
            Assert.Equal(new[] { true, false, false }, overview.Reminders.Select(r => r.HasReminder));
            Assert.Equal("Hauptstraße 1", Assert.Single(overview.Addresses).AddressLine1);

            // Tapping the address row opens its waste calendar.
            page.Find<ListView>(l => l.ItemsSource == overview.Addresses).Tap(0);
            Assert.True(Ui.Until(() => Ui.Current is WasteCalendarPage));
            GoBackAndWaitForReload();

            // Found by its ItemsSource being the current Reminders collection; after a reload it
            // must be searched again for the same reason.
            var reminders = page.Find<ListView>(l => l.ItemsSource == overview.Reminders);
            reminders.Tap(0);
            Assert.True(Ui.Until(() => Ui.Current is AddReminderPage));
            // Opened from a row that has a reminder, the page offers deletion.
            Assert.True(((AddReminderPageViewModel)Ui.Current.BindingContext).CanDelete);
            GoBackAndWaitForReload();

            // The reminder's edit/delete popup deletes the reminder and its alarm items.
            reminders = page.Find<ListView>(l => l.ItemsSource == overview.Reminders);
            // The row's icon button opens the edit/delete popup, the only one on the popup stack.
            reminders.TemplatedItems[0].Find<IconButton>().Click();
            var popup = Assert.IsType<EditDeletePopupActionsPage>(Assert.Single(PopupNavigation.Instance.PopupStack));
            popup.Find<Button>(b => b.Text == "Löschen").Click();
            // The three rows remain; only the first loses its reminder mark.
            Assert.True(Ui.Until(() => overview.Reminders.Count == 3 && !overview.Reminders[0].HasReminder));
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            // Alarm items stay stored but are all marked DeletePending.
            Assert.All(await app.AlarmItems.GetAllAsync(), item => Assert.Equal(AlarmNotificationStatus.DeletePending, item.Status));

            // The address's popup deletes it with its calendar.
            page.Find<ListView>(l => l.ItemsSource == overview.Addresses).TemplatedItems[0].Find<IconButton>().Click();
            // Choosing Löschen in the address popup empties both overview lists, since the
            // reminder rows belong to the address.
            PopupNavigation.Instance.PopupStack[0].Find<Button>(b => b.Text == "Löschen").Click();
            Assert.True(Ui.Until(() => overview.Addresses.Count == 0 && overview.Reminders.Count == 0));
            Assert.Empty(await app.Calendar.GetCalendarForUserAddressAsync(address.Id));
            // No exception may have reached the main loop during these actions.
            Assert.Empty(MainLoopErrors());
        }

        [Fact]
        public async Task WebPagesShowTheSyncedHtmlElseTheFileName()
        {
            TestHome.Use();
            using var app = TestApp.Start();
            // Stored under a capitalised file name, yet shown on the imprint page.
            await app.Resolve<IHtmlDataRepository>().AddAsync(new HtmlData { Name = "IMPRESSUM.HTML", Html = "<p>Impressum</p>" });
            Ui.Start(NavigationPage.MainPage);

            // Opens a menu page through the navigation service and returns its view model once a
            // web page is current.
            WebViewPageViewModel Open(NavigationPage page)
            {
                Ui.Run(() => app.Resolve<INavigationService>().OpenMenuAsync(page));
                Assert.True(Ui.Until(() => Ui.Current is WebViewPage));
                return (WebViewPageViewModel)Ui.Current.BindingContext;
            }

            // Raises the WebView's Navigating event as a link tap would, and returns the args so
            // the test can read Cancel.
            WebNavigatingEventArgs Follow(WebViewPageViewModel page, string url)
            {
                var link = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, page.WebView.Source, url);
                Ui.Run(() => ((IWebViewController)page.WebView).SendNavigating(link));
                return link;
            }

            var imprint = Open(NavigationPage.Imprint);
            Assert.Equal(("Impressum", "<p>Impressum</p>"), (imprint.PageTitle, ((HtmlWebViewSource)imprint.WebView.Source).Html));
            // A mailto link is cancelled in the view and handed to the platform, which records it
            // in OpenedUris.
            Assert.True(Follow(imprint, "mailto:info@waste-guide.example").Cancel);
            Assert.Equal("mailto:info@waste-guide.example", Xamarin.Forms.Platform.Android.FormsHost.OpenedUris.Last().ToString());
            var contact = Open(NavigationPage.Contact);
            // Without synced HTML the contact page loads its file name as the URL.
            Assert.Equal(("Kontakt", "ansprechpartner.html"), (contact.PageTitle, ((UrlWebViewSource)contact.WebView.Source).Url));
            var help = Open(NavigationPage.Help);
            // The help page loads a full web address.
            Assert.Equal("https://waste-guide.example/files/app-hilfe.html", ((UrlWebViewSource)help.WebView.Source).Url);
            // The help page's own load stays inside; a link after it leaves.
            Assert.False(Follow(help, "https://waste-guide.example/files/app-hilfe.html").Cancel);
            // Any other address is cancelled, so it does not load inside the view.
            Assert.True(Follow(help, "https://waste-guide.example/").Cancel);
        }

        [Fact]
        public void SettingsSwitchShowsTheBatteryOptimisationAndOpensTheSystemSettingWhenChanged()
        {
            TestHome.Use();
            using var app = TestApp.Start();
            Ui.Start(NavigationPage.MainPage);
            Ui.Run(() => app.Resolve<INavigationService>().OpenMenuAsync(NavigationPage.Settings));
            Assert.True(Ui.Until(() => Ui.Current is SettingsPage));
            var toggle = Ui.Current.Find<Xamarin.Forms.Switch>();
            // The switch starts on, and merely showing the page opens no system setting.
            Assert.True(toggle.IsToggled);
            Assert.Equal(0, app.Platform.SettingsOpened);

            Ui.Run(() => toggle.IsToggled = false);
            // One change opens the system setting once.
            Assert.Equal(1, app.Platform.SettingsOpened);
        }

        /// <summary>
        /// Exceptions collected by the platform's MainLoop, so a test that checks it fails on
        /// errors raised on the UI thread.
        /// </summary>
        private static System.Collections.Generic.List<Exception> MainLoopErrors() => Xamarin.Forms.Platform.Android.MainLoop.Current.Errors;
    }
}
