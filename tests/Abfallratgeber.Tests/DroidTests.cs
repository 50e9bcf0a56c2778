using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Abfallratgeber.Core.Pages;
using Abfallratgeber.Droid;
using Abfallratgeber.Interfaces.Services;
using Abfallratgeber.Models;
using Abfallratgeber.Repositories;
using Abfallratgeber.Services;
using Abfallratgeber.ViewModels;
using Android.App;
using Android.Locations;
using Android.Views.InputMethods;
using Autofac;
using Firebase.Analytics;
using Firebase.Messaging;
using WindowsAzure.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using NavigationPage = Abfallratgeber.Models.NavigationPage;

namespace Abfallratgeber.Tests
{
    /// <summary>The Android head on the stand-in device, started as the device program starts it.</summary>
    public class DroidTests : IClassFixture<DataServerFixture>
    {
        private static MainActivity Start(Action<AlarmNotificationRepository> seed = null)
        {
            TestHome.Use();
            seed?.Invoke(new AlarmNotificationRepository());
            StandIn.Reset();
            StandIn.ShowLog = false;
            StandIn.Boot(Path.Combine(AppContext.BaseDirectory, "Resources"), typeof(MainActivity).Assembly);
            StandIn.Launch();
            Assert.True(Ui.Until(() => Ui.Current is OverviewPage, 30));
            return Assert.IsType<MainActivity>(StandIn.CurrentActivity);
        }

        private static T Open<T>(NavigationPage page) where T : Page
        {
            Ui.Run(() => IoC.Container.Resolve<INavigationService>().PushAsync(page));
            Assert.True(Ui.Until(() => Ui.Current is T));
            return (T)Ui.Current;
        }

        [Fact]
        public async Task StartOpensMainActivityArmsAlarmsRegistersThePushTokenAndAsksForPermissionsInTurn()
        {
            var shown = FormsHost.Shown.Count;
            var due = DateTime.Now.AddDays(2);
            Start(repository =>
            {
                repository.AddAsync(new AlarmNotificationItem { Message = "pending", NotificationDate = due, Status = AlarmNotificationStatus.ActivatePending }).Wait();
                repository.AddAsync(new AlarmNotificationItem { Message = "active", NotificationDate = due, Status = AlarmNotificationStatus.Active, UniqueId = 4711 }).Wait();
            });
            Assert.True(Ui.Until(() => StandIn.PermissionRequests.Count == 2 && NotificationHub.Registrations.LastOrDefault()?.PNSHandle == FirebaseMessaging.Token));

            Assert.Equal(new[] { typeof(MainActivity) }, StandIn.Activities.Select(a => a.GetType()));
            Assert.IsType<Droid.Services.AnalyticsService>(IoC.Container.Resolve<IAnalyticsService>());
            Assert.IsType<NativeFeatures.Droid.AlarmNotificationService>(IoC.Container.Resolve<IAlarmNotificationService>());
            Assert.NotNull(IoC.Container.Resolve<ISyncDataService>());
            var pending = (await new AlarmNotificationRepository().GetAllActive()).Single(a => a.Message == "pending");
            var alarms = AlarmManager.Alarms.Select(a => (a.Operation.RequestCode, a.IntervalMillis)).ToList();
            Assert.Contains((233000, 24L * 60 * 60 * 1000), alarms);
            Assert.Contains((72539205 + pending.ID, 0L), alarms);
            Assert.Contains((4711, 0L), alarms);
            Assert.Equal(new[] { "SplashPage", "OverviewPage" }, FormsHost.Shown.Skip(shown).Select(s => s.Split(' ')[0]).Where(s => s != "MenuMasterPage"));
            Assert.Equal(new[] { "android.permission.READ_EXTERNAL_STORAGE", "android.permission.ACCESS_COARSE_LOCATION" }, StandIn.PermissionRequests.Select(p => p[0]));
        }

        [Fact]
        public void BackPopsAPushedPageAndOnTheOverviewLeavesOnlyWhenPressedTwiceWithinTwoSeconds()
        {
            var activity = Start();
            Open<SettingsPage>(NavigationPage.Settings);

            StandIn.PressBack();
            Assert.True(Ui.Until(() => Ui.Current is OverviewPage));
            Assert.Null(Android.Widget.Toast.LastText);

            StandIn.PressBack();
            Ui.Until(() => false, 0);
            Assert.Equal("Nochmal drücken zum Beenden", Android.Widget.Toast.LastText);
            Assert.False(activity.IsFinishing);

            StandIn.Advance(TimeSpan.FromSeconds(3));
            StandIn.PressBack();
            Ui.Until(() => false, 0);
            Assert.False(activity.IsFinishing);

            StandIn.PressBack();
            Assert.True(Ui.Until(() => !StandIn.Activities.Contains(activity)));
        }

        [Fact]
        public void TheBatteryOptimisationSwitchOpensTheSystemSettingWhenChanged()
        {
            Android.OS.PowerManager.IgnoringBatteryOptimizations = false;
            Start();
            var page = Open<SettingsPage>(NavigationPage.Settings);
            var toggle = page.Find<Switch>();
            Assert.True(toggle.IsToggled);
            Assert.DoesNotContain(StandIn.StartedIntents, i => i.Action == Android.Provider.Settings.ActionIgnoreBatteryOptimizationSettings);

            Ui.Run(() => toggle.IsToggled = false);
            Assert.Equal(Android.Provider.Settings.ActionIgnoreBatteryOptimizationSettings, StandIn.StartedIntents.Last().Action);
        }

        [Fact]
        public void TheKeyboardHelperHidesTheKeyboardAndClearsTheFocus()
        {
            var activity = Start();
            var keyboard = IoC.Container.Resolve<AddressDetailsViewModel>().KeyboardHelperService;
            var hidden = InputMethodManager.HideRequests;

            Ui.Run(() => Ui.Current.Find<ListView>().Focus());
            Assert.NotNull(activity.CurrentFocus);
            Ui.Run(() => keyboard.HideKeyboard());
            Assert.Equal(hidden + 1, InputMethodManager.HideRequests);
            Assert.Null(activity.CurrentFocus);
        }

        [Fact]
        public void TheGpsButtonFillsTheAddressFromTheGeocoder()
        {
            Geocoder.Answer = new() { new Address { PostalCode = "50667", Thoroughfare = "Hohe Straße", SubThoroughfare = "12" } };
            Start();
            var model = IoC.Container.Resolve<AddressDetailsViewModel>();

            Ui.Run(() => model.GpsGetLocationButtonPressed.Execute(null));
            Assert.True(Ui.Until(() => model.HouseNumber == "12"));
            Assert.Equal(("50667", "Hohe Straße"), (model.PostalCode, model.Street));
            Assert.Equal((50.9375, 6.9603), Geocoder.Requests.Last());
        }

        [Fact]
        public void PlacePagesLogTheirEventsToFirebaseAnalytics()
        {
            Start();
            FirebaseAnalytics.Events.Clear();
            Open<RecyclingYardsPage>(NavigationPage.RecyclingYards);

            var logged = Assert.Single(FirebaseAnalytics.Events, e => e.Name == "RecyclingYardsViewModel");
            Assert.Equal("RecyclingYardsViewModel", logged.Parameters[FirebaseAnalytics.Param.ItemId]);
            Assert.Equal("Recyclinghöfe", logged.Parameters[FirebaseAnalytics.Param.ItemName]);
        }
    }
}
