/*
 * The title and subtitle to show for one reminder, with its id.
 */
namespace Abfallratgeber.Models
{
    public class UserReminderDisplayModel
    {
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string UserReminderId { get; set; }
    }
}
