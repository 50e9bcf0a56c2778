/*
 * Builds the app's real dependency container for tests and swaps in recording fakes for the alarm
 * scheduler and the platform services. Tests then use it to seed data the way the app does. That
 * means importing generated bin calendar workbooks, storing an address with pickups and chosen
 * waste types, building its calendar and adding reminders. Every lookup goes through the static
 * IoC.Container rather than a field. So all TestApp instances act on whatever container is current
 * there, and Dispose disposes that shared container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abfallratgeber.Excel.Interfaces;
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Interfaces.Services;
using Abfallratgeber.Models;
using Abfallratgeber.Services;
using Autofac;

namespace Abfallratgeber.Tests
{
    /// <summary>
    /// The app's container as IoC.RegisterCoreDependencies builds it, with recording stand-ins for
    /// the platform services that the Android head registers.
    /// </summary>
    public sealed class TestApp : IDisposable
    {
        /// <summary>
        /// The same instance is registered in the container, so tests can read its Processed count
        /// after the app's code ran.
        /// </summary>
        public RecordingAlarmService Alarms { get; } = new RecordingAlarmService();
        /// <summary>
        /// Registered under all its interfaces, so analytics, power management, keyboard and
        /// geocoder calls from the app all land on this one object.
        /// </summary>
        public RecordingPlatform Platform { get; } = new RecordingPlatform();

        public TestApp()
        {
            // Core registrations come first and the fakes after them, because in Autofac the last
            // registration for a service is the default and so replaces the core one.
            var builder = new ContainerBuilder();
            builder.RegisterCoreDependencies();
            builder.RegisterInstance(Alarms).As<IAlarmNotificationService>();
            builder.RegisterInstance(Platform).AsImplementedInterfaces();
            builder.Publish();
        }

        public static TestApp Start() => new TestApp();

        /// <summary>
        /// Each property below resolves anew on every access; whether two reads return the same
        /// object depends on how the service was registered.
        /// </summary>
        public T Resolve<T>() => IoC.Container.Resolve<T>();
        public ISyncDataService Sync => Resolve<ISyncDataService>();
        public IUserAddressRepository AddressRepository => Resolve<IUserAddressRepository>();
        public IBinPickupRepository Pickups => Resolve<IBinPickupRepository>();
        public IAlarmNotificationRepository AlarmItems => Resolve<IAlarmNotificationRepository>();
        public IWasteTypeService WasteTypes => Resolve<IWasteTypeService>();
        public ICalendarService Calendar => Resolve<ICalendarService>();
        public IUserAddressService Addresses => Resolve<IUserAddressService>();
        public IReminderService Reminders => Resolve<IReminderService>();

        public void Dispose() => IoC.Container.Dispose();

        /// <summary>A bin calendar sheet: two header rows, then the given rows (column 1 the date, 2..9 the areas).</summary>
        public static string BinFile(string path, params object[][] rows)
            => Xlsx.Write(path, ("Bezirk 1", new[] { new object[] { "KW", "Datum", "R2", "R4", "Bio", "Bio", "LVP", "PPK", "AB", "GB" }, new object[] { "Tag" } }.Concat(rows).ToArray()));

        /// <summary>
        /// Runs the file through the standard pickup processor; the large-bin variant below uses
        /// its own processor for the same kind of file.
        /// </summary>
        public Task ImportStandardAsync(string file) => Resolve<IStandardBinPickupFileProcessor>().ProcessAsync(file);

        public Task ImportLargeAsync(string file) => Resolve<ILargeBinPickupFileProcessor>().ProcessAsync(file);

        /// <summary>The three groups the address page shows; their items are the service's template entries.</summary>
        public List<WasteTypeGroup> Groups() => new List<WasteTypeGroup>
            { WasteTypes.GetResidualWasteTypeGroup(), WasteTypes.GetPaperWasteTypeGroup(), WasteTypes.GetOthersWasteTypeGroup() };

        /// <summary>
        /// Single throws when no template, or more than one, has that short title, so a typo fails
        /// the test at once.
        /// </summary>
        public SelectableWasteType Template(string shortTitle) => WasteTypes.GetAllWasteTypes().Single(w => w.ShortTitle == shortTitle);

        /// <summary>
        /// Marks exactly the listed short titles as selected and clears every other item in fresh
        /// groups, then saves that state for the address; titles that match nothing are silently
        /// ignored.
        /// </summary>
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
            // Each pickup copies Type, BinSize and DayCode from the matching template so it lines
            // up with the waste type selected below; Days 3 gives local midnight three days from
            // today.
            await Pickups.AddRangeAsync(pickups.Select(p => (Type: Template(p.ShortTitle), p.Days)).Select(p => new BinPickup
            {
                Date = DateTime.Now.Date.AddDays(p.Days), AreaCode = "A1", WasteType = p.Type.Type, BinSize = p.Type.BinSize, DayCode = p.Type.DayCode
            }).ToList());
            // Distinct keeps one entry per waste type when several pickups share a short title.
            await SelectAsync(address.Id, pickups.Select(p => p.ShortTitle).Distinct().ToArray());
            // Runs last, once the address, its pickups and its selection are all stored.
            await Calendar.CreateCalendarByUserAddressAsync(address);
            return address;
        }

        /// <summary>
        /// The reminder points at the template's Id for the waste type; skipAlarms defaults to true
        /// and is passed on unchanged.
        /// </summary>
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

    /// <summary>Stands where the Android alarm scheduler does: counts the ProcessPendings calls.</summary>
    public sealed class RecordingAlarmService : IAlarmNotificationService
    {
        /// <summary>
        /// Only ProcessPendings raises this count; ReSetActive is accepted but not recorded.
        /// </summary>
        public int Processed { get; private set; }
        public Task ProcessPendings() { Processed++; return Task.CompletedTask; }
        public Task ReSetActive() => Task.CompletedTask;
    }

    /// <summary>Stands where the Android head's platform services do, recording what they are asked.</summary>
    public sealed class RecordingPlatform : IAnalyticsService, IPowerManagement, IKeyboardHelperService, IGeocoder
    {
        /// <summary>
        /// One string per call: the plain id, "id name=value", or the id followed by " key=value"
        /// for each dictionary entry.
        /// </summary>
        public List<string> Events { get; } = new List<string>();
        public bool IsIgnoringBatteryOptimizations { get; set; }
        public int SettingsOpened { get; private set; }
        /// <summary>
        /// Returned for any coordinates; tests set it before the app asks the geocoder.
        /// </summary>
        public GeoAddress Location { get; set; } = GeoAddress.Empty;

        public void LogEvent(string eventId) => Events.Add(eventId);
        public void LogEvent(string eventId, string paramName, string value) => Events.Add($"{eventId} {paramName}={value}");
        /// <summary>
        /// For parameters {a: 1, b: 2}, the entry is "id a=1 b=2", in the dictionary's enumeration
        /// order.
        /// </summary>
        public void LogEvent(string eventId, Dictionary<string, string> parameters)
            => Events.Add(eventId + string.Concat(parameters.Select(p => $" {p.Key}={p.Value}")));
        public void OpenIgnoreBatteryOptimizationSettings() => SettingsOpened++;
        public void HideKeyboard() { }
        public Task<GeoAddress> GetAddressAsync(double latitude, double longitude) => Task.FromResult(Location);
    }
}
