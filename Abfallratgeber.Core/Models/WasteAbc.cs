/*
 * One waste ABC entry stored in SQLite: its initial, topic, details and note, five info texts each
 * with a matching link, and two extra links. ServiceDetailPage binds these properties under
 * WasteType, and tapping Info n sends the value of Link n.
 */
using SQLite;

namespace Abfallratgeber.Models
{
    public class WasteAbc
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Initial { get; set; }
        public string Topic { get; set; }
        public string Details { get; set; }
        public string Note { get; set; }
        public string Info1 { get; set; }
        public string Info2 { get; set; }
        public string Info3 { get; set; }
        public string Info4 { get; set; }
        public string Info5 { get; set; }
        public string Link1 { get; set; }
        public string Link2 { get; set; }
        public string Link3 { get; set; }
        public string Link4 { get; set; }
        public string Link5 { get; set; }
        public string AddLink1 { get; set; }
        public string AddLink2 { get; set; }
    }
}
