/*
 * Writes a minimal xlsx package as a zip of hand-built XML parts so the importers can read
 * generated test sheets. Write emits the content types, the root relationship, the workbook and
 * its relationships, a styles part, and then one worksheet per sheet entry. Sheet i is named
 * "sheet{i+1}" in every part, so those numbers have to agree. Cell turns each value into a
 * numeric, date-styled or inline string cell.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using System.Text;

namespace Abfallratgeber.Tests
{
    /// <summary>Writes small xlsx workbooks for the importers: strings, numbers and dates, one sheet per entry.</summary>
    public static class Xlsx
    {
        public static string Write(string path, params (string Name, object[][] Rows)[] sheets)
        {
            // Create mode opens the file as new and fails if it already exists, so every test
            // needs its own path.
            using var zip = ZipFile.Open(path, ZipArchiveMode.Create);
            void Add(string name, string xml)
            {
                // No BOM, so the XML declaration comes first in the stream. The writer is disposed
                // before the next entry is created because a zip in Create mode allows only one
                // open entry at a time.
                using var writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false));
                writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + xml);
            }
            const string main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
            const string rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            // Adds one Override per sheet, matching the worksheet part names written in the loop
            // below.
            Add("[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">"
                + "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>"
                + "<Default Extension=\"xml\" ContentType=\"application/xml\"/>"
                + "<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>"
                + "<Override PartName=\"/xl/styles.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml\"/>"
                + string.Concat(sheets.Select((s, i) => $"<Override PartName=\"/xl/worksheets/sheet{i + 1}.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/>"))
                + "</Types>");
            Add("_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                + "<Relationship Id=\"rId1\" Type=\"" + rel + "/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
            // Sheet names are XML-escaped; sheetId and r:id both use i+1, pairing each sheet with
            // its relationship in workbook.xml.rels.
            Add("xl/workbook.xml", $"<workbook xmlns=\"{main}\" xmlns:r=\"{rel}\"><sheets>"
                + string.Concat(sheets.Select((s, i) => $"<sheet name=\"{SecurityElement.Escape(s.Name)}\" sheetId=\"{i + 1}\" r:id=\"rId{i + 1}\"/>"))
                + "</sheets></workbook>");
            // The styles relationship takes the id after the last worksheet, so with two sheets
            // they get rId1 and rId2 and styles gets rId3.
            Add("xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                + string.Concat(sheets.Select((s, i) => $"<Relationship Id=\"rId{i + 1}\" Type=\"{rel}/worksheet\" Target=\"worksheets/sheet{i + 1}.xml\"/>"))
                + $"<Relationship Id=\"rId{sheets.Length + 1}\" Type=\"{rel}/styles\" Target=\"styles.xml\"/></Relationships>");
            // Style 0 is plain and style 1 applies the built-in short date format 14, which date
            // cells use through s="1".
            Add("xl/styles.xml", $"<styleSheet xmlns=\"{main}\"><fonts count=\"1\"><font/></fonts><fills count=\"1\"><fill/></fills>"
                + "<borders count=\"1\"><border/></borders><cellStyleXfs count=\"1\"><xf/></cellStyleXfs>"
                + "<cellXfs count=\"2\"><xf numFmtId=\"0\"/><xf numFmtId=\"14\" applyNumberFormat=\"1\"/></cellXfs></styleSheet>");
            for (var i = 0; i < sheets.Length; i++)
            {
                // Row numbers start at 1 and the column letter is 'A' plus the cell index, so the
                // second cell of the first row becomes B1. A null cell writes nothing, and later
                // cells keep their own references.
                var rows = sheets[i].Rows.Select((cells, r) => $"<row r=\"{r + 1}\">"
                    + string.Concat(cells.Select((cell, c) => Cell(cell, $"{(char)('A' + c)}{r + 1}"))) + "</row>");
                Add($"xl/worksheets/sheet{i + 1}.xml", $"<worksheet xmlns=\"{main}\"><sheetData>{string.Concat(rows)}</sheetData></worksheet>");
            }
            // Returning the path lets callers hand the new file straight to an import.
            return path;
        }

        /// <summary>
        /// Dates are written as OLE Automation serial numbers with the date style. Only int and
        /// double become plain numbers, in invariant culture so the decimal point is always '.'.
        /// Any other value, including other numeric types, becomes an escaped inline string.
        /// </summary>
        private static string Cell(object value, string reference) => value switch
        {
            null => string.Empty,
            DateTime date => $"<c r=\"{reference}\" s=\"1\"><v>{date.ToOADate().ToString(System.Globalization.CultureInfo.InvariantCulture)}</v></c>",
            double or int => $"<c r=\"{reference}\"><v>{Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)}</v></c>",
            _ => $"<c r=\"{reference}\" t=\"inlineStr\"><is><t>{SecurityElement.Escape(value.ToString())}</t></is></c>"
        };
    }
}
