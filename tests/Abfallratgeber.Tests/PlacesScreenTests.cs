/*
 * UI tests for the map pages. StartWithPlacesAsync starts the app in a fresh home and seeds two
 * places of each kind, plus the two container HTML pages, through the resolved repositories. Each
 * test opens a page by its NavigationPage value and waits with Ui.Until for the pins to load. It
 * then either taps a pin and compares the texts shown, or sends a link navigation and checks it
 * leaves for the browser.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Platform.Android;
using Xunit;
using NavigationPage = Abfallratgeber.Models.NavigationPage;

namespace Abfallratgeber.Tests
{
    public class PlacesScreenTests
    {
        static async Task<TestApp> StartWithPlacesAsync()
        {
            TestHome.Use();
            var app = TestApp.Start();
            // Hof Nord has hours only on Monday and Saturday, and Hof Süd only on Tuesday. The
            // expected texts show that days without hours are left out.
            await app.Resolve<IRecyclingYardRepository>().AddRangeAsync(new List<RecyclingYard>
            {
                new RecyclingYard { Yard = "Hof Nord", Latitude = 51.1, Longitude = 7.1, Open_MO = "8-16 Uhr", Open_SA = "9-12 Uhr" },
                new RecyclingYard { Yard = "Hof Süd", Latitude = 51.0, Longitude = 7.0, Open_TU = "8-16 Uhr" }
            });
            await app.Resolve<IToxicWasteCollectionRepository>().AddRangeAsync(new List<ToxicWaste>
            {
                new ToxicWaste { Place = "Marktplatz", Latitude = 51.2, Longitude = 7.2, Dates = "03.03. 10-12 Uhr" },
                new ToxicWaste { Place = "Schule", Latitude = 51.3, Longitude = 7.3, Dates = "04.04. 14-16 Uhr" }
            });
            await app.Resolve<ITrashbagPoSRepository>().AddRangeAsync(new List<TrashbagPoS>
            {
                new TrashbagPoS { Name = "Kiosk", District = "Mitte", Address = "Weg 1", Latitude = 51.4, Longitude = 7.4, Open_MO = "7-18 Uhr", Open_FR = "7-12 Uhr" },
                new TrashbagPoS { Name = "Markt", District = "Nord", Address = "Platz 2", Latitude = 51.5, Longitude = 7.5 }
            });
            // Only Ring 1 has Clothes set, so the clothes page shows one pin and the glass page
            // shows both.
            await app.Resolve<IDepositContainerRepository>().AddRangeAsync(new List<DepositContainer>
            {
                new DepositContainer { Address = "Ring 1", Latitude = 51.6, Longitude = 7.6, Clothes = true },
                new DepositContainer { Address = "Ring 2", Latitude = 51.7, Longitude = 7.7 }
            });
            // The pages are stored under the upper-cased names that the HTML import uses.
            await app.Resolve<IHtmlDataRepository>().AddRangeAsync(new List<HtmlData>
            {
                new HtmlData { Name = "GLASSCONTAINER.HTML", Html = "<p>Glas</p>" },
                new HtmlData { Name = "CLOTHESCONTAINER.HTML", Html = "<p>Kleider</p>" }
            });
            return app;
        }

        [Theory]
        [InlineData(NavigationPage.RecyclingYards, "Hof Nord", "Hof Nord|Öffnungszeiten:|Montag|8-16 Uhr|Samstag|9-12 Uhr")]
        [InlineData(NavigationPage.ToxicWasteCollectionPlaces, "Schule", "Schule|Termin:|04.04. 14-16 Uhr")]
        [InlineData(NavigationPage.TrashbagPoSPlaces, "Kiosk", "Kiosk|Weg 1|Mitte|Öffnungszeiten:|Montag|7-18 Uhr|Freitag|7-12 Uhr")]
        public async Task APlacePageShowsAPinPerPlaceAndATappedPinShowsThatPlace(NavigationPage kind, string pin, string shown)
        {
            using var app = await StartWithPlacesAsync();
            var page = Screens.Open<Page>(kind);
            var map = page.Find<Map>();
            // Pins are added asynchronously after the page opens, so the test polls until there
            // are two.
            Assert.True(Ui.Until(() => map.Pins.Count == 2));
            // Nothing is shown before a pin is tapped.
            Assert.Empty(page.Texts());

            // The marker click has to run through Ui.Run on the UI thread. Pins are found by
            // label, so the labels must be unique among the seeded places.
            Ui.Run(() => map.Pins.Single(p => p.Label == pin).SendMarkerClick());
            Assert.Equal(shown.Split('|'), page.Texts());
        }

        [Theory]
        [InlineData(NavigationPage.GlassContainers, "Ring 1|Ring 2", "<p>Glas</p>")]
        [InlineData(NavigationPage.ClothesContainers, "Ring 1", "<p>Kleider</p>")]
        public async Task AContainerPageShowsItsPinsAndTheSyncedPageWhoseLinksLeaveForTheBrowser(NavigationPage kind, string pins, string html)
        {
            using var app = await StartWithPlacesAsync();
            var page = Screens.Open<Page>(kind);
            var map = page.Find<Map>();
            Assert.True(Ui.Until(() => map.Pins.Count > 0));
            // Pin labels are the container addresses, in seed order.
            Assert.Equal(pins.Split('|'), map.Pins.Select(p => p.Label));
            var web = page.Find<WebView>();
            Assert.Equal(html, ((HtmlWebViewSource)web.Source).Html);

            // The list of opened URIs is shared, so it is cleared to keep entries from earlier
            // tests out of Single.
            FormsHost.OpenedUris.Clear();
            var link = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, web.Source, "https://waste-guide.example/glas");
            Ui.Run(() => ((IWebViewController)web).SendNavigating(link));
            // The web view cancels the navigation and passes the URI on to be opened outside the
            // app.
            Assert.True(link.Cancel);
            Assert.Equal("https://waste-guide.example/glas", FormsHost.OpenedUris.Single().OriginalString);
        }
    }
}
