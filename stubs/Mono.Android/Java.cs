// Stand-in for Mono.Android's Java.Lang and Java.Util: Object, String, Runnable, JavaSystem; Calendar, Date, Locale over DateTime.
using System;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Runtime;

namespace Java.Lang
{
    public interface ICharSequence : IDisposable { }

    public interface IRunnable { void Run(); }

    public class Object : IDisposable
    {
        public Object() { }
        public Object(IntPtr handle, JniHandleOwnership transfer) { }

        public static Object FromArray<T>(T[] items) => new ArrayObject { Items = items?.Cast<object>().ToArray() ?? new object[0] };

        public T[] ToArray<T>() => ((ArrayObject)this).Items.Cast<T>().ToArray();

        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { }

        private sealed class ArrayObject : Object { public object[] Items; }
    }

    public class String : Object, ICharSequence
    {
        private readonly string _value;
        public String(string value) { _value = value; }
        public override string ToString() => _value;
    }

    public class Runnable : Object, IRunnable
    {
        private readonly Action _action;
        public Runnable(Action action) { _action = action; }
        public void Run() => _action?.Invoke();
    }

    public static class JavaSystem
    {
        public static long CurrentTimeMillis() => StandIn.NowMillis;
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public static Locale Germany { get; } = new Locale("de-DE");
        public CultureInfo Culture { get; }
        private Locale(string name) { Culture = new CultureInfo(name); }
        public override string ToString() => Culture.Name.Replace('-', '_');
    }

    public class Date : Java.Lang.Object
    {
        public Date() : this(StandIn.NowMillis) { }
        public Date(long time) { Time = time; }
        public long Time { get; set; }
        /// <summary>
        /// The zone is written as GMT plus an offset, such as GMT+01:00, whereas Java's
        /// Date.toString writes the zone's short name, such as CET.
        /// </summary>
        public override string ToString() => DateTimeOffset.FromUnixTimeMilliseconds(Time).LocalDateTime.ToString("ddd MMM dd HH:mm:ss 'GMT'zzz yyyy", CultureInfo.InvariantCulture);
    }

    public class Calendar : Java.Lang.Object
    {
        private DateTime _value;
        private Calendar() { _value = StandIn.Now; }

        public static Calendar GetInstance() => new Calendar();
        public static Calendar GetInstance(Locale locale) => new Calendar();

        public void Set(int year, int month, int date, int hourOfDay, int minute, int second)
        {
            _value = new DateTime(year, 1, 1, 0, 0, 0, _value.Millisecond, DateTimeKind.Local)
                .AddMonths(month).AddDays(date - 1).AddHours(hourOfDay).AddMinutes(minute).AddSeconds(second);
        }

        public long TimeInMillis => new DateTimeOffset(_value).ToUnixTimeMilliseconds();
        public Date Time => new Date(TimeInMillis);
    }
}
