namespace Abfallratgeber.Excel.Models
{
    /// <summary>
    /// Class to map the <see cref="ExcelWasteTypeMapping"/> to a a <see cref="BinPickup"/>
    /// </summary>
    public class BinPickupParsingMapping
    {
        /// <summary>
        /// Gets or sets the number of the table to get the date from
        /// </summary>
        public int TableNumber { get; set; }

        /// <summary>
        /// Gets the columns to get the date from
        /// </summary>
        public int ColumnNumber { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ExcelWasteTypeMapping"/> to map a <see cref="ExcelWasteTypeMapping"/>
        /// </summary>
        public ExcelWasteTypeMapping ExcelWasteTypeMapping { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BinPickupParsingMapping"/> class.
        /// </summary>
        /// <param name="tableNumber">
        /// The table number the mapping is meant for
        /// </param>
        /// <param name="columnNumber">
        /// The column the mapping is meant for
        /// </param>
        /// <param name="excelWasteTypeMapping">
        /// The excel waste type mapping the mapping is meant for
        /// </param>
        public BinPickupParsingMapping(int tableNumber, int columnNumber, ExcelWasteTypeMapping excelWasteTypeMapping)
        {
            // Plain holder linking a table index and zero-based column index to the waste type
            // mapping parsed from that cell.
            TableNumber = tableNumber;
            ColumnNumber = columnNumber;
            ExcelWasteTypeMapping = excelWasteTypeMapping;
        }
    }
}
