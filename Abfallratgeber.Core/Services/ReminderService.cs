/*
 * Manages waste pickup reminders for each user address and turns them into scheduled alarm
 * notification records. Reminders are stored through the reminder repository. For each reminder,
 * the address's calendar entries for its waste type from today on become AlarmNotificationItem
 * records, and their Status says whether they are to be added or deleted.
 * AlarmNotificationService.ProcessPendings is then called. When reminders are deleted, their
 * notifications are first flagged pending-delete and only then are the reminders removed. The
 * display methods build German-language list rows from reminders, the selected waste types and
 * upcoming pickup dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Interfaces.Services;
using Abfallratgeber.Models;
using Xamarin.Forms.Internals;

namespace Abfallratgeber.Services
{
    public class ReminderService : IReminderService
    {
        /// <summary>
        /// Every collaborator is a settable property and must be assigned before any method runs,
        /// since none is null-checked here.
        /// </summary>
        public IUserReminderRepository UserReminderRepository { get; set; }
        public IAlarmNotificationRepository AlarmNotificationRepository { get; set; }
        public IUserAddressRepository UserAddressRepository { get; set; }
        public IWasteTypeService WasteTypeService { get; set; }
        public ICalendarService CalendarService { get; set; }

        public IAlarmNotificationService AlarmNotificationService { get; set; }

        /// <summary>
        /// When skipAlarmReminders is true, only the reminder is stored: no notifications are built
        /// and ProcessPendings is not called.
        /// </summary>
        public async Task CreateReminderAsync(UserReminder reminder, bool skipAlarmReminders)
        {
            await UserReminderRepository.AddAsync(reminder);

            if (!skipAlarmReminders)
            {
                await CreateAlarmNotificationsForReminderAsync(reminder);
                await AlarmNotificationService.ProcessPendings();
            }
        }

        public async Task UpdateReminderAsync(UserReminder reminder)
        {
            // The repository update is synchronous. The notifications are then rebuilt: existing
            // ones are matched to pickups by date and rewritten, and unmatched ones stay flagged
            // for deletion.
            UserReminderRepository.Update(reminder);

            await CreateAlarmNotificationsForReminderAsync(reminder);
            await AlarmNotificationService.ProcessPendings();
        }


        /// <summary>
        /// Builds one row per reminder whose waste type is still selected for the address. A
        /// reminder pointing at a waste type that is no longer selected is deleted, with its
        /// notifications flagged, while the list is being built.
        /// </summary>
        public async Task<IEnumerable<UserReminderDisplayModel>> GetRemindersByUserAddressIdForDisplayAsync(string userAddressId)
        {
            // The reminder load is started first and awaited only after the synchronous lookups,
            // so both can overlap.
            var existingRemindersTask = GetUserRemindersByUserAddressIdAsync(userAddressId);
            var userAddress = UserAddressRepository.GetById(userAddressId);
            var selectedWasteTypes = WasteTypeService.GetSelectedWasteTypesByUserAddressId(userAddressId);

            var existingReminders = await existingRemindersTask;
            
            var displayModels = new List<UserReminderDisplayModel>();

            foreach (var reminderItem in existingReminders)
            {
                var wasteType = selectedWasteTypes.Where(selected => selected.Id == reminderItem.UserWasteTypeId).FirstOrDefault();
                if (wasteType == null)
                {
                    await DeleteReminderForUserAddressIdAndUserWasteTypeAsync(userAddressId, reminderItem.UserWasteTypeId);
                    continue;
                }

                // Examples: 0 days gives "am selben Tag", 1 gives "1 Tag vorher" and 3 gives "3
                // Tage vorher". With ReminderHour 7 the subtitle ends in "um 7:00 Uhr".
                var daySuffix = (reminderItem.ReminderDays > 1) ? "e" : "";
                string daysTillTrashPickup = reminderItem.ReminderDays == 0 ? "am selben Tag" : $"{ reminderItem.ReminderDays } Tag{ daySuffix } vorher";
                displayModels.Add(new UserReminderDisplayModel
                {
                    Title = wasteType.Title,
                    Subtitle = $"{ daysTillTrashPickup } um { reminderItem.ReminderHour }:00 Uhr",
                    UserReminderId = reminderItem.Id
                });
            }

            return displayModels;
        }

        /// <summary>
        /// Gives one row per first upcoming pickup of each waste type that is selected for the
        /// address. When needsToHaveReminder is true, only waste types that have a reminder are
        /// included. It returns an empty list when the calendar service returns null or nothing.
        /// </summary>
        public async Task<IEnumerable<CalendarUpcomingDisplay>> GetFirstOfEachWasteTypeForDisplayAsync(string userAddressId, bool needsToHaveReminder)
        {
            var displayList = new List<CalendarUpcomingDisplay>();

            var currentDate = DateTime.Now.Date;
            var upcomingDates = await CalendarService.GetFirstOfEachWasteTypeAsync(userAddressId, currentDate);
            if (upcomingDates == null || upcomingDates.Count() == 0)
            {
                return displayList;
            }

            var wasteTypes = WasteTypeService.GetSelectedWasteTypesByUserAddressId(userAddressId);
            var remindersTask = GetUserRemindersByUserAddressIdAsync(userAddressId);
            var userAddress = UserAddressRepository.GetById(userAddressId);

            foreach (var upcomingDate in upcomingDates)
            {
                var wasteType = wasteTypes.FirstOrDefault(wasteTypeItem => wasteTypeItem.Id == upcomingDate.UserWasteTypeId);
                if (wasteType != null)
                {
                    // The whole-day difference is truncated. For example, a pickup 3 days ahead
                    // gives "in 3 Tagen", 0 gives "heute" and 1 gives "morgen". Values from 2 to 4
                    // keep "in N Tagen", and 5 or more show the weekday and date in the current
                    // culture.
                    int daysUntilPickup = Convert.ToInt32(Math.Truncate((upcomingDate.PickUpDate - currentDate).TotalDays));
                    string dynamicDateTitle = $"in { daysUntilPickup } Tagen";
                    switch (daysUntilPickup)
                    {
                        case 0:
                            dynamicDateTitle = "heute";
                            break;
                        case 1:
                            dynamicDateTitle = "morgen";
                            break;

                        default:
                            if (daysUntilPickup >= 5)
                            {
                                dynamicDateTitle = $"am { upcomingDate.PickUpDate.ToString("ddd., dd.MM.") }";
                            }
                            break;
                    }

                    // The task is awaited on every pass, but awaiting an already completed task
                    // just returns its result, so the reminders are loaded only once.
                    var reminders = await remindersTask;
                    var reminderItem = reminders.FirstOrDefault(reminder => reminder.UserWasteTypeId == upcomingDate.UserWasteTypeId);
                    // This amounts to: include the row unless a reminder is required and none
                    // exists for this waste type.
                    if (needsToHaveReminder == false || (needsToHaveReminder && reminderItem != null))
                    {
                        displayList.Add(new CalendarUpcomingDisplay
                        {
                            Address = $"{ userAddress.Street } { userAddress.HouseNumber }",
                            Upcoming = dynamicDateTitle,
                            UserAddressId = userAddressId,
                            UserReminderId = (reminderItem == null) ? string.Empty : reminderItem.Id,
                            UserWasteTypeId = upcomingDate.UserWasteTypeId,
                            WasteType = wasteType.Title,
                            HasReminder = (reminderItem != null),
                            PickupDate = upcomingDate.PickUpDate,
                            BackgroundColor = wasteType.BackgroundColor,
                            BorderColor = wasteType.BorderColor,
                            BorderType = wasteType.BorderType,
                            ShortTitle = wasteType.ShortTitle,
                            TextColor = wasteType.TextColor
                        });
                    }
                }
            }

            return displayList;
        }

        public async Task<IEnumerable<UserReminder>> GetUserRemindersByUserAddressIdAsync(string userAddressId)
        {
            return await UserReminderRepository.GetByUserAddressIdAsync(userAddressId);
        }

        public async Task<UserReminder> GetUserReminderByIdAsync(string reminderId)
        {
            return await UserReminderRepository.GetByIdAsync(reminderId);
        }

        public async Task<bool> HasReminderForWasteTypeAsync(string userAddressId, string userWasteTypeId)
        {
            // True when any reminder of the address has this waste type id. A null or empty
            // reminder list yields false.
            return (await GetReminderForWasteTypeId(userAddressId, userWasteTypeId)) != null;
        }

        private async Task<UserReminder> GetReminderForWasteTypeId(string userAddressId, string userWasteTypeId)
        {
            var existingReminders = await UserReminderRepository.GetByUserAddressIdAsync(userAddressId);
            if (existingReminders == null || existingReminders.Count() == 0)
            {
                return null;
            }

            return existingReminders.FirstOrDefault(reminderItem => reminderItem.UserWasteTypeId == userWasteTypeId);
        }

        /// <summary>
        /// The reminder's notifications are flagged before the reminder row is removed.
        /// ProcessPendings is not called here, so the flagged items wait for its next run.
        /// </summary>
        public async Task Delete(string reminderId)
        {
            await AlarmNotificationRepository.SetDeletePendingByReminderId(reminderId);
            UserReminderRepository.DeleteByUserReminderId(reminderId);
        }

        public async Task DeleteAllRemindersForUserAddressAsync(string userAddressId)
        {
            await AlarmNotificationRepository.SetDeletePendingByAddress(userAddressId);

            UserReminderRepository.DeleteByUserAddressId(userAddressId);
        }

        /// <summary>
        /// Every matching reminder has its notifications flagged first, and then all matching
        /// reminders are deleted in one call.
        /// </summary>
        public async Task DeleteReminderForUserAddressIdAndUserWasteTypeAsync(string userAddressId, string userWasteTypeId)
        {
            var existingReminders = await UserReminderRepository.GetByUserAddressIdAndUserWasteTypeIdAsync(userAddressId, userWasteTypeId);
            if (existingReminders != null && existingReminders.Count() > 0)
            {
                foreach (var reminder in existingReminders)
                {
                    await AlarmNotificationRepository.SetDeletePendingByReminderId(reminder.Id);
                }
            }

            UserReminderRepository.DeleteByUserAddressIdAndUserWasteTypeId(userAddressId, userWasteTypeId);
        }

        /// <summary>
        /// An address with no reminders gets all of its notifications flagged pending-delete.
        /// Otherwise the calendar is loaded once, through the first reminder's address, and shared
        /// across all reminders, and ProcessPendings runs once at the end.
        /// </summary>
        public async Task CreateAlarmRemindersForAllUserRemindersAsync(string userAddressId)
        {
            var reminders = await GetUserRemindersByUserAddressIdAsync(userAddressId);
            if (reminders == null || reminders.Count() == 0)
            {
                await AlarmNotificationRepository.SetDeletePendingByAddress(userAddressId);
                return;
            }

            var calendar = await CalendarService.GetCalendarForUserAddressAsync(reminders.First().UserAddressId);
            foreach (var reminder in reminders)
            {
                await CreateAlarmNotificationsForReminderAsync(reminder, calendar);
            }
            await AlarmNotificationService.ProcessPendings();
        }

        /// <summary>
        /// The calendar parameter lets callers reuse one load. The method returns without changes
        /// when the calendar is null or empty, the address is missing, or the reminder's waste type
        /// is not selected.
        /// </summary>
        public async Task CreateAlarmNotificationsForReminderAsync(UserReminder userReminder, IEnumerable<UserCalendar> calendar = null)
        {
            if (calendar == null)
            {
                calendar = await CalendarService.GetCalendarForUserAddressAsync(userReminder.UserAddressId);
            }
            if (calendar == null || calendar.Count() == 0)
            {
                return;
            }

            var userAddress = UserAddressRepository.GetById(userReminder.UserAddressId);
            if (userAddress == null)
            {
                return;
            }

            var wasteType = WasteTypeService.GetSelectedWasteTypesByUserAddressId(userReminder.UserAddressId)
                .Where(wasteTypeItem => wasteTypeItem.Id == userReminder.UserWasteTypeId).FirstOrDefault();

            if (wasteType == null)
            {
                return;
            }

            var existingNotifications = (await AlarmNotificationRepository.GetAllByReminderId(userReminder.Id)).ToList();
            // Every existing notification starts as PENDING_DELETE. Those matched to a pickup
            // today or later are overwritten to ADD_REQUESTED by SetAlarmNotificationItemData, so
            // only stale ones keep the delete flag.
            existingNotifications.ForEach((item) => { item.Status = AlarmNotificationStatus.PENDING_DELETE; });

            var currentDate = DateTime.Now.Date;
            var newNotificationsList = new List<AlarmNotificationItem>();
            // ForEach here is the Xamarin.Forms.Internals extension on IEnumerable. The lists are
            // changed only inside this one delegate, which runs on a pool thread and is fully
            // awaited before they are read.
            await Task.Run(() =>
            {
                calendar.Where(calendarItem => calendarItem.UserWasteTypeId == wasteType.Id)
                .ForEach((calendarItem) =>
                {
                    // Pickups before today are skipped, so any existing notification for them
                    // stays flagged for deletion.
                    if (calendarItem.PickUpDate >= currentDate)
                    {
                        // Matching uses exact DateTime equality on EventDate. A pickup whose time
                        // part differs counts as new, and the old item stays flagged.
                        var existingItem = existingNotifications.FirstOrDefault(item => item.EventDate == calendarItem.PickUpDate);
                        if (existingItem != null)
                        {
                            SetAlarmNotificationItemData(userReminder, calendarItem, wasteType, userAddress, ref existingItem);
                            return;
                        }
                        newNotificationsList.Add(CreateAlarmNotificationItem(userReminder, calendarItem, wasteType, userAddress));
                    }
                });
            });

            // This update writes both the refreshed items and the stale ones still marked
            // PENDING_DELETE.
            if (existingNotifications.Count > 0)
            {
                await AlarmNotificationRepository.UpdateAllAsync(existingNotifications);
            }
            if (newNotificationsList.Count > 0)
            {
                AlarmNotificationRepository.AddRange(newNotificationsList);
            }
        }

        /// <summary>
        /// The helper sets ADD_REQUESTED, which is then replaced by PENDING_ADD for new items, and
        /// UniqueId starts at 0.
        /// </summary>
        private AlarmNotificationItem CreateAlarmNotificationItem(UserReminder userReminder, UserCalendar userCalendar, WasteType wasteType, UserAddress userAddress)
        {
            var alarmNotificationItem = new AlarmNotificationItem();
            SetAlarmNotificationItemData(userReminder, userCalendar, wasteType, userAddress, ref alarmNotificationItem);

            alarmNotificationItem.Status = AlarmNotificationStatus.PENDING_ADD;
            alarmNotificationItem.UniqueId = 0;

            return alarmNotificationItem;
        }

        private void SetAlarmNotificationItemData(UserReminder userReminder, UserCalendar userCalendar, WasteType wasteType, UserAddress userAddress, ref AlarmNotificationItem notificationItem)
        {
            notificationItem.UserReminderId = userReminder.Id;
            notificationItem.UserWasteTypeId = userReminder.UserWasteTypeId;
            notificationItem.UserAddressId = userAddress.Id;
            // The message is the street and house number, a line break, then the waste title and
            // the pickup date in "ddd, dd.MM." form in the current culture.
            notificationItem.Message = $"{ userAddress.Street } { userAddress.HouseNumber }:\n{ wasteType.Title } am { userCalendar.PickUpDate.ToString("ddd, dd.MM.") }";
            // The pickup is moved back ReminderDays, its time is cut to midnight and ReminderHour
            // is added. For example, a Friday pickup with 1 day and hour 19 fires on Thursday at
            // 19:00.
            notificationItem.NotificationDate = userCalendar.PickUpDate.AddDays(-1 * userReminder.ReminderDays).Date.AddHours(userReminder.ReminderHour);
            notificationItem.Status = AlarmNotificationStatus.ADD_REQUESTED;
            notificationItem.EventDate = userCalendar.PickUpDate;
        }

        /// <summary>
        /// Returns the count that the repository reports for the removed notifications.
        /// </summary>
        public async Task<int> DeleteAlarmNotificationsOlderThan(DateTime thresholdDate)
        {
            return await AlarmNotificationRepository.RemoveAllOlderThan(thresholdDate);
        }
    }
}
