/*
 * Reports whether the app is exempt from Android battery optimization and opens the system
 * settings where that is changed. Before API 23 the feature does not exist, so the property
 * reports true and the settings call does nothing.
 */
using System;
using Abfallratgeber.Interfaces.Services;
using Android.Content;
using Android.Net;
using Android.OS;

namespace NativeFeatures.Droid
{
    public class PowerManagement : IPowerManagement
    {
        private Context _context;
        private PowerManager _powerManager;

        public PowerManagement(Context context)
        {
            _context = context;
        }

        /// <summary>
        /// Fetched from the context on first use and cached.
        /// </summary>
        private PowerManager PwrMgr => _powerManager ?? (_powerManager = PowerManager.FromContext(_context));
        
        /// <summary>
        /// Opens the system list of apps and their optimization state rather than a request for
        /// this app alone.
        /// </summary>
        private Intent BatteryOptimizationSettingsIntent => new Intent(Android.Provider.Settings.ActionIgnoreBatteryOptimizationSettings);
        
        private Intent DisableBatteryOptimizationsIntent => new Intent(Android.Provider.Settings.ActionRequestIgnoreBatteryOptimizations, Android.Net.Uri.Parse("package:" + _context.PackageName));
        
        public bool IsIgnoringBatteryOptimizations => Build.VERSION.SdkInt < BuildVersionCodes.M || PwrMgr.IsIgnoringBatteryOptimizations(_context.PackageName);
        
        public void OpenIgnoreBatteryOptimizationSettings()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                return;
            }
            
            _context.StartActivity(BatteryOptimizationSettingsIntent);
        }
    }
}
