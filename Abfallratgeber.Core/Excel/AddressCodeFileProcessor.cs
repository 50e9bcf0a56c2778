/*
 * Rebuilds the stored address codes from a spreadsheet. ProcessAsync reads every row of the second
 * sheet below its header row, and GetFromRawData turns each row into an AddressCode. The
 * repository is then cleared and refilled with the whole list, so AddressCodeRepository must be
 * set before ProcessAsync runs.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Abfallratgeber.Excel.Interfaces;
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;
using Abfallratgeber.Models.Enums;
using ExcelDataReader;
using de.galmenex.services;

namespace Abfallratgeber.Excel
{
    public class AddressCodeFileProcessor : IAddressCodeFileProcessor
    {
        public IAddressCodeRepository AddressCodeRepository { get; set;}

        public async Task ProcessAsync(string fullFilePath)
        { 
            // Registers the code-page encodings that ExcelDataReader needs on .NET Core to read
            // older binary workbooks.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance); 
            using var stream = File.Open(fullFilePath, FileMode.Open, FileAccess.Read);
            using var reader = ExcelReaderFactory.CreateReader(stream);
            var addressCodes = reader.AsDataSet()
                .Tables[1]
                .Rows
                .Cast<System.Data.DataRow>()
                .Skip(1)
                .Select(GetFromRawData)
                .ToList();

            // Existing codes are deleted only once the file has been read, so a file that cannot
            // be read keeps them.
            await AddressCodeRepository.DeleteAllAsync();
            await AddressCodeRepository.AddRangeAsync(addressCodes);
        }

        private static AddressCode GetFromRawData(System.Data.DataRow row)
        {
            // An empty cell arrives as DBNull, whose ToString gives an empty string, so these
            // fields get empty text rather than null.
            var postalCode = row.ItemArray[2]?.ToString();
            var area = row.ItemArray[5]?.ToString();
            var areaParts = area?
                   .Split(new []{"-"}, System.StringSplitOptions.RemoveEmptyEntries);
            // Other_Area keeps the part before the first hyphen: area "12-B" splits to "12" and
            // "B" and gives "12". An area with no non-empty parts, such as "" or "-", gives an
            // empty string.
            var otherArea = areaParts != null && areaParts.Any() ? areaParts[0]: string.Empty;
            return new AddressCode()
            {
                Street = row.ItemArray[0]?.ToString(),
                Number = row.ItemArray[1]?.ToString(),
                PostalCode = postalCode,
                Locality = row.ItemArray[3]?.ToString(),
                District = row.ItemArray[4]?.ToString().ToUpper(),
                Lvp_Area = area.ToUpper(),
                Other_Area = otherArea.ToUpper(),
                Bt_Area = row.ItemArray[7]?.ToString().ToUpper(),
                StreetPhonetic = row.ItemArray[0]?.ToString().ToPhoneticCode()
            };
        }
    }
}
