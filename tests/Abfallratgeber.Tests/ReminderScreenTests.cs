/*
 * UI tests for the reminder page, reached from the overview and from the address details page. The
 * helpers work on Ui.Current: Drop opens one of the two dropdown popups, picks an entry and
 * returns every entry offered, and Slide sets a slider on the UI thread. The tests check the
 * labels shown, that the reminder is saved to the repository and that its alarm is scheduled. They
 * also check which dropdowns are locked when editing an existing reminder or when starting from an
 * address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abfallratgeber.Core.Pages;
using Abfallratgeber.Models;
using Abfallratgeber.ViewModels;
using Plugin.Iconize;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace Abfallratgeber.Tests
{
    public class ReminderScreenTests
    {
        /// <summary>The address and waste-type dropdown buttons of the reminder page.</summary>
        private static List<IconButton> Dropdowns => Screens.All(Ui.Current).OfType<IconButton>().Where(b => b.Text == "fas-angle-down").ToList();

        /// <summary>
        /// Reads the text of a named Label on the current page; it fails if no label has that name.
        /// </summary>
        private static string Label(string name) => Ui.Current.FindByName<Label>(name).Text;

        /// <summary>
        /// Index 0 is the days-before slider and index 1 is the hour slider, as the labels read
        /// after Slide(0, 1) and Slide(1, 18) show.
        /// </summary>
        private static void Slide(int index, int value) => Ui.Run(() => Screens.All(Ui.Current).OfType<Slider>().ElementAt(index).Value = value);

        /// <summary>Opens the dropdown and picks the entry starting with <paramref name="text"/>; returns what it offered.</summary>
        private static string[] Drop(int dropdown, string text)
        {
            // Clicking opens exactly one popup; the list inside it holds DropDownItem entries.
            Dropdowns[dropdown].Click();
            var list = PopupNavigation.Instance.PopupStack.Single().Deep<ListView>();
            var items = ((List<DropDownItem>)list.ItemsSource);
            Ui.Run(() => list.SelectedItem = items.First(i => i.Text.StartsWith(text)));
            // Selecting an entry must close the popup again.
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            return items.Select(i => i.Text).ToArray();
        }

        [Fact]
        public async Task ReminderFromTheOverviewChoosesAddressAndWasteTypeAndIsSavedWithItsAlarms()
        {
            // Each tuple is a waste type short title and a day offset from today: R2 in 2 days and
            // the organic bin B in 3 days.
            using var app = await Screens.StartAsync(app => app.AddressWithPickupsAsync(("R2", 2), ("B", 3)));
            Screens.Tap<Button>(b => b.Command == ((OverviewPageViewModel)Ui.Current.BindingContext).AddReminderButtonPressed);
            // The address list is filled asynchronously, so the test waits until it has entries
            // before using the dropdowns.
            Assert.True(Ui.Until(() => Ui.Current is AddReminderPage page && ((AddReminderPageViewModel)page.BindingContext).AddressDropDownList.Any()));
            Assert.All(Dropdowns, d => Assert.True(d.IsEnabled));

            Assert.Equal(new[] { "Hauptstraße 1" }, Drop(0, "Hauptstraße"));
            // The waste-type dropdown offers the two types that have pickups, and Biotonne is
            // chosen.
            Assert.Equal(new[] { "Restmüll R2, bis 240 Ltr, 14-täglich", "Biotonne, bis 240 Ltr" }, Drop(1, "Biotonne"));
            Slide(0, 1);
            Slide(1, 18);
            Assert.True(Screens.Shows("Hauptstraße 1") && Screens.Shows("Biotonne, bis 240 Ltr"));
            Assert.Equal(("1 Tag vorher", "18:00"), (Label("DayLabel"), Label("TimeLabel")));
            Screens.Tap<Button>(b => b.Text == "Speichern");

            Assert.True(Ui.Until(() => Ui.Current is OverviewPage));
            var reminder = Assert.Single(await app.Reminders.GetUserRemindersByUserAddressIdAsync((await app.AddressRepository.GetAllAsync())[0].Id));
            Assert.Equal((app.Template("B").Id, 1, 18), (reminder.UserWasteTypeId, reminder.ReminderDays, reminder.ReminderHour));
            // Worked example: the Biotonne pickup is in 3 days, and 1 day before at 18:00 gives an
            // alarm 2 days from today at 18:00.
            Assert.Equal(DateTime.Now.Date.AddDays(2).AddHours(18), Assert.Single(await app.AlarmItems.GetAllAsync()).NotificationDate);
        }

        [Fact]
        public async Task FromTheAddressPageTheAddressIsSetAndAnEditedReminderKeepsBothIsUpdatedAndDeleted()
        {
            // Seeds an address with an R2 reminder set 1 day before at 18:00. The test then edits
            // that reminder's hour, deletes it, and finally starts a new reminder from the address
            // page.
            UserAddress address = null;
            using var app = await Screens.StartAsync(async app =>
            {
                address = await app.AddressWithPickupsAsync(("R2", 2), ("B", 3));
                await app.AddReminderAsync(address, "R2", 1, 18);
            });
            Screens.OpenFromOverview("Hauptstraße 1", "Bearbeiten");
            Assert.True(Ui.Until(() => Ui.Current is AddressDetailsPage));
            var details = Ui.Current;
            // The ellipsis button only appears for a listed reminder, so its absence means the
            // list is empty.
            bool HasReminder() => Screens.All(details).OfType<IconButton>().Any(b => b.Text == "fas-ellipsis-v");
            void OpenReminder()
            {
                Assert.True(Ui.Until(() => Ui.Current == details && HasReminder()));
                details.Deep<IconButton>(b => b.Text == "fas-ellipsis-v").Click();
                Screens.Choose("Bearbeiten");
                Assert.True(Ui.Until(() => Ui.Current is AddReminderPage && Screens.Shows("Restmüll R2, bis 240 Ltr, 14-täglich")));
            }
            OpenReminder();
            // When an existing reminder is edited, both the address and the waste type are locked.
            Assert.Equal(new[] { false, false }, Dropdowns.Select(d => d.IsEnabled));
            Assert.Equal(("1 Tag vorher", "18:00"), (Label("DayLabel"), Label("TimeLabel")));
            Slide(1, 7);
            Screens.Tap<Button>(b => b.Text == "Speichern");
            // The address page lists the updated reminder as "1 Tag vorher um 7:00 Uhr".
            Assert.True(Ui.Until(() => Ui.Current == details && Screens.Shows("1 Tag vorher um 7:00 Uhr")));
            Assert.Equal(7, Assert.Single(await app.Reminders.GetUserRemindersByUserAddressIdAsync(address.Id)).ReminderHour);

            OpenReminder();
            Screens.Tap<Button>(b => b.Text == "Löschen");
            Assert.True(Ui.Until(() => Ui.Current == details && !HasReminder()));
            Assert.Empty(await app.Reminders.GetUserRemindersByUserAddressIdAsync(address.Id));

            Screens.Tap<Button>(b => b.Command == ((AddressDetailsViewModel)details.BindingContext).AddReminderButtonPressed);
            Assert.True(Ui.Until(() => Ui.Current is AddReminderPage && Screens.Shows("Hauptstraße 1")));
            // Starting from the address page fixes the address but leaves the waste type open.
            Assert.Equal(new[] { false, true }, Dropdowns.Select(d => d.IsEnabled));
        }
    }
}
