using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abfallratgeber.Excel;
using Abfallratgeber.Interfaces.Services;
using Abfallratgeber.Models;
using Abfallratgeber.Repositories;
using Abfallratgeber.Services;

namespace Abfallratgeber.Tests
{
    /// <summary>Stands in for the Android alarm scheduler, which no class implements yet: counts the ProcessPendings calls.</summary>
    public sealed class RecordingAlarmService : IAlarmNotificationService
    {
        public int Processed { get; private set; }
        public Task ProcessPendings() { Processed++; return Task.CompletedTask; }
        public Task ReSetActive() => Task.CompletedTask;
    }

    /// <summary>The services wired with their real repositories, as the app's IoC does by property injection.</summary>
    public sealed class TestApp
    {
        public readonly UserAddressRepository AddressRepository = new UserAddressRepository();
        public readonly BinPickupRepository Pickups = new BinPickupRepository();
        public readonly AlarmNotificationRepository AlarmItems = new AlarmNotificationRepository();
        public readonly RecordingAlarmService Alarms = new RecordingAlarmService();
        public readonly WasteTypeService WasteTypes;
        public readonly CalendarService Calendar;
        public readonly UserAddressService Addresses;
        public readonly ReminderService Reminders;

        public TestApp()
        {
            var selections = new UserWasteTypeRepository();
            WasteTypes = new WasteTypeService { UserWasteTypeRepository = selections };
            Calendar = new CalendarService
            {
                UserCalendarRepository = new UserCalendarRepository(), UserAddressRepository = AddressRepository,
                UserWasteTypeRepository = selections, BinPickupRepository = Pickups
            };
            Addresses = new UserAddressService { UserAddressRepository = AddressRepository, AddressCodeRepository = new AddressCodeRepository() };
            Reminders = new ReminderService
            {
                UserReminderRepository = new UserReminderRepository(), AlarmNotificationRepository = AlarmItems,
                UserAddressRepository = AddressRepository, WasteTypeService = WasteTypes, CalendarService = Calendar,
                AlarmNotificationService = Alarms
            };
        }

        /// <summary>A bin calendar sheet: two header rows, then the given rows (column 1 the date, 2..9 the areas).</summary>
        public static string BinFile(string path, params object[][] rows)
            => Xlsx.Write(path, ("Bezirk 1", new[] { new object[] { "KW", "Datum", "R2", "R4", "Bio", "Bio", "LVP", "PPK", "AB", "GB" }, new object[] { "Tag" } }.Concat(rows).ToArray()));

        public Task ImportStandardAsync(string file) => new StandardBinPickupFileProcessor
            { BinPickupRepository = Pickups, GermanyHolidaysProvider = new GermanyHolidaysProvider() }.ProcessAsync(file);

        public Task ImportLargeAsync(string file) => new LargeBinPickupFileProcessor
            { BinPickupRepository = Pickups, GermanyHolidaysProvider = new GermanyHolidaysProvider() }.ProcessAsync(file);

        /// <summary>The three groups the address page shows; their items are the service's template entries.</summary>
        public List<WasteTypeGroup> Groups() => new List<WasteTypeGroup>
            { WasteTypes.GetResidualWasteTypeGroup(), WasteTypes.GetPaperWasteTypeGroup(), WasteTypes.GetOthersWasteTypeGroup() };

        public SelectableWasteType Template(string shortTitle) => WasteTypes.GetAllWasteTypes().Single(w => w.ShortTitle == shortTitle);

        public async Task SelectAsync(string addressId, params string[] shortTitles)
        {
            var groups = Groups();
            foreach (var item in groups.SelectMany(g => g.WasteTypes))
                item.Selected = shortTitles.Contains(item.ShortTitle);
            await WasteTypes.SaveSelectedWasteTypesAsync(groups, addressId);
        }

        /// <summary>
        /// A stored address in area A1 that selected the given waste types, with one pickup per entry
        /// (waste type, days from today) and its calendar built.
        /// </summary>
        public async Task<UserAddress> AddressWithPickupsAsync(params (string ShortTitle, int Days)[] pickups)
        {
            var address = UserAddress.New;
            address.Street = "Hauptstraße";
            address.HouseNumber = "1";
            address.Other_Area = "A1";
            await AddressRepository.AddAsync(address);
            await Pickups.AddRangeAsync(pickups.Select(p => (Type: Template(p.ShortTitle), p.Days)).Select(p => new BinPickup
            {
                Date = DateTime.Now.Date.AddDays(p.Days), AreaCode = "A1", WasteType = p.Type.Type, BinSize = p.Type.BinSize, DayCode = p.Type.DayCode
            }).ToList());
            await SelectAsync(address.Id, pickups.Select(p => p.ShortTitle).Distinct().ToArray());
            await Calendar.CreateCalendarByUserAddressAsync(address);
            return address;
        }

        public async Task<UserReminder> AddReminderAsync(UserAddress address, string shortTitle, int days, int hour, bool skipAlarms = true)
        {
            var reminder = new UserReminder
            {
                Id = Guid.NewGuid().ToString(), UserAddressId = address.Id, UserWasteTypeId = Template(shortTitle).Id,
                ReminderDays = days, ReminderHour = hour
            };
            await Reminders.CreateReminderAsync(reminder, skipAlarms);
            return reminder;
        }
    }
}
