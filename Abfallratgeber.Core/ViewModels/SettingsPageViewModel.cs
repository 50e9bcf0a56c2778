/*
 * Backs a settings switch for the battery-optimization state. On each show it reads
 * IPowerManagement.IsIgnoringBatteryOptimizations, stores the inverse in
 * _currentBatteryOptimizationActive and mirrors it into the bound property. Whenever the property
 * is set to a value that differs from that stored state, the system settings screen for ignoring
 * battery optimizations is opened.
 */
using Abfallratgeber.Interfaces.Services;
using Autofac;
using System;
using System.Threading.Tasks;

namespace Abfallratgeber.ViewModels
{
    public class SettingsPageViewModel : BaseViewModel
    {
        private bool _batteryOptimizationActive;
        /// <summary>
        /// The state read from the device on the last show. It is refreshed only in
        /// OnViewShownAsync.
        /// </summary>
        private bool _currentBatteryOptimizationActive;

        private IAnalyticsService _analyticsService;
        private IPowerManagement _powerManagement;

        public bool BatteryOptimizationActive
        {
            get
            {
                return _batteryOptimizationActive;
            }
            set
            {
                _batteryOptimizationActive = value;

                // Example: the stored state is true and the user switches off. False differs, so
                // the settings open. Switching back on matches the stored state again and opens
                // nothing.
                ShowBatteryOptimizationDialog();
                OnPropertyChanged(nameof(BatteryOptimizationActive));
            }
        }

        public SettingsPageViewModel() : base()
        {
            _analyticsService = IoC.Container.Resolve<IAnalyticsService>();
            _powerManagement = IoC.Container.Resolve<IPowerManagement>();
        }

        private void ShowBatteryOptimizationDialog()
        {
            if (_currentBatteryOptimizationActive != _batteryOptimizationActive)
            {
                _powerManagement.OpenIgnoreBatteryOptimizationSettings();
            }
        }

        public override async Task OnViewShownAsync()
        {
            await base.OnViewShownAsync();

            try
            {
                // The stored state is written before the property. The setter then sees equal
                // values and does not open the settings on every show.
                _currentBatteryOptimizationActive = !_powerManagement.IsIgnoringBatteryOptimizations;
                BatteryOptimizationActive = _currentBatteryOptimizationActive;
            }
            catch (Exception)
            {
                /* This also can be an iOS device - no need to log it */
            }

        }

        public override Task OnViewModelAttachedAsync()
        {
            return base.OnViewModelAttachedAsync();
        }
    }
}
