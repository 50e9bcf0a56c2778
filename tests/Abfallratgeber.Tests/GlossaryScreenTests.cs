/*
 * Stores three waste ABC entries, opens the glossary list and checks that entries are grouped by
 * initial with topics sorted inside each group. It then taps the second entry of the first group
 * and checks the texts of the detail page. Finally it taps every visible label that has a gesture
 * recognizer and checks the URIs handed to the browser.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abfallratgeber.Core.Pages;
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Abfallratgeber.Tests
{
    public class GlossaryScreenTests
    {
        [Fact]
        public async Task TheWasteAbcListsEntriesByInitialAndAnEntryShowsItsDetailsWithLinksForTheBrowser()
        {
            TestHome.Use();
            using var app = TestApp.Start();
            await app.Resolve<IWasteAbcRepository>().AddRangeAsync(new List<WasteAbc>
            {
                new WasteAbc { Initial = "B", Topic = "Batterien" },
                new WasteAbc { Initial = "A", Topic = "Altöl", Details = "Zur Sammelstelle", Note = "Nicht in den Ausguss", Info1 = "Sammelstellen",
                    Link1 = "https://waste-guide.example/oel", AddLink1 = "https://waste-guide.example/mehr" },
                new WasteAbc { Initial = "A", Topic = "Akku" }
            });

            var list = Screens.Open<GlossaryListPage>(Models.NavigationPage.Service).Find<ListView>();
            // The list's ItemsSource is set after loading, so the test waits for it.
            Assert.True(Ui.Until(() => list.ItemsSource != null));
            // Groups and topics come out sorted although they were inserted as B, then Altöl, then
            // Akku.
            Assert.Equal(new[] { "A: Akku, Altöl", "B: Batterien" },
                ((IEnumerable<Grouping<string, WasteAbc>>)list.ItemsSource).Select(g => $"{g.Key}: {string.Join(", ", g.Select(e => e.Topic))}"));

            // Group 0, row 1 is the Altöl entry, the only one with details and links.
            Ui.Run(() => list.NotifyRowTapped(0, 1, ((ITemplatedItemsList<Cell>)list.TemplatedItems).GetGroup(0)[1]));
            Assert.True(Ui.Until(() => Ui.Current is ServiceDetailPage));
            var page = Ui.Current;
            // The detail page shows topic, details, note, Info1 and AddLink1 as text; Link1 does
            // not appear as text but still opens on tap.
            Assert.Equal(new[] { "Altöl", "Zur Sammelstelle", "Nicht in den Ausguss", "Sammelstellen", "https://waste-guide.example/mehr" }, page.Texts());

            // Clears earlier URIs so only the taps below are counted, and the links must open in
            // the order Link1, then AddLink1.
            FormsHost.OpenedUris.Clear();
            foreach (var link in page.Descendants().OfType<Label>().Where(l => l.IsVisible && l.GestureRecognizers.Count > 0))
                Ui.Run(() => ((TapGestureRecognizer)link.GestureRecognizers[0]).SendTapped(link));
            Assert.Equal(new[] { "https://waste-guide.example/oel", "https://waste-guide.example/mehr" }, FormsHost.OpenedUris.Select(u => u.OriginalString));
        }
    }
}
