/*
 * Hosts the Xamarin.Forms app as its Android activity. At creation it logs any intent extras,
 * builds and publishes the Autofac container, starts the plugins and Forms, schedules a midnight
 * alarm and replays pending alarm notifications. It then asks Firebase for a messaging token,
 * loads the app and requests storage and location permissions. The container has to be published
 * before the alarm service is resolved from IoC.Container. On the root page, back must be pressed
 * twice within two seconds to leave. The token arrives in OnSuccess and is registered with a
 * notification hub on a background task.
 */
using System;
using System.Collections.Generic;

using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Autofac;
using Firebase.Messaging;
using Abfallratgeber.Droid.Services;
using Abfallratgeber.Interfaces.Services;
using Abfallratgeber.Services;
using NativeFeatures;
using Permission = Plugin.Permissions.Abstractions.Permission;
using Android.Gms.Tasks;
using Plugin.Permissions;
using Plugin.CurrentActivity;
using Rg.Plugins.Popup;
using WindowsAzure.Messaging;
using Java.Lang;
using Plugin.Iconize;
using Xamarin.Forms.Platform.Android;

namespace Abfallratgeber.Droid
{
    [Activity(Label = "Abfallratgeber", Icon = "@drawable/Icon", Theme = "@style/MainTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : FormsAppCompatActivity, IOnSuccessListener
    {
        public const string TAG = "MainActivity";
        /// <summary>
        /// Milliseconds of the last back press on the root page; it starts at 0, so the first press
        /// always shows the toast.
        /// </summary>
        private long _lastBackHit;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Set before base.OnCreate so the Forms activity inflates these layouts for tabs and
            // toolbar.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(savedInstanceState);
            if (Intent.Extras != null)
            {
                foreach(var key in Intent.Extras.KeySet())
                {
                    if(key != null)
                    {
                        var value = Intent.Extras.GetString(key);

                        Log.Debug(TAG, "Key: {0} Value: {1}", key, value);
                    }   
                }
            }
            
            
            BuildIoCContainer();
            
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            
            Rg.Plugins.Popup.Popup.Init(this, savedInstanceState);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            Xamarin.FormsMaps.Init(this, savedInstanceState);

            // Uses the toolbar and tab ids from the layouts set at the top of OnCreate.
            Iconize.Init(Resource.Id.toolbar, Resource.Id.sliding_tabs);

            // Uses the same broadcast receiver type that the alarm notification service is
            // registered with.
            var midnightScheduler = new MidnightSchedulerService(this, typeof(AlarmBroadcastReceiver));
            midnightScheduler.SetMidnightAlarm();
            var alarms = IoC.Container.Resolve<IAlarmNotificationService>();
            alarms?.ProcessPendings();

            alarms?.ReSetActive();
            
            // This activity is the listener, so the token is delivered to OnSuccess.
            FirebaseMessaging.Instance.GetToken().AddOnSuccessListener(this);


            LoadApplication(new App());

            

            // Async void, so OnCreate returns without waiting for the permission dialogs.
            CheckForPermissions();
        }

        /// <summary>
        /// Registrations run core, then services, then Android; with Autofac's default, the
        /// registration added last wins when a service is registered more than once.
        /// </summary>
        private void BuildIoCContainer()
        {
            var builder = new ContainerBuilder();
            IoC.RegisterCoreDependencies(builder);
            Abfallratgeber.Services.IoC.RegisterServiceDependencies(builder);


            IoCDroid.RegisterDroidDependencies(builder, this);

            IoC.Publish(builder);
        }
        

        public override void OnBackPressed()
        {
            
            // Gives an open popup the chance to handle back first; when it does, nothing else runs.
            if (Rg.Plugins.Popup.Popup.SendBackPressed())
                return;
            try
            {
                // The cast expects the main page to be a FlyoutPage; any exception here, including
                // a failed cast, is logged below and that back press does nothing.
                if ((((Xamarin.Forms.FlyoutPage)Xamarin.Forms.Application.Current.MainPage).Detail).
                    Navigation.NavigationStack.Count == 1)
                {
                

                    //OnBackPressed from Native Android one more pressed 
                    if (_lastBackHit + 2000 > Java.Lang.JavaSystem.CurrentTimeMillis())
                    {
                        base.OnBackPressed();

                    }
                    else
                    {
                        Toast.MakeText(this, "Nochmal drücken zum Beenden", ToastLength.Short).Show();
                    }

                    // Updated after either branch, so each toast opens a fresh two-second window.
                    _lastBackHit = Java.Lang.JavaSystem.CurrentTimeMillis();
                }
                else
                {
                    base.OnBackPressed();
                }
                            
            }
            catch (System.Exception e)
            {
                Log.Error(nameof(OnBackPressed), e.Message);
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Passes the results to Plugin.Permissions so the awaited RequestPermissionsAsync
            // calls can finish.
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        private async void CheckForPermissions()
        {

            // Storage is requested first; location is asked only after this request completes.
            await RequestPermissionAsync(Permission.Storage, "Speicherplatz", "Damit wir Dateien mit den erforderlichen Daten ablegen können, benötigen wir die Freigabe des Speicherplatzes");
            
            await RequestPermissionAsync(Permission.Location, "Standort erforderlich", "Wir benötigen in dieser App die Standortbestimmung für die Anzeige unserer Standorte. Diese Information bleibt auf dem Gerät und wird nicht an uns übermittelt.");
            

        }

        /// <summary>
        /// Returns true only when a request is made here and granted. It returns false for an
        /// already granted permission and right away when the rationale dialog is shown, since that
        /// request runs later from the button.
        /// </summary>
        async System.Threading.Tasks.Task<bool> RequestPermissionAsync(Permission permission, string title, string message)
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
            if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
            {
                var shouldShowRationale = await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(permission);
                if (shouldShowRationale)
                {

                    AlertDialogShow(title, message,
                                    async () =>
                                    {
                                        await RequestPermission(permission);
                                    });
                    return false;
                }

                return await RequestPermission(permission);
            }

            return false;
        }

        public async System.Threading.Tasks.Task<bool> RequestPermission(Permission permission)
        {

            try
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(permission);
                // Stays Unknown when the result lacks this permission, which yields false.
                var status = Plugin.Permissions.Abstractions.PermissionStatus.Unknown;
                if (results.ContainsKey(permission))
                {
                    status = results[permission];
                }

                return (status == Plugin.Permissions.Abstractions.PermissionStatus.Granted);
            }
            catch
            {
                // Any exception from the request ends in this toast and false.
                Toast.MakeText(this, "Error requesting permissions", ToastLength.Short).Show();

                return false;
            }
        }

        private void AlertDialogShow(string title, string message, Func<System.Threading.Tasks.Task> positiveFunction)
        {
            AlertDialog.Builder builder;
            // From Lollipop on, the dialog uses the Material alert theme.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                builder = new AlertDialog.Builder(this, Android.Resource.Style.ThemeMaterialDialogAlert);
            }
            else
            {
                builder = new AlertDialog.Builder(this);
            }


            // Only the OK button runs positiveFunction; closing the dialog in any other way skips
            // the request.
            builder.SetTitle(title).
                    SetMessage(message).
                    SetPositiveButton(global::Android.Resource.String.Ok, async delegate
                    {
                        await positiveFunction();
                    })
                   .SetIcon(Android.Resource.Drawable.IcDialogAlert)
                   .Show();
        }

        public void OnSuccess(Java.Lang.Object result)
        {
            // A null token result is ignored, with nothing registered.
            if (result == null)
            {
                return;
            }
            var token = result.ToString();
            Android.Util.Log.Debug(nameof(OnSuccess), "FCM token: " + token);
            SendRegistrationToServer(token);
        }

        private async void SendRegistrationToServer(string token)
        {
            // Runs on the thread pool so the blocking hub registration stays off the UI thread.
            await System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    NotificationHub hub = new NotificationHub("ExampleNotificationHub"
                                                          , "Endpoint=sb://notifications.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=YOUR_SHARED_ACCESS_KEY"
                                                          , this);

                    var templates = new List<string>();
                    
                    // The list stays empty, so Register gets the token with an empty array.
                    var regID = hub.Register(token, templates.ToArray()).RegistrationId;
                    Android.Util.Log.Debug(nameof(SendRegistrationToServer), "Successful registration of ID " + regID);
                }
                catch (System.Exception ex)
                {
                    // Failures are only logged; nothing retries the registration.
                    Log.Error(nameof(SendRegistrationToServer), ex.Message);
                }
            });


        }
    }
}
