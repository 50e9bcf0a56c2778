/*
 * Restores the app's scheduled alarms after a device restart. On the boot-completed broadcast it
 * hands off to AlarmNotificationService.ReSetActive, with AlarmBroadcastReceiver as the receiver
 * for the alarms it schedules.
 */
using System;
using Android.Content;
using Android.Util;
using NativeFeatures.Droid;
using Abfallratgeber.Droid.Services;

namespace Abfallratgeber.Droid
{
    [BroadcastReceiver(Exported = true)]
    [IntentFilter(new[] { Intent.ActionBootCompleted }, Categories = new[] { Intent.CategoryDefault })]
    public class BootCompletedBroadcastReceiver : BroadcastReceiver
    {
        public override async void OnReceive(Context context, Intent intent)
        {
            Log.Debug(nameof(BootCompletedBroadcastReceiver), "Received Boot Complete Broadcast");

            // The action is compared case-insensitively, and a null action or context skips the
            // work.
            if (intent.Action != null && context != null && intent.Action.Equals(Intent.ActionBootCompleted, StringComparison.InvariantCultureIgnoreCase))
            {
                Log.Debug(nameof(BootCompletedBroadcastReceiver), "Received Boot Complete Broadcast Intent Action. Starting AlarmNotificationService");
                await new AlarmNotificationService(context, typeof(AlarmBroadcastReceiver)).ReSetActive();
            }
        }
    }
}
