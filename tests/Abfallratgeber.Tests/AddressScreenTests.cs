/*
 * Drives the address details screen through the rendered UI on top of the data server fixture,
 * whose files each test syncs in before the app starts. The static helpers find controls by what
 * they show or bind to: autocomplete entries by placeholder, and the waste-type group list and the
 * reminder list by the type of their ItemsSource. Selected reads the types checked on screen,
 * while Stored reads those saved for an address. The tests add a new address from suggestions and
 * a location fix, refuse unknown input with messages, and edit, re-save and delete a stored
 * address with its reminders, selection, calendar and alarm items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abfallratgeber.Core.Pages;
using Abfallratgeber.Models;
using Abfallratgeber.UIComponents;
using Abfallratgeber.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Abfallratgeber.Tests
{
    public class AddressScreenTests : IClassFixture<DataServerFixture>
    {
        /// <summary>The app started on the data server's files and the given data.</summary>
        private static Task<TestApp> StartAsync(Func<TestApp, Task> data = null) => Screens.StartAsync(async app =>
        {
            // Sync runs before any test data, so the postal codes, streets and waste types the
            // data builds on are already present.
            await app.Sync.ProcessAsync();
            // With no data the null-conditional yields null, and the completed task is awaited
            // instead.
            await (data?.Invoke(app) ?? Task.CompletedTask);
        });

        private static void OpenNew()
        {
            // Finds the button bound to the overview view model's add command rather than by its
            // text.
            Screens.Tap<Button>(b => b.Command == ((OverviewPageViewModel)Ui.Current.BindingContext).AddAddressButtonPressed);
            // Waits for the PLZ suggestions as well as the page, so later reads of the suggestions
            // see the loaded list.
            Assert.True(Ui.Until(() => Ui.Current is AddressDetailsPage && Entry("PLZ").Suggestions != null));
        }

        private static AutoCompleteView Entry(string placeholder) => Ui.Current.Deep<AutoCompleteView>(e => e.Placeholder == placeholder);

        /// <summary>
        /// Typing is modelled by setting Text; the entry's dependants update from that change, as
        /// the street suggestions after a postal code show.
        /// </summary>
        private static void Type(string placeholder, string text) => Ui.Run(() => Entry(placeholder).Text = text);

        /// <summary>
        /// Sorted so the asserts do not depend on the order in which the suggestions arrive.
        /// </summary>
        private static string[] Names(IEnumerable<AutocompleteDataModel> items) => items.Select(s => s.DisplayName).OrderBy(s => s).ToArray();

        private static ListView Groups => Ui.Current.Deep<ListView>(l => l.ItemsSource is List<WasteTypeGroup>);

        /// <summary>
        /// Each group's cell holds its own ListView of SelectableWasteType; the short title is
        /// turned into its row index there, and that row is tapped.
        /// </summary>
        private static void Pick(int group, string shortTitle)
        {
            var list = ((ViewCell)Groups.TemplatedItems[group]).View.Deep<ListView>();
            list.Tap(((List<SelectableWasteType>)list.ItemsSource).FindIndex(w => w.ShortTitle == shortTitle));
        }

        private static ListView Reminders => Ui.Current.Deep<ListView>(l => l.ItemsSource is IEnumerable<UserReminderDisplayModel>);

        /// <summary>
        /// Checked types across all groups, in group order, as the screen holds them before
        /// anything is saved.
        /// </summary>
        private static string[] Selected => ((List<WasteTypeGroup>)Groups.ItemsSource).SelectMany(g => g.WasteTypes).Where(w => w.Selected).Select(w => w.ShortTitle).ToArray();

        private static string[] Stored(TestApp app, UserAddress address) => app.WasteTypes.GetSelectedWasteTypesByUserAddressId(address.Id).Select(w => w.ShortTitle).ToArray();

        [Fact]
        public async Task NewAddressFromSuggestionsAndGpsIsSavedWithItsAreasSelectionAndCalendar()
        {
            using var app = await StartAsync();
            OpenNew();
            // Both synced postal codes are offered before anything is typed.
            Assert.Equal(new[] { "74072", "74074" }, Names(Entry("PLZ").Suggestions));
            Type("PLZ", "74072");
            // Street suggestions appear only once a postal code is entered, so the test waits for
            // them.
            Assert.True(Ui.Until(() => Entry("Straße").Suggestions?.Any() == true));
            Assert.Equal(new[] { "Bahnhofstraße", "Hauptstraße" }, Names(Entry("Straße").Suggestions));

            // The location the GPS button reads; on a new address that ImageButton is the only
            // visible one.
            app.Platform.Location = new GeoAddress { PostalCode = "74072", Street = "Bahnhofstraße", Housenumber = "10" };
            Ui.Run(() => ((IButtonController)Ui.Current.Deep<ImageButton>(b => b.IsVisible)).SendClicked());
            // Waits on the house number, then checks that the postal code and street came from the
            // same fix.
            Assert.True(Ui.Until(() => Entry("Hausnummer").Text == "10"));
            Assert.Equal(("74072", "Bahnhofstraße"), (Entry("PLZ").Text, Entry("Straße").Text));

            var residual = ((List<WasteTypeGroup>)Groups.ItemsSource)[0];
            // Tapping the group's row expands it and makes each of its waste types visible.
            Groups.Tap(0);
            Assert.True(residual.Expanded && residual.WasteTypes.All(w => w.Visible));
            // Picking R2 after R4 in the first group leaves only R2 selected, so that group keeps
            // a single choice.
            Pick(0, "R4");
            Pick(0, "R2");
            Groups.Tap(2);
            Pick(2, "B");
            Assert.Equal(new[] { "R2", "B" }, Selected);
            ((ViewCell)Groups.TemplatedItems[0]).View.Deep<Button>(b => b.Command is Command<WasteTypeGroup>).Click();
            // The group's own button, bound to a Command that takes the group, collapses it again.
            Assert.False(residual.Expanded);

            Screens.Tap<Button>(b => b.Text == "Speichern");
            // Back on the overview, the new address is listed as street plus house number.
            Assert.True(Ui.Until(() => Ui.Current is OverviewPage && Screens.Shows("Bahnhofstraße 10")));
            var address = Assert.Single(await app.AddressRepository.GetAllAsync());
            // The areas come from the synced street data for Bahnhofstraße 10; here Lvp_Area
            // differs from Other_Area.
            Assert.Equal(("74072", "Bahnhofstraße", "10", "M2", "M2-G", "BT2"),
                (address.PostalCode, address.Street, address.HouseNumber, address.Other_Area, address.Lvp_Area, address.Bt_Area));
            Assert.Equal(new[] { "R2", "B" }, Stored(app, address));
            // Saving also builds the address's calendar.
            Assert.NotEmpty(await app.Calendar.GetCalendarForUserAddressAsync(address.Id));
        }

        [Fact]
        public async Task UnknownPostalCodeStreetOrHouseNumberIsRefusedWithAMessageAndNothingIsSaved()
        {
            using var app = await StartAsync();
            OpenNew();
            // Cleared so that only the three refusals below are counted.
            Dialogs.Log.Clear();
            // Each case breaks one part: an unknown postal code, a street not under a known code,
            // and a house number with no area; all three are typed into the same open page.
            foreach (var (postalCode, street, number) in new[] { ("99999", "Hauptstraße", "1"), ("74072", "Nebenweg", "1"), ("74072", "Bahnhofstraße", "12") })
            {
                Type("PLZ", postalCode);
                Type("Straße", street);
                Type("Hausnummer", number);
                Screens.Tap<Button>(b => b.Text == "Speichern");
            }

            // One message per refused save, in the order of the cases.
            Assert.True(Ui.Until(() => Dialogs.Log.Count == 3));
            Assert.Collection(Dialogs.Log, l => Assert.Contains("Postleitzahl ist nicht", l), l => Assert.Contains("Straße ist unter", l), l => Assert.Contains("kein Abfuhrbezirk", l));
            // Each refusal leaves the page open and stores nothing.
            Assert.IsType<AddressDetailsPage>(Ui.Current);
            Assert.Empty(await app.AddressRepository.GetAllAsync());
        }

        [Fact]
        public async Task SavedAddressShowsReadOnlyWithItsSelectionAndRemindersIsReSavedAndDeletedWithAllItHas()
        {
            UserAddress address = null;
            using var app = await StartAsync(async app =>
            {
                await app.Addresses.GetPostalCodesAsync();
                address = app.Addresses.CreateUserAddress("74072", "Hauptstraße", "5");
                Assert.NotNull(app.AddressRepository.GetById(address.Id));
                await app.SelectAsync(address.Id, "R2", "B");
                await app.Calendar.CreateCalendarByUserAddressAsync(address);
                // R2 is reminded one day before at 18 and B on the day at 6; with skipAlarms false
                // alarm items are made, which the deletion at the end checks.
                await app.AddReminderAsync(address, "R2", 1, 18, skipAlarms: false);
                await app.AddReminderAsync(address, "B", 0, 6, skipAlarms: false);
            });
            Screens.OpenFromOverview("Hauptstraße 5", "Bearbeiten");
            // Waits until both reminders are listed before reading the page.
            Assert.True(Ui.Until(() => Ui.Current is AddressDetailsPage && Reminders.TemplatedItems.Count == 2));

            Assert.Equal(("74072", "Hauptstraße", "5"), (Entry("PLZ").Text, Entry("Straße").Text, Entry("Hausnummer").Text));
            // A stored address can't be changed: all three entries are disabled and the GPS button
            // is hidden.
            Assert.All(new[] { "PLZ", "Straße", "Hausnummer" }, p => Assert.False(Entry(p).IsEnabled));
            Assert.False(Ui.Current.Deep<ImageButton>().IsVisible);
            Assert.Equal(new[] { "R2", "B" }, Selected);
            // B's same-day reminder at 6 is shown in words.
            Assert.True(Screens.Shows("am selben Tag um 6:00 Uhr"));
            ((ViewCell)Reminders.TemplatedItems[1]).View.Deep<Button>().Click();
            // The reminder row's button opens a popup; choosing Löschen there removes the second
            // reminder, B's.
            Screens.Choose("Löschen");
            // Also waits for the popup stack to empty, so the next taps don't land behind the
            // popup.
            Assert.True(Ui.Until(() => Reminders.TemplatedItems.Count == 1 && !PopupNavigation.Instance.PopupStack.Any()));
            // The reminder left is R2's, one day before.
            Assert.Equal(1, Assert.Single(await app.Reminders.GetUserRemindersByUserAddressIdAsync(address.Id)).ReminderDays);

            Groups.Tap(2);
            // G joins B in group 2, so that group allows several choices.
            Pick(2, "G");
            Screens.Tap<Button>(b => b.Text == "Speichern");
            Assert.True(Ui.Until(() => Ui.Current is OverviewPage));
            // Re-saving adds G to the stored selection and keeps R2 and B.
            Assert.Equal(new[] { "R2", "B", "G" }, Stored(app, address));

            Screens.OpenFromOverview("Hauptstraße 5", "Bearbeiten");
            // Reopening shows the one reminder left, so the deletion was stored.
            Assert.True(Ui.Until(() => Ui.Current is AddressDetailsPage && Reminders.TemplatedItems.Count == 1));
            // The page's own Löschen button deletes the address.
            Screens.Tap<Button>(b => b.Text == "Löschen");
            Assert.True(Ui.Until(() => Ui.Current is OverviewPage));
            Assert.Empty(await app.AddressRepository.GetAllAsync());
            Assert.Empty(await app.Reminders.GetUserRemindersByUserAddressIdAsync(address.Id));
            // Alarm items are kept but all marked DeletePending rather than removed.
            Assert.Equal(new[] { AlarmNotificationStatus.DeletePending }, (await app.AlarmItems.GetAllAsync()).Select(a => a.Status).Distinct());
            // Selection and calendar go with the address.
            Assert.Empty(Stored(app, address));
            Assert.Empty(await app.Calendar.GetCalendarForUserAddressAsync(address.Id));
        }
    }
}
