/*
 * Drives the waste calendar screen in the test app. It stores an address with pickups 40 days ago,
 * tomorrow and in 40 days, and opens the calendar page. It checks that the page builds one sheet
 * per month, starting with the month of tomorrow's pickup, and shows the address at the top.
 * Picking a pickup day must open a popup listing that day's waste types. Dismissing the popup,
 * then picking days without pickups, must leave no popup and no errors on the main loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abfallratgeber.Core.Pages;
using Abfallratgeber.Managers;
using Abfallratgeber.Models;
using Abfallratgeber.UIComponents.Calendar;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Abfallratgeber.Tests
{
    public class CalendarScreenTests
    {
        [Fact]
        public async Task CalendarShowsASheetPerMonthWithPickupsAndAPickedDayOpensItsWasteTypes()
        {
            TestHome.Use();
            using var app = TestApp.Start();
            // These offsets mirror those passed on the next line, so the expected sheet months are
            // derived from the same numbers as the stored pickups.
            var days = new[] { -40, 1, 40 };
            app.Resolve<IAppStateManager>().SelectedAddress = await app.AddressWithPickupsAsync(("R2", -40), ("R2", 1), ("B", 1), ("R2", 40));
            // Clears any popup left open by startup, so the later PopupStack checks see only
            // popups the calendar pushes.
            Ui.Run(() => PopupNavigation.Instance.PopAllAsync());

            var page = Screens.Open<WasteCalendarPage>(Models.NavigationPage.WasteCalendar);
            Assert.True(Ui.Until(() => page.Descendants().OfType<CalendarView>().Any()));

            var sheets = page.Descendants().OfType<CalendarView>().ToList();
            var pickupDays = days.Select(d => DateTime.Today.AddDays(d));
            // Skip(1) drops the pickup 40 days back, which gets no sheet. With offsets -40, 1 and
            // 40, the expected sheets are the first of tomorrow's month and the first of the month
            // 40 days ahead, in that order.
            Assert.Equal(pickupDays.Skip(1).Select(d => new DateTime(d.Year, d.Month, 1)).Distinct(), sheets.Select(s => s.FirstOfMonth));
            Assert.Equal(new[] { "Hauptstraße", "1" }, page.Texts().Take(2));

            var tomorrow = DateTime.Today.AddDays(1);
            var sheet = sheets.Single(s => s.FirstOfMonth.Month == tomorrow.Month);
            Ui.Run(() => sheet.NotifyDateSelected(tomorrow));
            var popup = Assert.IsType<WasteTypesPopupPage>(PopupNavigation.Instance.PopupStack.Single());
            Assert.Equal(tomorrow.ToString("dd.MM.yyyy"), popup.FindByName<Label>("Header").Text);
            // Tomorrow carries both an R2 and a B pickup. Sorting the short titles descending puts
            // "R2" before "B", so the check does not depend on the list's own order.
            Assert.Equal(new[] { "R2", "B" }, ((List<WasteType>)popup.FindByName<ListView>("WasteTypesList").ItemsSource).Select(t => t.ShortTitle).OrderByDescending(t => t));

            Ui.Run(() => popup.SendBackgroundClick());
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            // Neither a day without a pickup nor a date a month back, before the first sheet, may
            // open a popup.
            Ui.Run(() => sheet.NotifyDateSelected(tomorrow.AddDays(2)));
            Ui.Run(() => sheet.NotifyDateSelected(DateTime.Today.AddMonths(-1)));
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            Assert.Empty(MainLoop.Current.Errors);
        }
    }
}
