using Abfallratgeber.Models.Enum;
using Abfallratgeber.Models.Enums;
using Xamarin.Forms;

namespace Abfallratgeber.Models
{
    public class WasteType
    {
        /// <summary>
        /// Derived from what makes an entry unique (type, bin size, rhythm), so it stays the same
        /// across starts, e.g. "0-1-1" for Restmüll R2.
        /// </summary>
        public string Id => $"{(int)Type}-{(int)BinSize}-{(int)DayCode}";
        public string Title { get; set; }
        public string ShortTitle { get; set; }
        public string Description { get; set; }
        public WasteTypeEnum Type { get; set; }
        public BinSizeEnum BinSize { get; set; }
        public DayCodeEnum DayCode { get; set; }
        public BorderTypeEnum BorderType { get; set; }
        public Color BackgroundColor { get; set; }
        public Color TextColor { get; set; }
        public Color BorderColor { get; set; }
        public bool Hidden { get; set; }
        public bool Visible { get; set; }
    }
}
