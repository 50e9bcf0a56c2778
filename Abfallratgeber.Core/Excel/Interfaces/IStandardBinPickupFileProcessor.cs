using Abfallratgeber.Excel.Models;

namespace Abfallratgeber.Excel.Interfaces
{
    /// <summary>
    /// The class to define all required attributes to process a standard bin pickup file
    /// </summary>
    public interface IStandardBinPickupFileProcessor : IBinPickupFileProcessor
    {
        /// <summary>
        /// Gets the mapping configuration for restmuell 2 weekly
        /// </summary>
        ExcelWasteTypeMapping R2Mapping { get; }

        /// <summary>
        /// Gets the mapping configuration for restmuell 4 weekly
        /// </summary>
        ExcelWasteTypeMapping R4Mapping { get; }

        /// <summary>
        /// Gets the mapping configuration for bio (both columns -> with and w/o ab) bins
        /// </summary>
        ExcelWasteTypeMapping BioMapping { get; }

        /// <summary>
        /// Gets the mapping configuration for LVP bins
        /// </summary>
        ExcelWasteTypeMapping LvpMapping { get; }

        /// <summary>
        /// Gets the mapping configuration for Papier bins
        /// </summary>
        ExcelWasteTypeMapping PapierMapping { get; }

        /// <summary>
        /// Gets the mapping configuration for Gruen bins
        /// </summary>
        ExcelWasteTypeMapping GruenMapping { get; }

        /// <summary>
        /// Gets the mapping configuration for Altbaeume bins
        /// </summary>
        ExcelWasteTypeMapping ABMapping { get; }

    }
}
