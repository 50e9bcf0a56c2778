/*
 * Tests that each file processor turns a file into repository rows, using workbooks written on the
 * fly. A test calls TestHome.Use for a documents folder and writes a workbook with Xlsx.Write,
 * passing each sheet as a name plus rows of cell values. It then hands the path to a processor
 * whose repository property it set, and reads that repository back. Bin calendar workbooks go
 * through TestApp.BinFile and the TestApp import methods, and PickupsAsync compares their pickups
 * as sorted tuples. One test checks that a missing, broken or incomplete file throws and leaves
 * the rows already stored untouched.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Abfallratgeber.Excel;
using Abfallratgeber.Models;
using Abfallratgeber.Repositories;
using de.galmenex.services;
using Xunit;
using B = Abfallratgeber.Models.Enums.BinSizeEnum;
using D = Abfallratgeber.Models.Enums.DayCodeEnum;
using W = Abfallratgeber.Models.Enums.WasteTypeEnum;

namespace Abfallratgeber.Tests
{
    public class ImportTests
    {
        [Fact]
        public async Task WasteAbcFileIsImported()
        {
            var documents = TestHome.Use();
            // Cells are placed by column index, so the nulls keep later values in position: Topic
            // comes from column 1, Link1 from column 9 and AddLink2 from column 15. The first row
            // is a header and must not become an entry.
            var file = Xlsx.Write(Path.Combine(documents, "abc.xlsx"), ("ABC", new[]
            {
                new object[] { "Initial", "Topic" },
                new object[] { "A", "Altglas", "Details", "Note", "Info", null, null, null, null, "https://link", null, null, null, null, "add1", "add2" }
            }));
            var repository = new WasteAbcRepository();
            await new WasteAbcFileProcessor { WasteAbcRepository = repository }.ProcessAsync(file);

            // Single fails if the header row was imported as well, so it proves the first row is
            // skipped.
            var entry = (await repository.GetAllAsync()).Single();
            Assert.Equal("Altglas", entry.Topic);
            Assert.Equal("https://link", entry.Link1);
            Assert.Equal("add2", entry.AddLink2);
            // With only one row stored, the random non-empty pick can only be that row.
            Assert.Equal("Altglas", (await repository.GetRandomNonEmptyItemAsync()).Topic);
        }

        [Fact]
        public async Task TrashbagSalesPointsSkipThreeHeaderRowsAndCarryTheDistrict()
        {
            var documents = TestHome.Use();
            // The first three rows are headers. Location cells use decimal commas with a slash
            // between latitude and longitude. Rows with a blank district column take the last
            // district seen, and one row is completely empty.
            var file = Xlsx.Write(Path.Combine(documents, "abfallsaecke.xlsx"), ("Verkauf", new[]
            {
                new object[] { "Abfallsäcke" }, new object[] { "Stand" }, new object[] { "Bezirk", "Lage", "Name" },
                new object[] { "Innenstadt", "50,94/6,95", "Kiosk", "Domplatz 1", "8-18", null, null, null, "8-12", "https://kiosk" },
                new object[] { null, null, "Laden" },
                new object[] { },
                new object[] { null, null, "Markt" },
                new object[] { "Nippes", null, "Büdchen" }
            }));
            var repository = new TrashbagPoSRepository();
            await new TrashbagPoSFileProcessor { TrashbagPoSRepository = repository }.ProcessAsync(file);

            var points = await repository.GetAllAsync();
            // Five rows follow the headers but four points come back, so the empty row yields no
            // point and does not stop the import.
            Assert.Equal(new[] { "Kiosk", "Laden", "Markt", "Büdchen" }, points.Select(p => p.Name));
            // Laden and Markt have no district cell and inherit Innenstadt; the empty row between
            // them does not reset it. Büdchen starts Nippes.
            Assert.Equal(new[] { "Innenstadt", "Innenstadt", "Innenstadt", "Nippes" }, points.Select(p => p.District));
            // The cell "50,94/6,95" is read as 50.94 and 6.95. Open_MO is column 4, Open_FR is
            // column 8 and URL is column 9.
            Assert.Equal((50.94, 6.95, "8-18", "8-12", "https://kiosk"), (points[0].Latitude, points[0].Longitude, points[0].Open_MO, points[0].Open_FR, points[0].URL));
        }

        [Fact]
        public async Task RecyclingYardsAreImportedWithLocationAndOpeningHours()
        {
            var documents = TestHome.Use();
            // This sheet has two header rows. The six hour cells after the location run from
            // Monday in column 2 to Saturday in column 7.
            var file = Xlsx.Write(Path.Combine(documents, "RC-Hoefe.xlsx"), ("Höfe", new[]
            {
                new object[] { "Wertstoffhöfe" }, new object[] { "Hof", "Lage", "Mo" },
                new object[] { "Ossendorf", "50,97/6,89", "9-18", "9-17", "9-16", "9-15", "9-14", "8-14" }
            }));
            var repository = new RecyclingYardRepository();
            await new RecyclingYardFileProcessor { RecyclingYardRepository = repository }.ProcessAsync(file);

            var yard = Assert.Single(await repository.GetAllAsync());
            // Open_SA is the sixth hour cell, "8-14", which confirms the weekday order across the
            // columns.
            Assert.Equal(("Ossendorf", 50.97, 6.89, "9-18", "8-14"), (yard.Yard, yard.Latitude, yard.Longitude, yard.Open_MO, yard.Open_SA));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task ToxicWasteIsReadFromTheSchadstoffSheetElseThatOfTheCurrentYear(bool yearSheet)
        {
            var documents = TestHome.Use();
            // The "Hinweise" sheet comes first and has a row that could pass for data, yet only
            // one place is stored. The theory runs once with a sheet named "Schadstoff" and once
            // with "Schadstoff_" plus the current year, built from DateTime.Now so the test keeps
            // passing in later years.
            var file = Xlsx.Write(Path.Combine(documents, "schadstoffsammlung.xlsx"),
                ("Hinweise", new[] { new object[] { "Hinweis" }, new object[] { "-" }, new object[] { "Kein Ort" } }),
                (yearSheet ? $"Schadstoff_{DateTime.Now.Year}" : "Schadstoff", new[]
                {
                    new object[] { "Schadstoffmobil" }, new object[] { "Ort", "Lage", "Termine" },
                    new object[] { "Neumarkt", "50,93/6,94", "12.03. 10-12 Uhr" }
                }));
            var repository = new ToxicWasteCollectionRepository();
            await new ToxicWasteFileProcessor { ToxicWasteCollectionRepository = repository }.ProcessAsync(file);

            var place = Assert.Single(await repository.GetAllAsync());
            Assert.Equal(("Neumarkt", 50.93, "12.03. 10-12 Uhr"), (place.Place, place.Latitude, place.Dates));
        }

        [Fact]
        public async Task StreetCodesComeFromTheSecondSheetUpperCasedWithPhoneticStreet()
        {
            var documents = TestHome.Use();
            // The "Info" sheet holds a row shaped like an address, but the single result comes
            // from the second sheet "Strassen". Column 6 is left null, so the BT area is read from
            // column 7.
            var file = Xlsx.Write(Path.Combine(documents, "strassen_bezirke.xlsx"),
                ("Info", new[] { new object[] { "Straße" }, new object[] { "Nicht hier", "1", "50667" } }),
                ("Strassen", new[]
                {
                    new object[] { "Straße", "Hausnummern", "PLZ", "Ort", "Bezirk", "Gebiet", null, "BT" },
                    new object[] { "Breite Straße", "1-9", "50667", "Köln", "innenstadt", "a1-x", null, "b1" }
                }));
            var repository = new AddressCodeRepository();
            await new AddressCodeFileProcessor { AddressCodeRepository = repository }.ProcessAsync(file);

            var code = Assert.Single(await repository.GetAllAsync());
            // The district is stored upper-cased: "innenstadt" becomes "INNENSTADT".
            Assert.Equal(("Breite Straße", "1-9", "50667", "INNENSTADT"), (code.Street, code.Number, code.PostalCode, code.District));
            // Lvp_Area and Other_Area both come from the one cell "a1-x": Lvp_Area is the whole
            // cell upper-cased, and Other_Area is the part before the hyphen, "A1". Bt_Area is
            // "b1" upper-cased.
            Assert.Equal(("A1-X", "A1", "B1"), (code.Lvp_Area, code.Other_Area, code.Bt_Area));
            // The expected value is computed with the same extension, so this test pins that a
            // phonetic code is stored, not what the code is.
            Assert.Equal("Breite Straße".ToPhoneticCode(), code.StreetPhonetic);
        }

        [Fact]
        public async Task DepotContainersTakeClothesWhereColumnTwoIsBlank()
        {
            var documents = TestHome.Use();
            // Column 2 decides the clothes flag: "Am Dom 1" leaves it blank and "Ring 2" has text
            // there. Both rows are glass containers.
            var file = Xlsx.Write(Path.Combine(documents, "container.xlsx"), ("Container", new[]
            {
                new object[] { "Depotcontainer" }, new object[] { "Adresse", "Lage", "Art" },
                new object[] { "Am Dom 1", "50,94/6,95", null },
                new object[] { "Ring 2", "50,93/6,93", "nur Glas" }
            }));
            var repository = new DepositContainerRepository();
            await new DepotPoSFileProcessor { DepotPoSRepository = repository }.ProcessAsync(file);

            // Only the row whose column 2 is blank counts as a clothes container.
            Assert.Equal(new[] { "Am Dom 1" }, (await repository.GetAllClothesAsync()).Select(c => c.Address));
            Assert.Equal(new[] { "Am Dom 1", "Ring 2" }, (await repository.GetAllGlassAsync()).Select(c => c.Address));
            // The second glass entry has latitude 50.93 from "50,93/6,93", which shows the list
            // keeps the file's row order.
            Assert.Equal(50.93, (await repository.GetAllGlassAsync())[1].Latitude);
        }

        [Fact]
        public async Task AFailingImportKeepsThePreviousRows()
        {
            // Each repository is seeded with one known row, and the pickups are seeded through a
            // standard import. The loops then feed every processor input it must reject: a path
            // that does not exist, an HTML text saved as .xlsx, and, for the processors that need
            // a particular sheet, a workbook that has only "Hinweise".
            var documents = TestHome.Use();
            var app = new TestApp();
            var toxic = new ToxicWasteCollectionRepository();
            var codes = new AddressCodeRepository();
            var yards = new RecyclingYardRepository();
            var depots = new DepositContainerRepository();
            var pages = new HtmlDataRepository();
            await toxic.AddAsync(new ToxicWaste { Place = "Neumarkt" });
            await codes.AddAsync(new AddressCode { Street = "Breite Straße" });
            await yards.AddAsync(new RecyclingYard { Yard = "Ossendorf" });
            await depots.AddAsync(new DepositContainer { Address = "Am Dom 1" });
            await pages.AddAsync(new HtmlData { Name = "IMPRESSUM.HTML", Html = "<p>alt</p>" });
            // The area "a1" in this single bin row is stored upper-cased, which is the "A1" that
            // the last assertion expects to survive.
            await app.ImportStandardAsync(TestApp.BinFile(Path.Combine(documents, "standard.xlsx"), new object[] { 14, new DateTime(2030, 4, 1), "a1" }));
            var missing = Path.Combine(documents, "fehlt.xlsx");
            var broken = Path.Combine(documents, "kaputt.xlsx");
            File.WriteAllText(broken, "<html>Fehler</html>");
            // This workbook lacks the Schadstoff sheet the toxic-waste import reads and the second
            // sheet the address-code import reads. It is only given to those two processors.
            var hintsOnly = Xlsx.Write(Path.Combine(documents, "hinweise.xlsx"), ("Hinweise", new[] { new object[] { "Hinweis" } }));

            foreach (var file in new[] { missing, broken, hintsOnly })
            {
                await Assert.ThrowsAnyAsync<Exception>(() => new ToxicWasteFileProcessor { ToxicWasteCollectionRepository = toxic }.ProcessAsync(file));
                await Assert.ThrowsAnyAsync<Exception>(() => new AddressCodeFileProcessor { AddressCodeRepository = codes }.ProcessAsync(file));
            }
            foreach (var file in new[] { missing, broken })
            {
                await Assert.ThrowsAnyAsync<Exception>(() => new RecyclingYardFileProcessor { RecyclingYardRepository = yards }.ProcessAsync(file));
                await Assert.ThrowsAnyAsync<Exception>(() => new DepotPoSFileProcessor { DepotPoSRepository = depots }.ProcessAsync(file));
                await Assert.ThrowsAnyAsync<Exception>(() => app.ImportStandardAsync(file));
            }
            // No impressum.html is written in this test, so the HTML processor gets a missing file
            // and must throw.
            await Assert.ThrowsAnyAsync<Exception>(() => new HtmlFileProcessor { HtmlDataRepository = pages }.ProcessAsync(Path.Combine(documents, "impressum.html")));

            // Assert.Single proves that each old row survived and that the failed import added
            // nothing.
            Assert.Equal("Neumarkt", Assert.Single(await toxic.GetAllAsync()).Place);
            Assert.Equal("Breite Straße", Assert.Single(await codes.GetAllAsync()).Street);
            Assert.Equal("Ossendorf", Assert.Single(await yards.GetAllAsync()).Yard);
            Assert.Equal("Am Dom 1", Assert.Single(await depots.GetAllAsync()).Address);
            // The page was seeded under its upper-cased name and still holds the old HTML.
            Assert.Equal("<p>alt</p>", pages.GetData("IMPRESSUM.HTML").Html);
            Assert.Equal("A1", Assert.Single(await app.Pickups.GetAllAsync()).AreaCode);
        }

        /// <summary>
        /// Pickups are ordered by area code and then bin size, so the comparison does not depend on
        /// storage order. The empty area code of the Christmas tree pickup sorts before every
        /// letter, which is why it comes first in the expected arrays.
        /// </summary>
        private static async Task<(DateTime, W, B, D, string)[]> PickupsAsync(TestApp app) => (await app.Pickups.GetAllAsync())
            .Select(p => (p.Date, p.WasteType, p.BinSize, p.DayCode, p.AreaCode)).OrderBy(p => p.AreaCode).ThenBy(p => p.BinSize).ToArray();

        [Fact]
        public async Task StandardBinFileSplitsAreasSkipsHolidaysAndReadsTheChristmasTreeCell()
        {
            var documents = TestHome.Use();
            var app = new TestApp();
            var day = new DateTime(2030, 4, 1);
            // Row one puts "a1 / b2" in column 2, which splits into residual pickups for A1 and
            // B2, and "c3" in column 5, which becomes an organic pickup. Rows two and three have a
            // holiday name in column 2 with "a1" in column 3, and neither produces a pickup. Row
            // four has "Christbaumsammlung" in column 4, which becomes one ChristmasTree pickup
            // for B.All with an empty area.
            await app.ImportStandardAsync(TestApp.BinFile(Path.Combine(documents, "jahresuebersicht.xlsx"),
                new object[] { 14, day, "a1 / b2", null, null, "c3" },
                new object[] { 14, day.AddDays(1), "Ostermontag", "a1" },
                new object[] { 14, day.AddDays(3), "Pfingstmontag", "a1" },
                new object[] { 14, day.AddDays(2), null, null, "Christbaumsammlung" }));

            // The leading 14 comes out as BiWeekly for the residual pickups, while the organic
            // pickup gets DayCode None.
            Assert.Equal(new[]
            {
                (day.AddDays(2), W.ChristmasTree, B.All, D.Undefined, ""), (day, W.Residual, B.WasteBinUp240L, D.BiWeekly, "A1"),
                (day, W.Residual, B.WasteBinUp240L, D.BiWeekly, "B2"), (day, W.Organic, B.WasteBinUp240L, D.None, "C3")
            }, await PickupsAsync(app));
        }

        [Fact]
        public async Task LargeBinFileAddsItsSizesAndReimportReplacesOnlyThatFilesSizes()
        {
            var documents = TestHome.Use();
            var app = new TestApp();
            var day = new DateTime(2030, 4, 1);
            await app.ImportStandardAsync(TestApp.BinFile(Path.Combine(documents, "standard.xlsx"), new object[] { 14, day, "a1" }));
            // In the large-bin row, "l1" in column 2 becomes residual pickups for both 660 L and
            // 1100 L. "p1" in column 6 becomes a 1100 L paper pickup.
            await app.ImportLargeAsync(TestApp.BinFile(Path.Combine(documents, "large.xlsx"), new object[] { 14, day, "l1", null, null, null, "p1" }));
            // Re-importing a standard file swaps A1 for A2 among the up-to-240 L pickups and
            // leaves the L1 and P1 rows from the large file in place.
            await app.ImportStandardAsync(TestApp.BinFile(Path.Combine(documents, "standard2.xlsx"), new object[] { 14, day, "a2" }));

            Assert.Equal(new[]
            {
                (day, W.Residual, B.WasteBinUp240L, D.BiWeekly, "A2"), (day, W.Residual, B.WasteContainer660L, D.BiWeekly, "L1"),
                (day, W.Residual, B.WasteContainer1100L, D.BiWeekly, "L1"), (day, W.PaperVolume, B.WasteContainer1100L, D.BiWeekly, "P1")
            }, await PickupsAsync(app));
        }

        [Fact]
        public async Task HtmlPageIsStoredUnderItsUpperCasedNameAndReplacedOnReimport()
        {
            // Importing the same file twice must leave one row holding the second content, so a
            // reimport replaces the row rather than adding a new one.
            var documents = TestHome.Use();
            var file = Path.Combine(documents, "impressum.html");
            var repository = new HtmlDataRepository();
            var processor = new HtmlFileProcessor { HtmlDataRepository = repository };
            File.WriteAllText(file, "<p>alt</p>");
            await processor.ProcessAsync(file);
            File.WriteAllText(file, "<p>neu</p>");
            await processor.ProcessAsync(file);

            Assert.Equal("IMPRESSUM.HTML", Assert.Single(await repository.GetAllAsync()).Name);
            // The lookup uses a different casing from the stored "IMPRESSUM.HTML" and still finds
            // the page.
            Assert.Equal("<p>neu</p>", repository.GetData("Impressum.Html").Html);
        }
    }
}
