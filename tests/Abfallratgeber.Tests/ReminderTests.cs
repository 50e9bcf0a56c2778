/*
 * Tests the reminder service through TestApp. A test creates an address with pickups at day
 * offsets from today and adds reminders. It then checks the alarm items each create, update or
 * delete leaves behind, and the texts the display queries build. Alarm times are compared as
 * sorted pairs of notification date and status.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Abfallratgeber.Models;
using Xunit;

namespace Abfallratgeber.Tests
{
    public class ReminderTests
    {
        /// <summary>
        /// Read once, so every expected time in this class is an offset from the same date.
        /// </summary>
        private static readonly DateTime Today = DateTime.Now.Date;

        /// <summary>R2 pickups yesterday, in 2 and in 9 days; a Bio pickup in 3 days.</summary>
        private static async Task<(TestApp, UserAddress, UserReminder)> ReminderForR2Async(int days, int hour)
        {
            TestHome.Use();
            var app = new TestApp();
            var address = await app.AddressWithPickupsAsync(("R2", -1), ("R2", 2), ("R2", 9), ("B", 3));
            // skipAlarms is false, so creating the reminder also creates its alarm items.
            return (app, address, await app.AddReminderAsync(address, "R2", days, hour, skipAlarms: false));
        }

        private static async Task<(DateTime, AlarmNotificationStatus)[]> AlarmsAsync(TestApp app)
            => (await app.AlarmItems.GetAllAsync()).Select(a => (a.NotificationDate, a.Status)).OrderBy(a => a.NotificationDate).ToArray();

        [Fact]
        public async Task CreatingAReminderMakesPendingAlarmsForTheUpcomingPickupsOfItsWasteType()
        {
            var (app, _, _) = await ReminderForR2Async(1, 18);

            // The pickups in 2 and 9 days give alarms one day earlier at 18:00, on days 1 and 8.
            // Yesterday's pickup gives none, and the B pickup is another waste type.
            Assert.Equal(new[]
            {
                (Today.AddDays(1).AddHours(18), AlarmNotificationStatus.ActivatePending),
                (Today.AddDays(8).AddHours(18), AlarmNotificationStatus.ActivatePending)
            }, await AlarmsAsync(app));
            // Processed counts how many times alarm processing has run; creation triggered it
            // once.
            Assert.Equal(1, app.Alarms.Processed);
        }

        [Fact]
        public async Task UpdatingAReminderReMarksItsAlarmsWithTheNewTime()
        {
            var (app, _, reminder) = await ReminderForR2Async(1, 18);
            reminder.ReminderDays = 0;
            reminder.ReminderHour = 7;
            await app.Reminders.UpdateReminderAsync(reminder);

            // With 0 days and hour 7, the alarms move to days 2 and 9 at 7:00 and are marked
            // ModifyPending. Processed goes to 2: once for the create and once for the update.
            Assert.Equal(new[]
            {
                (Today.AddDays(2).AddHours(7), AlarmNotificationStatus.ModifyPending),
                (Today.AddDays(9).AddHours(7), AlarmNotificationStatus.ModifyPending)
            }, await AlarmsAsync(app));
            Assert.Equal(2, app.Alarms.Processed);
        }

        [Fact]
        public async Task DeletingAReminderMarksItsAlarmsForDeletion()
        {
            var (app, address, reminder) = await ReminderForR2Async(1, 18);
            await app.Reminders.DeleteReminderForUserAddressIdAndUserWasteTypeAsync(address.Id, reminder.UserWasteTypeId);

            // The alarm rows are kept and marked DeletePending, not removed.
            Assert.All(await AlarmsAsync(app), a => Assert.Equal(AlarmNotificationStatus.DeletePending, a.Item2));
            Assert.Equal(2, (await app.AlarmItems.GetAllAsync()).Count);
            Assert.Null(await app.Reminders.GetUserReminderByIdAsync(reminder.Id));

            (app, _, reminder) = await ReminderForR2Async(1, 18);
            await app.Reminders.Delete(reminder.Id);
            Assert.All(await AlarmsAsync(app), a => Assert.Equal(AlarmNotificationStatus.DeletePending, a.Item2));
            Assert.Null(await app.Reminders.GetUserReminderByIdAsync(reminder.Id));
        }

        [Fact]
        public async Task NextPickupPerWasteTypeReadsHeuteMorgenInNTagenThenTheDateFromFiveDays()
        {
            TestHome.Use();
            var app = new TestApp();
            // The R2 pickups are yesterday, today and in 14 days; B is tomorrow, G in 4 days and
            // BT in 5 days.
            var address = await app.AddressWithPickupsAsync(("R2", -1), ("R2", 0), ("R2", 14), ("B", 1), ("G", 4), ("BT", 5));
            await app.AddReminderAsync(address, "B", 1, 18);

            var upcoming = (await app.Reminders.GetFirstOfEachWasteTypeForDisplayAsync(address.Id, false)).ToDictionary(u => u.ShortTitle, u => u.Upcoming);
            // There is one entry per waste type, and R2's entry is today's pickup rather than
            // yesterday's.
            Assert.Equal(new[] { "R2", "B", "G", "BT" }, upcoming.Keys);
            Assert.Equal(new[] { "heute", "morgen", "in 4 Tagen" }, upcoming.Values.Take(3));
            // From five days ahead, the text is "am " followed by the date in "ddd., dd.MM."
            // format.
            Assert.Equal("am " + Today.AddDays(5).ToString("ddd., dd.MM."), upcoming["BT"]);
            // With true, only waste types that have a reminder are returned; here that is B alone.
            var withReminder = Assert.Single(await app.Reminders.GetFirstOfEachWasteTypeForDisplayAsync(address.Id, true));
            Assert.Equal(("B", true), (withReminder.ShortTitle, withReminder.HasReminder));
        }

        [Fact]
        public async Task ReminderListReadsDaysBeforeAndDropsRemindersOfUnselectedWasteTypes()
        {
            TestHome.Use();
            var app = new TestApp();
            var address = await app.AddressWithPickupsAsync(("R2", 2), ("B", 3), ("G", 4));
            await app.AddReminderAsync(address, "R2", 0, 6);
            await app.AddReminderAsync(address, "B", 1, 18);
            await app.AddReminderAsync(address, "G", 3, 20);
            // BT has no pickup for this address, so this reminder belongs to a waste type that is
            // not selected.
            var stale = await app.AddReminderAsync(address, "BT", 2, 8);

            var shown = await app.Reminders.GetRemindersByUserAddressIdForDisplayAsync(address.Id);
            // 0 days reads "am selben Tag", 1 reads "1 Tag vorher" and 3 reads "3 Tage vorher".
            // Hours have no leading zero.
            Assert.Equal(new[] { "am selben Tag um 6:00 Uhr", "1 Tag vorher um 18:00 Uhr", "3 Tage vorher um 20:00 Uhr" }, shown.Select(s => s.Subtitle));
            // Building the list deletes the BT reminder, not just hides it.
            Assert.Null(await app.Reminders.GetUserReminderByIdAsync(stale.Id));
        }
    }
}
