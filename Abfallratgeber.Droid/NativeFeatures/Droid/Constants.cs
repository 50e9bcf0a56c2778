/*
 * Holds the Android-side constants: the notification hub listen connection string and hub name, a
 * timestamp format, a snooze action name, keys for notification extras, and fixed integers for a
 * midnight scheduler request code and a base notification ID.
 */
namespace NativeFeatures.Droid
{
    public static class Constants
    {
        public const string ListenConnectionString = "Endpoint=sb://notification-hub.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<SHARED_ACCESS_KEY>";

        public const string NotificationHubName = "<NOTIFICATION_HUB_NAME>";

        public const string TIMESTAMP_MASK = "YYYY-MM-dd HH:mm:ss";
        public const string ACTION_SNOOZE = "snooze_action";
        public const string EXTRA_NOTIFICATION_ID = "notification_id";
        public const string EXTRA_TITLE = "title";
        public const string EXTRA_MESSAGE = "message";
        public const string EXTRA_EVENT_DATE = "event_date";
        public const string EXTRA_REQUEST_CODE = "request_code";
        public const int MIDNIGHT_SCHEDULER_REQUEST_CODE = 233000;
        public const int UNIQUE_NOTIFICATION_ID_BASE = 72539205;
    }
}
