/*
 * One pickup date for an area code, classified by waste type, day code and bin size.
 */
using System;
using Abfallratgeber.Models.Enums;

namespace Abfallratgeber.Models
{
    public class BinPickup
    {
        public DateTime Date { get; set; }
        public string AreaCode { get; set; }
        public WasteTypeEnum WasteType { get; set; }
        public DayCodeEnum DayCode { get; set; }
        public BinSizeEnum BinSize { get; set; }
    }
}
