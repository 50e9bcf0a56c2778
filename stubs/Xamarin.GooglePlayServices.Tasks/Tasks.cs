// Stand-in for the Xamarin.GooglePlayServices.Tasks binding: a completed Task whose success listeners run on the device's main loop.
using System;
using Android.App;

namespace Android.Gms.Tasks
{
    public interface IOnSuccessListener
    {
        void OnSuccess(Java.Lang.Object result);
    }

    public class Task : Java.Lang.Object
    {
        internal Task(Java.Lang.Object result, Exception exception) { Result = result; Exception = exception; }

        public bool IsSuccessful => Exception == null;
        public Java.Lang.Object Result { get; }
        public Exception Exception { get; }

        public Task AddOnSuccessListener(IOnSuccessListener listener)
        {
            if (IsSuccessful) StandIn.Post(() => listener.OnSuccess(Result));
            return this;
        }
    }

    public static class Tasks
    {
        public static Task ForResult(Java.Lang.Object result) => new Task(result, null);
    }
}
