/*
 * Serves address codes to autocomplete lists and address lookups through the Table and TableAsync
 * queries of DbRepository. Postal codes come from the whole table, street names from the rows of
 * one postal code, and GetItemsForAddress needs both postal code and street to match. Each query
 * filters or sorts in SQLite, and the results are then deduplicated or projected in memory.
 */
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Abfallratgeber.Repositories
{
    public class AddressCodeRepository : DbRepository<AddressCode>, IAddressCodeRepository
    {
        public async Task<IEnumerable<AutocompleteDataModel>> GetPostalCodesAsync()
        {
            // The whole table is loaded sorted by postal code, and Distinct keeps the first
            // occurrence of each value in order, so rows 10115, 10115, 10117 give 10115, 10117.
            var addressCodes = await TableAsync.OrderBy(item => item.PostalCode).ToListAsync();
            var postalCodes = addressCodes.Select(item => item.PostalCode).Distinct().Select(item => new AutocompleteDataModel { DisplayName = item });
            return postalCodes;
        }

        public async Task<IEnumerable<AutocompleteDataModel>> GetStreetNamesByPostalCodeAsync(string postalCode)
        {
            var addressCodes = await TableAsync.Where(item => item.PostalCode == postalCode).ToListAsync();
            var streets = addressCodes.Select(item => new AutocompleteDataModel { DisplayName = item.Street, Phonetic = item.StreetPhonetic });
            // Grouping by street name keeps the first row of each street, so that row's Phonetic
            // value wins. The groups keep the order in which each street first appears.
            var filteredStreets = streets.GroupBy(item => item.DisplayName).Select(group => group.First());
            return filteredStreets;
        }

        public IEnumerable<AutocompleteDataModel> GetStreetNamesByPostalCode(string postalCode)
        {
            var addressCodes = Table.Where(item => item.PostalCode == postalCode).ToList();
            var streets = addressCodes.Select(item => new AutocompleteDataModel { DisplayName = item.Street, Phonetic = item.StreetPhonetic });
            // Does the same as GetStreetNamesByPostalCodeAsync on a synchronous connection.
            var filteredStreets = streets.GroupBy(item => item.DisplayName).Select(group => group.First());
            return filteredStreets;
        }

        public IEnumerable<AddressCode> GetItemsForAddress(string postalCode, string streetName)
        {
            try
            {
                // Trimming lets " 10115 " match "10115". A null argument throws here, and the
                // catch then returns null rather than an empty list, so callers must check for
                // null.
                var trimmedPostalCode = postalCode.Trim();
                var trimmedStreetName = streetName.Trim();
                return Table.Where(item => item.PostalCode == trimmedPostalCode && item.Street == trimmedStreetName).ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
