/*
 * Queries the address code table for entering an address. It returns postal codes, then the
 * streets of one postal code as autocomplete entries, and the codes for a chosen postal code and
 * street. Street names come in both async and sync forms.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Abfallratgeber.Models;

namespace Abfallratgeber.Interfaces.Repository
{
    public interface IAddressCodeRepository : IDbRepository<AddressCode>
    {
        Task<IEnumerable<AutocompleteDataModel>> GetPostalCodesAsync();
        Task<IEnumerable<AutocompleteDataModel>> GetStreetNamesByPostalCodeAsync(string postalCode);
        IEnumerable<AutocompleteDataModel> GetStreetNamesByPostalCode(string postalCode);
        IEnumerable<AddressCode> GetItemsForAddress(string postalCode, string streetName);
    }
}
