using System.Data;
using System.Linq;

namespace Abfallratgeber.Excel.Extensions
{
    /// <summary>
    /// Includes extension methods for the <see cref="DataRow"/> class
    /// </summary>
    public static class DataRowExtensions
    {
        /// <summary>
        /// Checks if the items of the row are all <see cref="System.DBNull.Value"/>.
        /// </summary>
        /// <param name="row">
        /// The instance of the <see cref="DataRow"/> which gets checked
        /// </param>
        /// <returns>
        /// Returns true when the row is empty
        /// </returns>
        public static bool IsEmpty(this DataRow row)
        {
            // A null row counts as empty, as does a row where every cell is DBNull.
            return row?.ItemArray.All(i => i is System.DBNull) ?? true;
        }
    }
}
