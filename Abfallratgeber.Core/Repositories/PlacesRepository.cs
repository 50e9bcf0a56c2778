/*
 * Sets up and answers place lookups: the constructor creates a RecyclingYard table on the
 * inherited SqlConnection, PostalCodeIsValid checks a code against a fixed set of six codes, and
 * GetStreetNames gives an empty list when no postal code is given.
 */
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;
using System.Collections.Generic;
using System.Linq;

namespace Abfallratgeber.Repositories
{
    public class PlacesRepository : BaseDbRepository, IPlacesRepository
    {
        #region ctor

        /// <summary>
        /// The constructor starts table creation and returns without waiting for it to finish.
        /// </summary>
        public PlacesRepository() => Init();

        #endregion

        #region IPlacesRepository

        private async void Init()
        {
            await SqlConnection.CreateTableAsync<RecyclingYard>();
        }

        public bool PostalCodeIsValid(string postalCode)
        {
            if (string.IsNullOrEmpty(postalCode))
            {
                return false;
            }

            // The match is exact and ordinal, so "74072 " with a trailing space fails.
            return new List<string>
            {
                "74072",
                "74074",
                "74076",
                "74078",
                "74080",
                "74081",
            }.Contains(postalCode);
        }

        public IEnumerable<string> GetStreetNames(string postalCode, string pattern)
        {
            if (string.IsNullOrEmpty(postalCode))
            {
                return new List<string> { };
            }

            pattern = pattern ?? string.Empty;
            
            return null;
        }

        #endregion
    }
}
