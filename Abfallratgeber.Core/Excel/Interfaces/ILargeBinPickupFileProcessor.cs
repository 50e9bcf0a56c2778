using Abfallratgeber.Excel.Models;

namespace Abfallratgeber.Excel.Interfaces
{
    /// <summary>
    /// The class to define all required attributes to process a large bin pickup file
    /// </summary>
    public interface ILargeBinPickupFileProcessor : IBinPickupFileProcessor
    {

        /// <summary>
        ///  Gets the mapping configuration for RM 6 - 14taegig (14t)
        /// </summary>
        ExcelWasteTypeMapping RM6_14Mapping { get; }

        /// <summary>
        /// Gets the mapping configuration for RM 6 - woechentlich
        /// </summary>
        ExcelWasteTypeMapping RM6_WoeMapping { get; }

        /// <summary>
        ///   Gets the mapping configuration for RM 6 - 2mal woechenlich (1,5 kg)
        /// </summary>
        ExcelWasteTypeMapping RM6_2malWMapping { get; }

        /// <summary>
        ///  Gets the mapping configuration for RM 6 - 3mal woechenlich (1,5 kg)
        /// </summary>
        ExcelWasteTypeMapping RM6_3malWMapping { get; }

        /// <summary>
        /// Gets the mapping configuration for RM 11 - 14taegig (14t)
        /// </summary>
        ExcelWasteTypeMapping RM11_14Mapping { get; }

        /// <summary>
        /// Gets the mapping configuration for RM 11 - woechentlich
        /// </summary>
        ExcelWasteTypeMapping RM11_WoeMapping { get; }

        /// <summary>
        ///  Gets the mapping configuration for RM 11 - 2mal woechenlich (1,5 kg)
        /// </summary>
        ExcelWasteTypeMapping RM11_2malWMapping { get; }

        /// <summary>
        /// Gets the mapping configuration for RM 11 - 3mal woechenlich (1,5 kg)
        /// </summary>
        ExcelWasteTypeMapping RM11_3malWMapping { get; }

        /// <summary>
        /// Gets the mapping configuration for PMGB - 14taegig (14t)
        /// </summary>
        ExcelWasteTypeMapping PMGB14Mapping { get; }

        /// <summary>
        /// Gets the mapping configuration for PMGB - woechentlich
        /// </summary>
        ExcelWasteTypeMapping PMGBWoeMapping { get; }
    }
}
