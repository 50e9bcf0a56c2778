/*
 * Builds the Android-specific part of the Autofac container, handing the activity's Context to
 * each platform service that needs it. Most services are registered as ready-made instances, so
 * they are created at once, while the container is still being built.
 */
using Abfallratgeber.Droid.Services;
using Abfallratgeber.Interfaces.Services;
using Abfallratgeber.Services;
using Android.Content;
using Autofac;
using NativeFeatures.Droid;
using Plugin.CurrentActivity;
using Xamarin.Essentials;



namespace Abfallratgeber.Droid
{
    public static class IoCDroid
    {
        /// <summary>
        /// Set by no code in this class; resolution in the activity goes through IoC.Container
        /// instead.
        /// </summary>
        public static IContainer Container = null;

        /// <summary>
        /// Extension on ContainerBuilder, called after the core and service registrations so these
        /// platform implementations are added last.
        /// </summary>
        public static void RegisterDroidDependencies(this ContainerBuilder builder, Context context)
        {
            builder.RegisterType<FullScreenLoaderService>().As<IFullScreenLoaderService>().SingleInstance();
            builder.RegisterType<BaseUrlProvider>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterInstance(new AnalyticsService(context)).AsImplementedInterfaces().SingleInstance();
            builder.RegisterInstance(new KeyboardHelperService(context)).AsImplementedInterfaces().SingleInstance();
            // Exposed only as the app's own IGeocoder interface, not as every interface the class
            // implements.
            builder.RegisterInstance(new Geocoder(context)).As<Interfaces.Services.IGeocoder>();
            builder.RegisterInstance(new PowerManagement(context)).AsImplementedInterfaces().SingleInstance();

            // PropertiesAutowired lets Autofac fill this instance's settable properties from the
            // container when it is activated.
            builder.RegisterInstance(new AlarmNotificationService(context,typeof(AlarmBroadcastReceiver)))
                .PropertiesAutowired().As<IAlarmNotificationService>();
        }
    }
}
