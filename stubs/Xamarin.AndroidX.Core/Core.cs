// Stand-in for the Xamarin.AndroidX.Core binding: NotificationCompat builds the stand-in Notification; ContextCompat.
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public abstract class Style : Java.Lang.Object
        {
            internal abstract void Apply(Notification notification);
        }

        public class BigTextStyle : Style
        {
            private string _text;
            public BigTextStyle BigText(string text) { _text = text; return this; }
            /// <summary>
            /// Replaces the notification's text, where the library keeps the content text and shows
            /// the big text only in the expanded view.
            /// </summary>
            internal override void Apply(Notification notification) { if (_text != null) notification.Text = _text; }
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Notification _n = new Notification();
            private Style _style;

            public Builder(Context context) { }
            public Builder(Context context, string channelId) { _n.ChannelId = channelId; }

            public Builder SetSmallIcon(int icon) { _n.SmallIcon = icon; return this; }
            public Builder SetAutoCancel(bool autoCancel) { _n.AutoCancel = autoCancel; return this; }
            /// <summary>
            /// Drops the light settings, which the library keeps on the notification.
            /// </summary>
            public Builder SetLights(int argb, int onMs, int offMs) => this;
            public Builder SetSound(Android.Net.Uri sound) { _n.Sound = sound; return this; }
            public Builder SetStyle(Style style) { _style = style; return this; }
            public Builder SetContentTitle(string title) { _n.Title = title; return this; }
            public Builder SetTicker(string tickerText) { _n.Ticker = tickerText; return this; }
            public Builder SetContentIntent(PendingIntent intent) { _n.ContentIntent = intent; return this; }
            public Builder SetChannelId(string channelId) { _n.ChannelId = channelId; return this; }
            public Builder AddAction(int icon, string title, PendingIntent intent) { _n.Actions.Add(new Notification.Action(icon, title, intent)); return this; }

            public Notification Build()
            {
                var n = new Notification
                {
                    Title = _n.Title, Text = _n.Text, Ticker = _n.Ticker, ChannelId = _n.ChannelId, SmallIcon = _n.SmallIcon,
                    AutoCancel = _n.AutoCancel, Sound = _n.Sound, ContentIntent = _n.ContentIntent
                };
                n.Actions.AddRange(_n.Actions);
                _style?.Apply(n);
                return n;
            }
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Drawable GetDrawable(Context context, int id) => context.GetDrawable(id);
    }
}
