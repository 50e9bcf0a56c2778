/*
 * Drives the splash screen. While the screen is shown, data is synced and expired reminders are
 * deleted, then the app moves to the main page. When the view model is attached, a random
 * waste-ABC entry fills the loading texts. When the view is shown, the work is timed so the screen
 * stays visible for at least ShowSplashAtLeastMillis before NavigationService replaces the root
 * page. The service properties are dereferenced directly, so they must be assigned before these
 * lifecycle methods run.
 */
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Interfaces.Services;
using Abfallratgeber.Models;
using Abfallratgeber.Services;
using Plugin.Connectivity;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Abfallratgeber.ViewModels
{
    public class SplashPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Minimum time in milliseconds the splash stays up, counted from the start of the work in
        /// OnViewShownAsync.
        /// </summary>
        private const long ShowSplashAtLeastMillis = 4_000L;

        private string _loadingTextTitle;
        private string _loadingTextDescription;
        private bool _hasDataToShowDuringLoading;

        public INavigationService NavigationService { get; set; }
        public ISyncDataService SyncDataService { get; set; }
        public IWasteAbcRepository  WasteAbcRepository { get; set; }
        public IReminderService ReminderService { get; set; }

        public string LoadingTextTitle
        {
            get
            {
                return _loadingTextTitle;
            }
            set
            {
                _loadingTextTitle = value;
                OnPropertyChanged(nameof(LoadingTextTitle));
            }
        }

        public string LoadingTextDescription
        {
            get
            {
                return _loadingTextDescription;
            }
            set
            {
                _loadingTextDescription = value;
                OnPropertyChanged(nameof(LoadingTextDescription));
            }
        }

        /// <summary>
        /// Lets the view hide the tip area when no entry could be shown.
        /// </summary>
        public bool HasDataToShowDuringLoading
        {
            get
            {
                return _hasDataToShowDuringLoading;
            }
            set
            {
                _hasDataToShowDuringLoading = value;
                OnPropertyChanged(nameof(HasDataToShowDuringLoading));
            }
        }

        public override async Task OnViewModelAttachedAsync()
        {
            await base.OnViewModelAttachedAsync();

            await InitUITextAsync();
        }

        public override async Task OnViewShownAsync()
        {
            await base.OnViewShownAsync();

            var stopwatch = new Stopwatch();
            stopwatch.Start();

            // Without a connection the sync is skipped, but the reminder cleanup below still runs.
            if (CrossConnectivity.Current.IsConnected)
            {
                await SyncDataService.ProcessAsync();
            }

            /* delete all expired reminders from the db to not have a long fat table */
            await ReminderService.DeleteAlarmNotificationsOlderThan(DateTime.Now);

            stopwatch.Stop();
            long elapsed = stopwatch.ElapsedMilliseconds;

            // Example: sync and cleanup take 1500 ms, so the delay is 2500 ms. At 4000 ms or more
            // there is no delay. The difference is always below 4000 here, so the int cast cannot
            // overflow.
            if (elapsed < ShowSplashAtLeastMillis)
            {
                await Task.Delay((int)(ShowSplashAtLeastMillis - elapsed));
            }


            // When ProcessAsync() finished, call MainPage
            await NavigationService.PushAsRootAsync(NavigationPage.MainPage);
        }

        private async Task InitUITextAsync()
        {
            // An empty repository, or a null random entry, sets HasDataToShowDuringLoading to
            // false and leaves the texts unchanged.
            if (await WasteAbcRepository.AnyAsync())
            {
                var wasteAbc = await WasteAbcRepository.GetRandomNonEmptyItemAsync();

                if (wasteAbc != null)
                {
                    // Example: Topic "Batterien" with Details "Akkus" gives "Batterien (Akkus)
                    // ...". Null or whitespace Details gives "Batterien ...".
                    LoadingTextTitle = !string.IsNullOrWhiteSpace(wasteAbc.Details) ?
                        wasteAbc.Topic + " (" + wasteAbc.Details + ") ..." :
                        wasteAbc.Topic + " ...";
                    LoadingTextDescription = wasteAbc.Note;

                    HasDataToShowDuringLoading = true;
                }
                else
                {
                    HasDataToShowDuringLoading = false;
                }
            }
            else
            {
                HasDataToShowDuringLoading = false;
            }
        }
    }
}
