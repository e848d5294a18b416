// Stand-in for the AndroidX bindings (AndroidX.Core.Content, AndroidX.Core.Location, AndroidX.Work), written from the
// calls of JaldaLin's Android-only files. There is no phone on this host: WorkManager has no instance and location
// is off.
using System;

namespace AndroidX.Core.Content
{
    public static class FileProvider
    {
        /// <summary>content://AUTHORITY/files/NAME for a file in the app's files directory.</summary>
        public static Android.Net.Uri GetUriForFile(Android.Content.Context context, string authority, Java.IO.File file) =>
            Android.Net.Uri.Parse($"content://{authority}/files/{Uri.EscapeDataString(System.IO.Path.GetFileName(file.ToString()))}");
    }
}

namespace AndroidX.Core.Location
{
    public static class LocationManagerCompat
    {
        /// <summary>Location is off when there is no location service.</summary>
        public static bool IsLocationEnabled(Android.Locations.LocationManager locationManager) => false;
    }
}

namespace AndroidX.Work
{
    public enum NetworkType
    {
        NotRequired = 0,
        Connected = 1,
    }

    public class Constraints : Java.Lang.Object
    {
        public NetworkType RequiredNetworkType { get; set; }
    }

    public class WorkerParameters : Java.Lang.Object
    {
    }

    public abstract class WorkRequest : Java.Lang.Object
    {
        public Constraints Constraints { get; protected set; }
    }

    public sealed class PeriodicWorkRequest : WorkRequest
    {
        private PeriodicWorkRequest()
        {
        }

        public Type WorkerType { get; private set; }
        public TimeSpan RepeatInterval { get; private set; }

        public sealed class Builder : Java.Lang.Object
        {
            private readonly PeriodicWorkRequest _request = new PeriodicWorkRequest();

            private Builder()
            {
            }

            public static Builder From<TWorker>(TimeSpan repeatInterval) where TWorker : ListenableWorker
            {
                var builder = new Builder();
                builder._request.WorkerType = typeof(TWorker);
                builder._request.RepeatInterval = repeatInterval;
                return builder;
            }

            public Builder SetConstraints(Constraints constraints)
            {
                _request.Constraints = constraints;
                return this;
            }

            public PeriodicWorkRequest Build() => _request;
        }
    }

    /// <summary>Schedules background work; no instance exists without an Android context.</summary>
    public sealed class WorkManager : Java.Lang.Object
    {
        private WorkManager()
        {
        }

        public static WorkManager GetInstance(Android.Content.Context context) =>
            throw new InvalidOperationException("WorkManager is not available: no Android host");

        public void CancelAllWork()
        {
        }

        public void Enqueue(WorkRequest request)
        {
        }
    }

    public abstract class ListenableWorker : Java.Lang.Object
    {
        protected ListenableWorker(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected ListenableWorker(Android.Content.Context appContext, WorkerParameters workerParams)
        {
            ApplicationContext = appContext;
        }

        public Android.Content.Context ApplicationContext { get; }

        public class Result : Java.Lang.Object
        {
            private Result(bool success)
            {
                Success = success;
            }

            public bool Success { get; }

            public static Result InvokeSuccess() => new Result(true);

            public static Result InvokeFailure() => new Result(false);
        }
    }

    public abstract class Worker : ListenableWorker
    {
        protected Worker(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected Worker(Android.Content.Context context, WorkerParameters workerParams) : base(context, workerParams)
        {
        }

        public abstract Result DoWork();
    }
}
