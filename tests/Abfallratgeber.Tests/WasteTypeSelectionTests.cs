/*
 * Checks that toggling waste types keeps only one choice per category, and that a saved selection
 * is reloaded by its address id. A first app saves twice under "home". A second app with fresh
 * groups then loads that selection, and loading for an unknown id must leave nothing selected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abfallratgeber.Models;
using Xunit;

namespace Abfallratgeber.Tests
{
    public class WasteTypeSelectionTests
    {
        [Fact]
        public async Task ToggleKeepsOneChoicePerCategoryAndTheSavedSelectionLoadsAgainByAddress()
        {
            TestHome.Use();
            var app = new TestApp();
            var groups = app.Groups();
            // Mimics a tap: the item is set selected first, and ToggleSelection is then left to
            // deselect its rivals in the same category.
            void Pick(string shortTitle)
            {
                var item = groups.SelectMany(g => g.WasteTypes).Single(w => w.ShortTitle == shortTitle);
                item.Selected = true;
                app.WasteTypes.ToggleSelection(groups, item);
            }
            string[] Selected(List<WasteTypeGroup> list) => app.WasteTypes.GetSelected(list).Select(w => w.ShortTitle).ToArray();

            Pick("R2"); Pick("B"); Pick("BT");
            await app.WasteTypes.SaveSelectedWasteTypesAsync(groups, "home");
            Pick("R-6"); Pick("AP2");
            // R2 and BT are gone after picking R-6 and AP2, while B stays, which shows a new pick
            // replaces the earlier one in its category.
            Assert.Equal(new[] { "R-6", "AP2", "B" }, Selected(groups));
            await app.WasteTypes.SaveSelectedWasteTypesAsync(groups, "home");

            // Fresh groups from a second app hold no in-memory state, so the selection seen here
            // comes from what was saved.
            var reopened = new TestApp();
            var loaded = reopened.Groups();
            reopened.WasteTypes.LoadSelectedWasteTypes(loaded, "home");
            Assert.Equal(new[] { "R-6", "AP2", "B" }, Selected(loaded));
            // Loading for an id with nothing saved must clear the selections that are still set
            // from "home".
            reopened.WasteTypes.LoadSelectedWasteTypes(loaded, "other");
            Assert.Empty(Selected(loaded));
        }
    }
}
