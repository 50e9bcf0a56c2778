/*
 * Validates postal codes and lists the street names of a postal code that match a pattern.
 */
using System.Collections.Generic;

namespace Abfallratgeber.Interfaces.Repository
{
    public interface IPlacesRepository
    {
        bool PostalCodeIsValid(string postalCode);
        IEnumerable<string> GetStreetNames(string postalCode, string pattern);
    }
}
