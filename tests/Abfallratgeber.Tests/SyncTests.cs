/*
 * Runs the sync service against a local DataServer that serves a folder of data files.
 * DataServerFixture creates one server per test class and disposes it afterwards. The tests check
 * that a first sync imports every kind of data and that unchanged files are not downloaded again.
 * They check that a newer file is imported again, and that a newer calendar file rebuilds the
 * areas, calendar and alarms of saved addresses. They also check that a missing file or server
 * keeps what is stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Abfallratgeber.Interfaces.Services;
using Abfallratgeber.Models;
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Services;
using Autofac;
using Xunit;

namespace Abfallratgeber.Tests
{
    public class SyncTests : IClassFixture<DataServerFixture>
    {
        private readonly DataServer _server;

        public SyncTests(DataServerFixture fixture) => _server = fixture.Server;

        [Fact]
        public async Task SyncImportsEveryFileOnceAndAgainWhenNewer()
        {
            TestHome.Use();
            using var app = TestApp.Start();
            await app.Sync.ProcessAsync();

            Assert.NotEmpty(await app.Resolve<IWasteAbcRepository>().GetAllAsync());
            Assert.NotEmpty(await app.Resolve<IRecyclingYardRepository>().GetAllAsync());
            Assert.NotEmpty(await app.Resolve<ITrashbagPoSRepository>().GetAllAsync());
            Assert.NotEmpty(await app.Resolve<IToxicWasteCollectionRepository>().GetAllAsync());
            Assert.NotEmpty(await app.Resolve<IDepositContainerRepository>().GetAllAsync());
            Assert.NotEmpty(await app.Resolve<IAddressCodeRepository>().GetPostalCodesAsync());
            Assert.NotNull(app.Resolve<IHtmlDataRepository>().GetData("impressum.html"));
            Assert.NotEmpty(await app.Resolve<IBinPickupRepository>().GetAllAsync());
            // Downloaded workbooks do not stay in the documents folder after the import.
            Assert.Empty(Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "*.xlsx"));

            // A second sync downloads nothing: the stored dates are unchanged.
            var abc = app.Resolve<IWasteAbcRepository>();
            // Clearing the ABC rows shows whether the next sync imports again; it does not,
            // because the server file is unchanged.
            await abc.DeleteAllAsync();
            await app.Sync.ProcessAsync();
            Assert.Empty(await abc.GetAllAsync());

            // A newer file is imported again.
            File.SetLastWriteTimeUtc(Path.Combine(_server.Folder, "abc.xlsx"), DateTime.UtcNow.AddMinutes(1));
            await app.Sync.ProcessAsync();
            Assert.NotEmpty(await abc.GetAllAsync());
        }
    }

    public class SyncRebuildTests : IClassFixture<DataServerFixture>
    {
        private readonly DataServer _server;

        public SyncRebuildTests(DataServerFixture fixture) => _server = fixture.Server;

        [Fact]
        public async Task NewerCalendarFileRebuildsSavedAddresses()
        {
            TestHome.Use();
            using var app = TestApp.Start();
            await app.Sync.ProcessAsync();
            // The arguments are postal code, street and house number; the address must exist in
            // the calendar data from the first sync.
            var address = app.Resolve<IUserAddressService>().CreateUserAddress("74072", "Hauptstraße", "5");
            var wasteTypes = app.Resolve<IWasteTypeService>();
            var groups = new List<WasteTypeGroup> { wasteTypes.GetResidualWasteTypeGroup() };
            groups[0].WasteTypes.First(w => w.ShortTitle == "R2").Selected = true;
            await wasteTypes.SaveSelectedWasteTypesAsync(groups, address.Id);
            await app.Resolve<ICalendarService>().CreateCalendarByUserAddressAsync(address);
            await app.Resolve<IReminderService>().CreateReminderAsync(new UserReminder
            {
                Id = "r1", UserAddressId = address.Id, UserWasteTypeId = groups[0].WasteTypes.First(w => w.Selected).Id, ReminderDays = 1, ReminderHour = 18
            }, false);

            // The stored areas, calendar and alarm items go stale; a newer calendar file brings them back.
            var addresses = app.Resolve<IUserAddressRepository>();
            // Overwrites the areas with "ALT" and removes the calendar and alarms, so a rebuild
            // can be seen.
            address.Other_Area = address.Lvp_Area = address.Bt_Area = "ALT";
            await addresses.UpdateAsync(address);
            app.Resolve<IUserCalendarRepository>().DeleteByUserAddressId(address.Id);
            await app.Resolve<IAlarmNotificationRepository>().DeleteAllAsync();
            // The calendar file is unchanged, so this sync does not rebuild and the calendar stays
            // empty.
            await app.Sync.ProcessAsync();
            Assert.Empty(await app.Resolve<IUserCalendarRepository>().GetByUserAddressIdAsync(address.Id));

            // A newer calendar file restores the area "M1", the calendar entries and the alarms of
            // reminder r1.
            File.SetLastWriteTimeUtc(Path.Combine(_server.Folder, "jahresuebersicht.xlsx"), DateTime.UtcNow.AddMinutes(1));
            await app.Sync.ProcessAsync();
            Assert.Equal("M1", addresses.GetById(address.Id).Other_Area);
            Assert.NotEmpty(await app.Resolve<IUserCalendarRepository>().GetByUserAddressIdAsync(address.Id));
            Assert.NotEmpty(await app.Resolve<IAlarmNotificationRepository>().GetAllByReminderId("r1"));
        }

        [Fact]
        public async Task SyncWithoutServerOrFileKeepsWhatIsStored()
        {
            TestHome.Use();
            using var app = TestApp.Start();
            // A second server whose folder lacks abc.xlsx serves this sync. The last line of the
            // test points the remote folder variable back at the fixture's server.
            using (var server = new DataServer())
            {
                File.Delete(Path.Combine(server.Folder, "abc.xlsx"));
                await app.Sync.ProcessAsync();
                // The missing file leaves the ABC empty, while the other files still import.
                Assert.Empty(await app.Resolve<IWasteAbcRepository>().GetAllAsync());
                Assert.NotEmpty(await app.Resolve<IRecyclingYardRepository>().GetAllAsync());
            }

            // The second server is disposed, so this sync cannot download anything and the stored
            // yards must remain.
            await app.Sync.ProcessAsync();
            Assert.NotEmpty(await app.Resolve<IRecyclingYardRepository>().GetAllAsync());
            // Resets the variable so other tests in this class reach the fixture's server.
            Environment.SetEnvironmentVariable(SyncDataService.RemoteFolderVariable, _server.Url);
        }
    }

    public class DataServerFixture : IDisposable
    {
        public DataServer Server { get; } = new DataServer();
        public void Dispose() => Server.Dispose();
    }
}
