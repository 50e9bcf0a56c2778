using Abfallratgeber.Excel.Models;
using Abfallratgeber.Models.Enums;
using System.Collections.Generic;

namespace Abfallratgeber.Excel.Interfaces
{
    /// <summary>
    /// Common contract for bin pickup processors, naming the bin sizes they handle and the
    /// Weihnachtsbaum mapping.
    /// </summary>
    public interface IBinPickupFileProcessor : ISourceFileProcessor
    {
        /// <summary>
        /// Gets a list of <see cref="BinSizeEnum"/> which is expected to be processed by this <see cref="ISourceFileProcessor"/>
        /// </summary>
        IList<BinSizeEnum> ProcessedBinSizes { get; }

        /// <summary>
        /// Gets the <see cref="ExcelWasteTypeMapping"/> to map the <see cref="WasteTypeEnum.ChristmasTree"/>
        /// </summary>
        ExcelWasteTypeMapping ChristmasTreeMapping { get; }
    }
}
