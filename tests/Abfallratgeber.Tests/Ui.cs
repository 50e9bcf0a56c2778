using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Abfallratgeber.Tests
{
    /// <summary>Drives the app's pages on the stand-in Forms platform: everything runs on its main loop.</summary>
    public static class Ui
    {
        /// <summary>Starts the app as the Android head does: platform first, then the application.</summary>
        public static void Load(Func<Application> app)
        {
            Forms.InitCore();
            MainLoop.Current.Clear();
            Run(() => FormsHost.LoadApplication(app()));
        }

        /// <summary>Starts the app straight on the given page instead of the splash.</summary>
        public static void Start(Abfallratgeber.Models.NavigationPage page) => Load(() =>
        {
            var app = new App();
            Autofac.ResolutionExtensions.Resolve<Abfallratgeber.Services.INavigationService>(IoC.Container).PushAsRootAsync(page);
            return app;
        });

        /// <summary>Runs the action on the main loop, with what it posts.</summary>
        public static void Run(Action action)
        {
            MainLoop.Current.Post(action);
            MainLoop.Current.RunPending();
        }

        /// <summary>Runs the main loop until the condition holds; false after the timeout.</summary>
        public static bool Until(Func<bool> condition, int seconds = 10)
            => MainLoop.Current.RunUntil(condition, TimeSpan.FromSeconds(seconds));

        public static Page Current => FormsHost.CurrentPage;

        public static T Find<T>(this Element root, Func<T, bool> match = null) where T : Element
            => root.Descendants().OfType<T>().First(match ?? (_ => true));

        /// <summary>Taps row <paramref name="index"/> of a list as its renderer would.</summary>
        public static void Tap(this ListView list, int index)
            => Run(() => list.NotifyRowTapped(index, list.TemplatedItems[index]));

        public static void Click(this Button button) => Run(() => ((IButtonController)button).SendClicked());
    }
}
