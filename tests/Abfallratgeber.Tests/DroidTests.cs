/*
 * Runs MainActivity on the StandIn device the way the platform starts it: launch, broadcasts, boot
 * completion and push messages. It checks what the Android side does, including alarms armed in
 * AlarmManager, posted notifications, permission requests, the back button, the toolbar, native
 * calendar drawing, bordered views, autocomplete and map events. Each test begins with Boot or
 * Start, which reset StandIn and pop popups so earlier tests leave nothing behind; Start also
 * waits for the overview page. ReminderAsync creates a reminder whose alarm items the tests then
 * look up with AlarmOf. One DataServerFixture instance is shared by all tests of the class.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Abfallratgeber.Core.Pages;
using Abfallratgeber.Droid;
using Abfallratgeber.Droid.Services;
using Abfallratgeber.Managers;
using Abfallratgeber.Models.Enum;
using Abfallratgeber.UIComponents;
using Abfallratgeber.UIComponents.Calendar;
using Android.Graphics.Drawables;
using Android.Gms.Maps;
using Canvas = Android.Graphics.Canvas;
using Android.Widget;
using de.galmenex.droid.extensions;
using NativeFeatures.Droid.Renderer;
using Rg.Plugins.Popup.Services;
using Abfallratgeber.Interfaces.Services;
using Abfallratgeber.Models;
using Abfallratgeber.Repositories;
using Abfallratgeber.Services;
using Abfallratgeber.ViewModels;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.Views.InputMethods;
using de.galmenex.services;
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
        /// <summary>
        /// The order matters: StandIn.Reset clears device state, popups are popped synchronously,
        /// and only then does StandIn.Boot load the Resources folder and the MainActivity assembly.
        /// </summary>
        private static void Boot()
        {
            TestHome.Use();
            StandIn.Reset();
            PopupNavigation.Instance.PopAllAsync().Wait();
            StandIn.ShowLog = false;
            StandIn.Boot(Path.Combine(AppContext.BaseDirectory, "Resources"), typeof(MainActivity).Assembly);
        }

        /// <summary>
        /// The seed runs after Boot but before Launch, so alarm items it adds are already stored
        /// when the app starts. The wait for the overview page allows the longer timeout of 30
        /// passed to Ui.Until.
        /// </summary>
        private static MainActivity Start(Action<AlarmNotificationRepository> seed = null)
        {
            Boot();
            seed?.Invoke(new AlarmNotificationRepository());
            StandIn.Launch();
            Assert.True(Ui.Until(() => Ui.Current is OverviewPage, 30));
            return Assert.IsType<MainActivity>(StandIn.CurrentActivity);
        }

        /// <summary>TestApp's helpers over the started app's own container (its real alarm service).</summary>
        private static TestApp Helpers()
        {
            // The container is saved before constructing TestApp and assigned back afterwards, so
            // later resolves use the started app's container and its real alarm service.
            var started = IoC.Container;
            var app = new TestApp();
            IoC.Container = started;
            return app;
        }

        /// <summary>An address with R2 pickups in 2 and 9 days and a reminder a day before at 18:00, its alarms armed.</summary>
        private static async Task<(TestApp, UserAddress, UserReminder, AlarmNotificationItem[])> ReminderAsync(bool skipAlarms = false)
        {
            var app = Helpers();
            var address = await app.AddressWithPickupsAsync(("R2", 2), ("R2", 9));
            var reminder = await app.AddReminderAsync(address, "R2", 1, 18, skipAlarms);
            AlarmNotificationItem[] items = null;
            // With skipAlarms, the condition is true on the first check whatever the count.
            // Otherwise it waits until both pickups have an active alarm item, and items keeps the
            // last read.
            Assert.True(Ui.Until(() => (items = app.AlarmItems.GetAllActive().Result.ToArray()).Length == 2 || skipAlarms));
            return (app, address, reminder, items);
        }

        /// <summary>
        /// Matches on a request code derived from the item's ID plus 72539205, and on a trigger
        /// within one second of the item's notification date. It returns null when none match and
        /// throws if two do.
        /// </summary>
        private static AlarmManager.Alarm AlarmOf(AlarmNotificationItem item)
            => AlarmManager.Alarms.SingleOrDefault(a => a.Operation.RequestCode == 72539205 + item.ID && (a.Trigger - item.NotificationDate).Duration() < TimeSpan.FromSeconds(1));

        private static T Open<T>(NavigationPage page) where T : Page
        {
            // Navigation goes through the app's own INavigationService on the UI thread; the
            // method then waits until a page of type T is current.
            Ui.Run(() => IoC.Container.Resolve<INavigationService>().PushAsync(page));
            Assert.True(Ui.Until(() => Ui.Current is T));
            return (T)Ui.Current;
        }

        [Fact]
        public async Task StartOpensMainActivityArmsAlarmsRegistersThePushTokenAndAsksForPermissionsInTurn()
        {
            // Counts the pages shown so far, so the later check sees only pages shown by this
            // start.
            var shown = FormsHost.Shown.Count;
            var due = DateTime.Now.AddDays(2);
            // One pending item without UniqueId and one active item with UniqueId 4711 are seeded.
            // The asserts below expect the pending one armed under 72539205 plus its stored ID,
            // and the active one under 4711.
            Start(repository =>
            {
                repository.AddAsync(new AlarmNotificationItem { Message = "pending", NotificationDate = due, Status = AlarmNotificationStatus.ActivatePending }).Wait();
                repository.AddAsync(new AlarmNotificationItem { Message = "active", NotificationDate = due, Status = AlarmNotificationStatus.Active, UniqueId = 4711 }).Wait();
            });
            // Waits for both permission requests and for the last hub registration to carry the
            // current Firebase token.
            Assert.True(Ui.Until(() => StandIn.PermissionRequests.Count == 2 && NotificationHub.Registrations.LastOrDefault()?.PNSHandle == FirebaseMessaging.Token));

            Assert.Equal(new[] { typeof(MainActivity) }, StandIn.Activities.Select(a => a.GetType()));
            Assert.IsType<Droid.Services.AnalyticsService>(IoC.Container.Resolve<IAnalyticsService>());
            Assert.IsType<NativeFeatures.Droid.AlarmNotificationService>(IoC.Container.Resolve<IAlarmNotificationService>());
            Assert.NotNull(IoC.Container.Resolve<ISyncDataService>());
            var pending = (await new AlarmNotificationRepository().GetAllActive()).Single(a => a.Message == "pending");
            var alarms = AlarmManager.Alarms.Select(a => (a.Operation.RequestCode, a.IntervalMillis)).ToList();
            // The repeating alarm has an interval of 24 × 60 × 60 × 1000 = 86,400,000 ms; the two
            // item alarms are one-shot with interval 0.
            Assert.Contains((233000, 24L * 60 * 60 * 1000), alarms);
            Assert.Contains((72539205 + pending.ID, 0L), alarms);
            Assert.Contains((4711, 0L), alarms);
            // Only the first word of each shown entry is compared, and the flyout's
            // MainMenuMasterPage is filtered out, leaving the splash page followed by the
            // overview.
            Assert.Equal(new[] { "SplashPage", "OverviewPage" }, FormsHost.Shown.Skip(shown).Select(s => s.Split(' ')[0]).Where(s => s != "MainMenuMasterPage"));
            // The storage permission must be requested before the location one; only the first
            // permission of each request is compared.
            Assert.Equal(new[] { "android.permission.READ_EXTERNAL_STORAGE", "android.permission.ACCESS_COARSE_LOCATION" }, StandIn.PermissionRequests.Select(p => p[0]));
        }

        [Fact]
        public void BackClosesAnOpenPopupAloneThenPopsAPushedPageAndOnTheOverviewLeavesOnlyWhenPressedTwiceWithinTwoSeconds()
        {
            var activity = Start();
            Open<SettingsPage>(NavigationPage.Settings);
            var popup = new Rg.Plugins.Popup.Pages.PopupPage();
            Ui.Run(() => PopupNavigation.Instance.PushAsync(popup));

            // The first back press closes only the popup and keeps the settings page. The Until
            // call with a false condition and zero timeout only lets queued UI work run; its
            // result is ignored.
            StandIn.PressBack();
            Ui.Until(() => false, 0);
            Assert.DoesNotContain(popup, PopupNavigation.Instance.PopupStack);
            Assert.IsType<SettingsPage>(Ui.Current);

            StandIn.PressBack();
            Assert.True(Ui.Until(() => Ui.Current is OverviewPage));
            Assert.Null(Android.Widget.Toast.LastText);

            // On the overview, a first press only shows the toast and keeps the activity.
            StandIn.PressBack();
            Ui.Until(() => false, 0);
            Assert.Equal("Nochmal drücken zum Beenden", Android.Widget.Toast.LastText);
            Assert.False(activity.IsFinishing);

            // Advancing 3 seconds goes past the two-second window, so the next press counts as a
            // first press again. Only the press right after it finishes the activity.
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
            // The app starts out not exempt from battery optimisation, and the switch is asserted
            // to be on in that state.
            Android.OS.PowerManager.IgnoringBatteryOptimizations = false;
            Start();
            var page = Open<SettingsPage>(NavigationPage.Settings);
            var toggle = page.Find<Switch>();
            Assert.True(toggle.IsToggled);
            Assert.DoesNotContain(StandIn.StartedIntents, i => i.Action == Android.Provider.Settings.ActionIgnoreBatteryOptimizationSettings);

            Ui.Run(() => toggle.IsToggled = false);
            Assert.Equal(Android.Provider.Settings.ActionIgnoreBatteryOptimizationSettings, StandIn.StartedIntents.Last().Action);

            var started = StandIn.StartedIntents.Count;
            // At Lollipop, opening the setting must start no intent. SdkInt is set back to R right
            // after, so later tests run at R.
            Android.OS.Build.VERSION.SdkInt = Android.OS.BuildVersionCodes.Lollipop;
            Ui.Run(() => IoC.Container.Resolve<IPowerManagement>().OpenIgnoreBatteryOptimizationSettings());
            Android.OS.Build.VERSION.SdkInt = Android.OS.BuildVersionCodes.R;
            Assert.Equal(started, StandIn.StartedIntents.Count);
        }

        [Fact]
        public void TheKeyboardHelperHidesTheKeyboardAndClearsTheFocus()
        {
            var activity = Start();
            var keyboard = IoC.Container.Resolve<AddressDetailsViewModel>().KeyboardHelperService;
            // The counter is read first so the check is a difference of exactly one hide request.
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
            // The geocoder answer must be set before Start. The model fills postal code, street
            // and house number from its PostalCode, Thoroughfare and SubThoroughfare.
            Geocoder.Answer = new() { new Address { PostalCode = "50667", Thoroughfare = "Hohe Straße", SubThoroughfare = "12" } };
            Start();
            var model = IoC.Container.Resolve<AddressDetailsViewModel>();

            Ui.Run(() => model.GpsGetLocationButtonPressed.Execute(null));
            Assert.True(Ui.Until(() => model.HouseNumber == "12"));
            Assert.Equal(("50667", "Hohe Straße"), (model.PostalCode, model.Street));
            Assert.Equal((50.9375, 6.9603), Geocoder.Requests.Last());

            // A null answer must clear the house number without recording a crash.
            Geocoder.Answer = null;
            Ui.Run(() => model.GpsGetLocationButtonPressed.Execute(null));
            Assert.True(Ui.Until(() => model.HouseNumber == null));
            Assert.Empty(StandIn.Crashes);
        }

        [Fact]
        public void PlacePagesLogTheirEventsToFirebaseAnalytics()
        {
            Start();
            // Events logged during startup are dropped, so only the one from opening the page is
            // counted.
            FirebaseAnalytics.Events.Clear();
            Open<RecyclingYardsPage>(NavigationPage.RecyclingYards);

            // The event is named after the view model, and its item name carries the page title.
            var logged = Assert.Single(FirebaseAnalytics.Events, e => e.Name == "RecyclingYardsViewModel");
            Assert.Equal("RecyclingYardsViewModel", logged.Parameters[FirebaseAnalytics.Param.ItemId]);
            Assert.Equal("Recyclinghöfe", logged.Parameters[FirebaseAnalytics.Param.ItemName]);
        }

        [Fact]
        public async Task AReminderArmsItsAlarmsAndADueOnePostsTheNotificationWithSnoozeAndPrunesOldItems()
        {
            Start();
            var (app, _, _, items) = await ReminderAsync();
            Assert.All(items, item => Assert.NotNull(AlarmOf(item)));
            // A past, active item is added, making three stored items. After the first alarm
            // fires, the count must drop to two, as the test name says old items are pruned.
            await app.AlarmItems.AddAsync(new AlarmNotificationItem { Message = "old", NotificationDate = DateTime.Now.AddDays(-1), Status = AlarmNotificationStatus.Active });

            var first = items.OrderBy(i => i.NotificationDate).First();
            // Sending the alarm's PendingIntent plays the part of the alarm going off.
            AlarmOf(first).Operation.Send();
            Assert.True(Ui.Until(() => NotificationManager.Active.ContainsKey(first.UniqueId) && app.AlarmItems.GetAllAsync().Result.Count == 2));
            var shown = NotificationManager.Active[first.UniqueId];
            Assert.Equal(("Abfuhr steht an", first.Message), (shown.Title, shown.Text));
            // The notification must carry exactly one action, the snooze.
            Assert.Equal("In einer Stunde erinnern", Assert.Single(shown.Actions).Title);
        }

        [Fact]
        public void SnoozeReArmsTheMessageAnHourLaterAndRemovesTheNotificationButNotWithoutItsId()
        {
            Boot();
            // Boot without Launch, so the receivers must work with no activity running. The alarm
            // broadcast posts its message under the notification_id extra.
            StandIn.SendBroadcast(new Intent(StandIn.App, typeof(AlarmBroadcastReceiver)).PutExtra("notification_id", 72539210).PutExtra("message", "Restmüll"));
            Assert.True(Ui.Until(() => NotificationManager.Active.ContainsKey(72539210)));

            // A snooze broadcast without the id extra must neither remove the notification nor arm
            // an alarm.
            StandIn.SendBroadcast(new Intent(StandIn.App, typeof(SnoozeBroadcastReceiver)).SetAction("snooze_action"));
            Ui.Until(() => false, 0);
            Assert.True(NotificationManager.Active.ContainsKey(72539210));
            Assert.Empty(AlarmManager.Alarms);

            // The notification's own action intent carries the id. Sending it removes the
            // notification and arms one alarm with the same message; the 59 to 61 minute range
            // allows for elapsed test time.
            NotificationManager.Active[72539210].Actions[0].Intent.Send();
            Assert.True(Ui.Until(() => !NotificationManager.Active.ContainsKey(72539210)));
            var snooze = Assert.Single(AlarmManager.Alarms);
            Assert.Equal("Restmüll", snooze.Operation.Intent.GetStringExtra("message"));
            Assert.InRange(snooze.Trigger, DateTime.Now.AddMinutes(59), DateTime.Now.AddMinutes(61));
        }

        [Fact]
        public async Task TheMidnightAlarmArmsPendingAlarmsInsteadOfPosting()
        {
            Start();
            // skipAlarms leaves the reminder without alarm items, so creating them directly arms
            // only the midnight alarm, due tomorrow at 00:20.
            var (app, _, reminder, _) = await ReminderAsync(skipAlarms: true);
            await ((ReminderService)app.Reminders).CreateAlarmNotificationsForReminderAsync(reminder);
            var midnight = AlarmManager.Alarms.Single(a => a.Operation.RequestCode == 233000);
            Assert.Equal(DateTime.Today.AddDays(1).AddMinutes(20), midnight.Trigger, TimeSpan.FromSeconds(1));

            // Firing the midnight alarm must arm both pending items and post no notification.
            midnight.Operation.Send();
            AlarmNotificationItem[] items = null;
            Assert.True(Ui.Until(() => (items = app.AlarmItems.GetAllActive().Result.ToArray()).Length == 2));
            Assert.All(items, item => Assert.NotNull(AlarmOf(item)));
            Assert.Empty(NotificationManager.Posted);
        }

        [Fact]
        public async Task BootReArmsActiveAlarmsAndEditingOrDeletingTheReminderCancelsThoseItNoLongerNeeds()
        {
            Start();
            var (app, address, reminder, items) = await ReminderAsync();
            // After StandIn.Reset, the boot-completed broadcast alone must re-arm every active
            // item.
            StandIn.Reset();
            StandIn.SendBroadcast(new Intent(Intent.ActionBootCompleted));
            Assert.True(Ui.Until(() => items.All(i => AlarmOf(i) != null)));

            // Moving the reminder to 7:00 must arm two alarms at hour 7, keep two active items,
            // and cancel the old alarms that matched by code and trigger.
            reminder.ReminderHour = 7;
            await app.Reminders.UpdateReminderAsync(reminder);
            Assert.True(Ui.Until(() => AlarmManager.Alarms.Count(a => a.Trigger.Hour == 7) == 2 && app.AlarmItems.GetAllActive().Result.Count() == 2));
            Assert.All(items, item => Assert.Null(AlarmOf(item)));

            // After deleting the reminder, pending items are processed explicitly; only the
            // repeating alarm with code 233000 may remain.
            await app.Reminders.DeleteReminderForUserAddressIdAndUserWasteTypeAsync(address.Id, reminder.UserWasteTypeId);
            await IoC.Container.Resolve<IAlarmNotificationService>().ProcessPendings();
            Assert.Empty(AlarmManager.Alarms.Where(a => a.Operation.RequestCode != 233000));
        }

        [Fact]
        public void APushMessagePostsItsBodyUnderTheAppNameElseItsFirstDataValue()
        {
            Boot();
            // The first message has a notification body and the second only data. The first must
            // post under id 22011 titled with the app name, and the second under id 22022 showing
            // its data value.
            FirebaseMessaging.Deliver(new RemoteMessage(new Dictionary<string, string> { { "key", "data" } }, "Heute Sperrmüll"));
            FirebaseMessaging.Deliver(new RemoteMessage(new Dictionary<string, string> { { "key", "data" } }));
            Assert.True(Ui.Until(() => NotificationManager.Posted.Count == 2));

            Assert.Equal(("Abfallratgeber", "Heute Sperrmüll"), (NotificationManager.Active[22011].Title, NotificationManager.Active[22011].Text));
            Assert.Equal("data", NotificationManager.Active[22022].Text);
        }

        [Fact]
        public async Task CalendarSheetsHaveSixWeekRowsPickupDaysDrawnByTheirWasteTypesAndATapOpensTheDaysPopup()
        {
            Start();
            var (app, address, _, _) = await ReminderAsync(skipAlarms: true);
            // Adding a B pickup on the same day as the R2 pickup in two days gives that cell two
            // waste types before the calendar is created.
            await app.SelectAsync(address.Id, "R2", "B");
            await app.Pickups.AddRangeAsync(new List<BinPickup> { new BinPickup { Date = DateTime.Today.AddDays(2), AreaCode = "A1", WasteType = app.Template("B").Type, BinSize = app.Template("B").BinSize, DayCode = app.Template("B").DayCode } });
            await app.Calendar.CreateCalendarByUserAddressAsync(address);
            IoC.Container.Resolve<IAppStateManager>().SelectedAddress = address;
            var page = Open<WasteCalendarPage>(NavigationPage.WasteCalendar);
            var day = DateTime.Today.AddDays(2);
            CalendarView view = null;
            Assert.True(Ui.Until(() => (view = page.Descendants().OfType<CalendarView>().FirstOrDefault(v => v.FirstOfMonth.Month == day.Month)) != null));

            var grid = Sheet(view).FindViewById<LinearLayout>(NativeFeatures.Droid.Resource.Id.calendar_grid);
            // A sheet grid holds a header row plus six week rows.
            Assert.Equal(1 + 6, grid.ChildCount);
            // Each cell's Tag carries a DayDescriptor, which is used to find the cell of the
            // pickup day.
            var cell = Cells(grid).Single(c => c.Tag.ToNetObject<DayDescriptor>().DateTime == day);
            var canvas = new Canvas(90, 90);
            // Drawing the cell's DiagonalDrawable on a 90 × 90 canvas must paint R2's background
            // colour in its second operation and end with a path.
            Assert.IsType<DiagonalDrawable>(cell.Background).Draw(canvas);
            Assert.Equal(app.Template("R2").BackgroundColor.ToAndroid(), canvas.Ops[1].Color);
            Assert.Equal("path", canvas.Ops.Last().Kind);

            Ui.Run(() => cell.PerformClick());
            Assert.True(Ui.Until(() => PopupNavigation.Instance.PopupStack.LastOrDefault() is WasteTypesPopupPage));

            // A non-leap February that starts on the culture's first weekday fills exactly 28 / 7
            // = 4 week rows. Any 28 consecutive years contain such a year, and the grid must still
            // hold 1 + 6 rows.
            var february = Enumerable.Range(2026, 28).Select(y => new DateTime(y, 2, 1)).First(d => d.DayOfWeek == CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek && !DateTime.IsLeapYear(d.Year));
            Ui.Run(() =>
            {
                view.FirstOfMonth = february;
                view.LastOfMonth = february.AddMonths(1).AddSeconds(-1);
                // Empty PickupDays means no cell may carry waste types after the redraw.
                view.PickupDays = new List<CalendarHighlightingModel>();
            });
            grid = Sheet(view).FindViewById<LinearLayout>(NativeFeatures.Droid.Resource.Id.calendar_grid);
            Assert.Equal(1 + 6, grid.ChildCount);
            // Day numbers are written with two digits, so the first non-empty cell reads "01".
            Assert.Equal("01", Cells(grid).First(c => c.Text != "").Text);
            Assert.All(Cells(grid), c => Assert.Null(c.Tag.ToNetObject<DayDescriptor>().WasteTypes));
        }

        /// <summary>
        /// Reaches the native CalendarSheetView inside the renderer's control by its resource id.
        /// </summary>
        private static CalendarSheetView Sheet(CalendarView view)
            => ((CalendarViewRenderer)Platform.GetRenderer(view)).Control.FindViewById<CalendarSheetView>(NativeFeatures.Droid.Resource.Id.sheet_view);

        /// <summary>
        /// Row 0 is the header, so rows from index 1 on are flattened into their cells.
        /// </summary>
        private static IEnumerable<CalendarCellView> Cells(LinearLayout grid)
            => Enumerable.Range(1, grid.ChildCount - 1).Select(grid.GetChildAt).Cast<LinearLayout>().SelectMany(row => Enumerable.Range(0, row.ChildCount).Select(row.GetChildAt)).Cast<CalendarCellView>();

        [Fact]
        public async Task BorderedViewsGetThePlainColourTheSolidFrameOrTheDashedFrameOfTheirBorderType()
        {
            Start();
            // Pickups of three waste types are added so the overview list holds views of three
            // distinct border types, which the wait below counts.
            await Helpers().AddressWithPickupsAsync(("R2", 1), ("R-6", 2), ("R-1", 3));
            Open<SettingsPage>(NavigationPage.Settings);
            StandIn.PressBack();
            List<BorderedView> views = null;
            Assert.True(Ui.Until(() => (views = Ui.Current.Descendants().OfType<ListView>().SelectMany(l => l.TemplatedItems.OfType<ViewCell>())
                .SelectMany(c => c.View.Descendants()).OfType<BorderedView>().ToList()).Select(v => v.BorderType).Distinct().Count() == 3));

            foreach (var view in views)
            {
                var background = ((Android.Views.View)Platform.GetRenderer(view)).Background;
                // A Mask view gets a plain ColorDrawable in its background colour. The others get
                // a GradientDrawable with their border colour and stroke width 8, with dash width
                // 20 for SimpleRounded and 0 otherwise.
                if (view.BorderType == BorderTypeEnum.Mask)
                    Assert.Equal(view.BackgroundColor.ToAndroid(), Assert.IsType<ColorDrawable>(background).Color);
                else
                    Assert.Equal((view.BorderColor.ToAndroid(), 8, view.BorderType == BorderTypeEnum.SimpleRounded ? 20f : 0f),
                        (Assert.IsType<GradientDrawable>(background).StrokeColor, ((GradientDrawable)background).StrokeWidth, ((GradientDrawable)background).DashWidth));
            }
        }

        [Fact]
        public void AutoCompleteSuggestsByPrefixThenByPhoneticCodeAndTheReturnKeyUnfocusesAndCompletes()
        {
            Start();
            // Each suggestion stores the code from Phonetic.ToPhoneticCode, which the dropdown
            // matches on after the prefix.
            var entry = new AutoCompleteView { Suggestions = new[] { "Bahnhofstraße", "Meyerweg", "Mainzer Straße" }.Select(n => new AutocompleteDataModel { DisplayName = n, Phonetic = Phonetic.ToPhoneticCode(n) }).ToList() };
            var completed = 0;
            entry.Completed += (s, e) => completed++;
            Ui.Run(() => ((FlyoutPage)Xamarin.Forms.Application.Current.MainPage).Detail.Navigation.PushAsync(new ContentPage { Content = entry }));
            var native = (AutoCompleteTextView)((Xamarin.Forms.Platform.Android.ViewRenderer)Platform.GetRenderer(entry)).Control;

            Ui.Run(() => native.Text = "Mai");
            // For "Mai", the prefix match comes first and the phonetic match second, while the
            // Suggestions list itself stays at three.
            Assert.Equal(new[] { "Mainzer Straße", "Meyerweg" }, native.DropDownItems);
            Assert.Equal(3, entry.Suggestions.Count());
            // Index 1 in the dropdown is the phonetic match.
            Ui.Run(() => native.PerformItemClick(1));
            Assert.Equal("Meyerweg", entry.Text);
            Ui.Run(() => entry.Text = "Bahnhofstraße");
            Assert.Equal("Bahnhofstraße", native.Text);
            // Editing in the middle of the text must reach the entry without moving the caret from
            // 5.
            Ui.Run(() => { native.SetSelection(5); native.Text = "Bahnxhofstraße"; });
            Assert.Equal(("Bahnxhofstraße", 5), (entry.Text, native.SelectionStart));

            Ui.Run(() => entry.Focus());
            // The return key must set Done, remove focus and raise Completed exactly once.
            Ui.Run(() => native.OnEditorAction(native.ImeOptions));
            Assert.Equal((ImeAction.Done, false, 1), (native.ImeOptions, entry.IsFocused, completed));
        }

        [Fact]
        public void TheMapsInfoWindowOpenAndCloseReachCustomMapWithTheMarkersLabelAndPosition()
        {
            Start();
            var model = (RecyclingYardsViewModel)Open<RecyclingYardsPage>(NavigationPage.RecyclingYards).BindingContext;
            var native = ((Xamarin.Forms.Platform.Android.ViewRenderer<Xamarin.Forms.Maps.Map, MapView>)Platform.GetRenderer(model.LocationMap)).Control.Map;
            // Waits until the native map holds both yard markers.
            Assert.True(Ui.Until(() => native.Markers.Count == 2));
            var events = new List<string>();
            model.LocationMap.InfoWindowOpen += (s, e) => events.Add($"open {e.Label} {e.Latitude} {e.Longitude}");
            model.LocationMap.InfoWindowClose += (s, e) => events.Add($"close {e.Label}");

            var marker = native.Markers.Single(m => m.Title == "Recyclinghof Süd");
            // The open event must carry the marker's label and position, and the close event its
            // label.
            native.ClickInfoWindow(marker);
            native.CloseInfoWindow(marker);
            Assert.Equal(new[] { $"open Recyclinghof Süd {marker.Position.Latitude} {marker.Position.Longitude}", "close Recyclinghof Süd" }, events);
        }

        [Fact]
        public void TheToolbarShowsTheAppsMenuIconAtTheRootAndItsBackArrowOnAPushedPage()
        {
            var activity = Start();
            var toolbar = activity.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Droid.Resource.Id.toolbar);
            // The drawable names show the menu icon at the root, the back arrow on a pushed page,
            // and the menu again after back.
            Assert.Equal("outline_menu_black_24", toolbar.NavigationIcon.ToString());

            Open<SettingsPage>(NavigationPage.Settings);
            Assert.Equal("outline_arrow_back_black_24", toolbar.NavigationIcon.ToString());

            StandIn.PressBack();
            Assert.True(Ui.Until(() => Ui.Current is OverviewPage));
            Assert.Equal("outline_menu_black_24", toolbar.NavigationIcon.ToString());
        }
    }
}
