/*
 * Reports whether battery optimizations are ignored, and opens those settings.
 */
namespace Abfallratgeber.Interfaces.Services
{
    public interface IPowerManagement
    {
        bool IsIgnoringBatteryOptimizations { get; }
        void OpenIgnoreBatteryOptimizationSettings();
    }
}
