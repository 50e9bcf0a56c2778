/*
 * Loads postal codes and street names for autocomplete, checks user input against the lists loaded
 * last, and stores addresses tagged with the pickup area codes that match their house number.
 * GetPostalCodesAsync caches postal codes and drops the street cache, and
 * GetStreetNamesByPostalCode fills the street cache. The two Validate methods read these caches,
 * so the matching load call must run first. CreateUserAddress and UpdateAddressAsync both get area
 * codes from GetPickupCodesForAddress, which parses the house number entries of each candidate
 * code. Both repository properties must be assigned before any of this is used.
 */
using System.Collections.Generic;
using System.Linq;
using Abfallratgeber.Interfaces.Repository;
using System.Threading.Tasks;
using Abfallratgeber.Models;

namespace Abfallratgeber.Services
{
    public class UserAddressService : IUserAddressService
    {

        public UserAddressService()
        {
            _currentPostalCodes = null;
            _currentStreetNames = null;
        }

        public IUserAddressRepository UserAddressRepository { get; set; }

        public IAddressCodeRepository AddressCodeRepository { get; set; }

        /// <summary>
        /// Cache filled by GetPostalCodesAsync; ValidatePostalCode calls FindIndex on it, so it
        /// must not still be null.
        /// </summary>
        private List<AutocompleteDataModel> _currentPostalCodes;

        /// <summary>
        /// Cache filled by GetStreetNamesByPostalCode; ValidateStreetName needs it loaded for the
        /// chosen postal code.
        /// </summary>
        private List<AutocompleteDataModel> _currentStreetNames;

        // Postleitzahlen holen
        public async Task<IEnumerable<AutocompleteDataModel>> GetPostalCodesAsync()
        {
            // die Straßennamen löschen
            _currentStreetNames = null;
            _currentPostalCodes = (await AddressCodeRepository.GetPostalCodesAsync()).ToList();
            return _currentPostalCodes;
        }

        // Straßennamen von einer Postleitzahl holen
        public IEnumerable<AutocompleteDataModel> GetStreetNamesByPostalCode(string postalCode)
        {
            _currentStreetNames = AddressCodeRepository.GetStreetNamesByPostalCode(postalCode).ToList();
            return _currentStreetNames;
        }

        // Postleitzahlen gegen die aktuelle Liste validieren
        public bool ValidatePostalCode(string postalCode)
        {
            // The length check runs before trimming, so "1234" fails here, while " 12345" passes
            // and then matches "12345" after Trim, ignoring case.
            if (postalCode == null || postalCode.Length < 5)
                return false;
            if (_currentPostalCodes.FindIndex(item => item.DisplayName.Equals(postalCode.Trim(), System.StringComparison.InvariantCultureIgnoreCase)) < 0)
                return false;
            return true;
        }

        // Straßennamen gegen die aktuelle Liste validieren
        public bool ValidateStreetName(string streetName)
        {
            // No null or length guard here, unlike the postal check.
            if (_currentStreetNames.FindIndex(item => item.DisplayName.Equals(streetName.Trim(), System.StringComparison.InvariantCultureIgnoreCase)) < 0)
                return false;
            return true;
        }

        public UserAddress CreateUserAddress(string postalCode, string streetName, string houseNumber)
        {
            // When no area code matches, nothing is stored and the caller gets null.
            AddressCode pickupCodes = GetPickupCodesForAddress(postalCode, streetName, houseNumber);
            if (pickupCodes == null)
                return null;

            UserAddress newAddress = UserAddress.New;
            newAddress.PostalCode = postalCode;
            newAddress.Street = streetName;
            newAddress.HouseNumber = houseNumber;
            newAddress.Other_Area = pickupCodes.Other_Area;
            newAddress.Lvp_Area = pickupCodes.Lvp_Area;
            newAddress.Bt_Area = pickupCodes.Bt_Area;

            // The single new address is stored through the repository's range method.
            UserAddressRepository.AddRange(new List<UserAddress> { newAddress });

            return newAddress;
        }

