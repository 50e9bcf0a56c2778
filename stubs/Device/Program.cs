// Stand-in for the Android device the app runs on: boots the stand-in (Android.App.StandIn), sends BOOT_COMPLETED to the
// receivers that ask for it, launches the MainLauncher activity of Abfallratgeber.Droid and runs the main loop (posted
// actions, due alarms). What the device shows is printed: pages, notifications, toasts, dialogs. Standard input takes
// "back" (the back key) and "quit"; "--log" also prints the app's log.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;

namespace Device
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The app keeps its database and downloads in MyDocuments, which is $HOME/Documents.
            var home = Environment.GetEnvironmentVariable("ABFALLRATGEBER_DEVICE_HOME") ?? Path.Combine(Path.GetTempPath(), "abfallratgeber-device");
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", home);

            // A German phone.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            StandIn.ShowLog = Array.IndexOf(args, "--log") >= 0;
            StandIn.Boot(Path.Combine(AppContext.BaseDirectory, "Resources"), Assembly.Load("Abfallratgeber.Droid"));
            StandIn.Print("[device] home " + home + "; type back or quit");
            StandIn.SendBroadcast(new Intent(Intent.ActionBootCompleted));
            StandIn.Launch();

            using var quit = new CancellationTokenSource();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    switch (line.Trim())
                    {
                        case "back": StandIn.PressBack(); break;
                        case "quit": quit.Cancel(); return;
                        case "": break;
                        default: StandIn.Print("[device] commands: back, quit"); break;
                    }
                }
            }) { IsBackground = true }.Start();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Cancel(); };

            StandIn.RunLoop(quit.Token);
            StandIn.Print("[device] off");
            return 0;
        }
    }
}
