/*
 * Imports a street sheet through AddressCodeFileProcessor into a fresh test home, then checks how
 * CreateUserAddress picks a street candidate and how imported pickup dates reach an address's
 * calendar. Each test points TestHome at a new documents folder, writes and imports the workbook,
 * and only then creates the TestApp, so the app starts on the imported codes. The first test
 * traces the house-number matching and the upper-cased areas. The second imports one pickup each
 * from a standard and a large file and checks which one the calendar keeps for the selected waste
 * type.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Abfallratgeber.Excel;
using Abfallratgeber.Repositories;
using Xunit;

namespace Abfallratgeber.Tests
{
    public class AddressAndCalendarTests
    {
        /// <summary>Hauptstraße has two candidates told apart by their house numbers, Ringweg one.</summary>
        private static Task ImportStreetsAsync(string documents) => new AddressCodeFileProcessor { AddressCodeRepository = new AddressCodeRepository() }
            .ProcessAsync(Xlsx.Write(Path.Combine(documents, "strassen_bezirke.xlsx"), ("Info", new[] { new object[] { "-" } }), ("Strassen", new[]
            {
                new object[] { "Straße", "Nr", "PLZ", "Ort", "Bezirk", "Gebiet", null, "BT" },
                new object[] { "Hauptstraße", "11, 13-19", "50667", "Köln", "Innenstadt", "a1", null, "b1" },
                new object[] { "Hauptstraße", "2, 4-10", "50667", "Köln", "Innenstadt", "a2", null, "b2" },
                new object[] { "Ringweg", "1-3", "50667", "Köln", "Innenstadt", "c1", null, "b3" }
            })));

        [Fact]
        public async Task UserAddressTakesTheAreasOfTheCandidateWhoseHouseNumbersMatch()
        {
            var documents = TestHome.Use();
            await ImportStreetsAsync(documents);
            var app = new TestApp();
            string Area(string street, string number) => app.Addresses.CreateUserAddress("50667", street, number)?.Other_Area;

            Assert.Equal("A2", Area("Hauptstraße", "6"));
            Assert.Equal("A1", Area("Hauptstraße", "11"));
            // 12 is in neither candidate's numbers (11, 13-19 skips it and 2, 4-10 stops at 10),
            // so two candidates with no match give null.
            Assert.Null(Area("Hauptstraße", "12"));
            // Ringweg has a single candidate, which is taken although 99 lies outside 1-3.
            Assert.Equal("C1", Area("Ringweg", "99"));
            Assert.Null(Area("Nebenweg", "1"));
            var address = app.Addresses.CreateUserAddress("50667", "Hauptstraße", "4");
            // Gebiet a2 fills both Other_Area and Lvp_Area, upper-cased, and the BT column b2
            // gives Bt_Area.
            Assert.Equal(("50667", "Hauptstraße", "4", "A2", "A2", "B2"),
                (address.PostalCode, address.Street, address.HouseNumber, address.Other_Area, address.Lvp_Area, address.Bt_Area));
        }

        [Theory]
        [InlineData("R2", false)]
        [InlineData("R2-6", true)]
        public async Task ImportedPickupLandsInTheCalendarOfAnAddressThatSelectedItsWasteType(string shortTitle, bool fromLargeFile)
        {
            var documents = TestHome.Use();
            await ImportStreetsAsync(documents);
            var app = new TestApp();
            DateTime standardDay = new DateTime(2030, 5, 6), largeDay = new DateTime(2030, 5, 7);
            // Both files list waste type 19 for area a2, one day apart, so the selected short
            // title decides which date the calendar gets.
            await app.ImportStandardAsync(TestApp.BinFile(Path.Combine(documents, "standard.xlsx"), new object[] { 19, standardDay, "a2" }));
            await app.ImportLargeAsync(TestApp.BinFile(Path.Combine(documents, "large.xlsx"), new object[] { 19, largeDay, "a2" }));
            var address = app.Addresses.CreateUserAddress("50667", "Hauptstraße", "6");
            await app.SelectAsync(address.Id, shortTitle);
            await app.Calendar.CreateCalendarByUserAddressAsync(address);

            // Exactly one entry, so the pickup from the other file is not added for this
            // selection.
            var entry = Assert.Single(await app.Calendar.GetCalendarForUserAddressAsync(address.Id));
            Assert.Equal((fromLargeFile ? largeDay : standardDay, app.Template(shortTitle).Id), (entry.PickUpDate, entry.UserWasteTypeId));
        }
    }
}