        public async Task<UserAddress> UpdateAddressAsync(string existingAddressId)
        {
            var existingAddress = await UserAddressRepository.FirstOrDefaultAsync(a => a.Id == existingAddressId);
            // An address that is no longer stored has nothing to update.
            if (existingAddress == null)
                return null;

            // Area codes are worked out again from the stored postal code, street and house
            // number; the Id and address parts stay unchanged.
            AddressCode pickupCodes = GetPickupCodesForAddress(existingAddress.PostalCode, existingAddress.Street, existingAddress.HouseNumber);
            if (pickupCodes == null)
                return null;

            existingAddress.Other_Area = pickupCodes.Other_Area;
            existingAddress.Lvp_Area = pickupCodes.Lvp_Area;
            existingAddress.Bt_Area = pickupCodes.Bt_Area;

            await UserAddressRepository.UpdateAsync(existingAddress);

            return existingAddress;
        }

        private AddressCode GetPickupCodesForAddress(string postalCode, string streetName, string houseNumber)
        {
            // Only a List result counts; any other enumerable type, or an empty list, gives null.
            if (!(AddressCodeRepository.GetItemsForAddress(postalCode, streetName) is List<AddressCode> addressCodes) || addressCodes.Count == 0)
                return null;
            // A single candidate is returned without checking the house number at all.
            if (addressCodes.Count == 1)
                return addressCodes[0];
            AddressCode foundAddressCode = null;
            var splitChars = new[] { ',' };
            // Every candidate is tested and later matches overwrite earlier ones, so the last
            // match wins. Example: Number "1-9, 11" becomes ranges 1..9 and 11..11.
            addressCodes.ForEach(item =>
            {
                var numberList = item.Number.Replace(" ", "").Split(splitChars,
                    System.StringSplitOptions.RemoveEmptyEntries).ToList().Select(ParseHouseNumber).ToList();
                if (AnalyzeHouseNumber(houseNumber, numberList))
                    foundAddressCode = item;
            });

            return foundAddressCode;
        }

        private bool AnalyzeHouseNumber(string number, IList<HouseNumberRange> numberRange)
        {
            var houseNumberRange = ParseHouseNumber(number);
            // This first check matches any range whose lower bound equals the house number. The
            // second check needs the range to contain it fully, so house "7" against 1..9 gives
            // true.
            if (numberRange.FirstOrDefault(item => item.MinNumber == houseNumberRange.MinNumber) != null)
                return true;
            if (numberRange.FirstOrDefault(item => item.MinNumber <= houseNumberRange.MinNumber && item.MaxNumber >= houseNumberRange.MaxNumber) != null)
                return true;
            return false;
        }

        /// <summary>
        /// The suffix parts are kept but never compared by AnalyzeHouseNumber.
        /// </summary>
        private class HouseNumberRange
        {
            public int MinNumber { get; set; }

            public string SubMinNumber { get; set; }

            public int MaxNumber { get; set; }

            public string SubMaxNumber { get; set; }
        }
        
        private HouseNumberRange ParseHouseNumber(string item)
        {
            // Splitting on '-' into exactly two parts parses each side again. Example: "3/1-7/2"
            // gives Min 3 with suffix "1" and Max 7 with suffix "2".
            var parsedNumber = item.Split('-');
            if (parsedNumber != null && parsedNumber.Length == 2)
            {
                var min = ParseHouseNumber(parsedNumber[0]);
                var max = ParseHouseNumber(parsedNumber[1]);
                return new HouseNumberRange{MinNumber = min.MinNumber, SubMinNumber = min.SubMinNumber, MaxNumber = max.MinNumber, SubMaxNumber = max.SubMaxNumber};
            }

            parsedNumber = item.Split('/');
            if (parsedNumber != null && parsedNumber.Length == 2)
            {
                var numberPart = -1;
                // TryParse writes 0 on failure, so an unparsable number part becomes 0, not -1.
                int.TryParse(parsedNumber[0], out numberPart);
                return new HouseNumberRange { MinNumber = numberPart, SubMinNumber = parsedNumber[1], MaxNumber = numberPart, SubMaxNumber = parsedNumber[1] };
            }

                var number = -1;
            int.TryParse(item, out number);

            // A plain number becomes a range with equal bounds and no suffix.
            return new HouseNumberRange { MinNumber = number, MaxNumber = number };
        }

        /// <summary>
        /// These last members pass straight through to the user address repository.
        /// </summary>
        public async Task<IList<UserAddress>> GetUserAddressesAsync()
        {
            return await UserAddressRepository.GetAllAsync();
        }

        public async Task DeleteAddressAsync(UserAddress address)
        {
            await UserAddressRepository.DeleteAsync(address);
        }


        public void DeleteAddressById(string id)
        {
            UserAddressRepository.DeleteById(id);
        }
    }
}
