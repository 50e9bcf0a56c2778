using System.Collections.Generic;
using System.Threading.Tasks;
using Abfallratgeber.Models;

namespace Abfallratgeber.Services
{
    /// <summary>
    /// Checks postal codes and street names and serves them as autocomplete data.
    /// </summary>
    public interface IUserAddressService
    {
        bool ValidatePostalCode(string postalCode);

        bool ValidateStreetName(string streetName);

        Task<IEnumerable<AutocompleteDataModel>> GetPostalCodesAsync();

        /// <summary>
        /// Street suggestions depend on the postal code, so the postal code is chosen first.
        /// </summary>
        IEnumerable<AutocompleteDataModel> GetStreetNamesByPostalCode(string postalCode);

        Task<IList<UserAddress>> GetUserAddressesAsync();

        /// <summary>
        /// Builds the address from its three parts and stores it before returning.
        /// </summary>
        UserAddress CreateUserAddress(string postalCode, string streetName, string houseNumber);

        /// <summary>
        /// Refreshes the stored address's areas from the current address codes; null when none fits.
        /// </summary>
        Task<UserAddress> UpdateAddressAsync(string existingAddressId);

        Task DeleteAddressAsync(UserAddress address);

        void DeleteAddressById(string id);
    }
}
