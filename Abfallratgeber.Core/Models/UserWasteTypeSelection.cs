/*
 * A waste type chosen for a user address, with its waste type id, bin size and day code.
 */
using Abfallratgeber.Models.Enums;

namespace Abfallratgeber.Models
{
    public class UserWasteTypeSelection
    {
        public string UserAddressId { get; set; }
        public string WasteTypeId { get; set; }
        public WasteTypeEnum WasteType { get; set; }
        public BinSizeEnum BinSize { get; set; }
        public DayCodeEnum DayCode { get; set; }
    }
}
