using System.Threading.Tasks;

namespace Abfallratgeber.Interfaces.Services
{
    /// <summary>Schedules the stored alarm items on the device.</summary>
    public interface IAlarmNotificationService
    {
        Task ProcessPendings();
        Task ReSetActive();
    }
}
