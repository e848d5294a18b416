// Stand-in for Mono.Android's Android.Content, Android.Content.PM and Android.App, written from the calls of JaldaLin's
// Android-only files. There is no phone on this host: the application context offers one system service, Wi-Fi, on
// which the phone is not connected (GetSystemService returns null for the others), no activity is current, and no
// broadcast is ever sent.
using System;
using System.Collections.Generic;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        NewTask = 0x10000000,
    }

    public enum FileCreationMode
    {
        Private = 0,
    }

    public class Context : Java.Lang.Object
    {
        public const string BluetoothService = "bluetooth";
        public const string ConnectivityService = "connectivity";
        public const string DownloadService = "download";
        public const string LocationService = "location";
        public const string PowerService = "power";
        public const string WifiService = "wifi";

        /// <summary>The Wi-Fi service, of a phone that is not on Wi-Fi; no other system service runs on this host.</summary>
        public virtual Java.Lang.Object GetSystemService(string name) => name == WifiService ? new Android.Net.Wifi.WifiManager() : null;

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();

        /// <summary>No activity can be started on this host.</summary>
        public virtual void StartActivity(Intent intent)
        {
            throw new InvalidOperationException("no activity can be started: no Android host");
        }

        /// <summary>Registers a receiver; the host sends no broadcasts, so it is never called.</summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => null;
    }

    public class ContentResolver : Java.Lang.Object
    {
        /// <summary>Opens a file:// uri from the file system; no content provider runs on this host.</summary>
        public System.IO.Stream OpenInputStream(Android.Net.Uri uri)
        {
            var u = new System.Uri(uri.ToString());
            if (!u.IsFile)
                throw new Java.IO.IOException("no content provider for " + uri);

            return System.IO.File.OpenRead(u.LocalPath);
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }

    public class IntentFilter : Java.Lang.Object
    {
        private readonly List<string> _actions = new List<string>();

        public void AddAction(string action) => _actions.Add(action);
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ExtraText = "android.intent.extra.TEXT";

        private readonly Dictionary<string, object> _extras = new Dictionary<string, object>();
        private ActivityFlags _flags;

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; set; }
        public string Type { get; private set; }
        public Android.Net.Uri Data { get; private set; }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent("android.intent.action.CHOOSER");
            chooser._extras["android.intent.extra.INTENT"] = target;
            chooser._extras["android.intent.extra.TITLE"] = title;
            return chooser;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            _flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            _extras[name] = value;
            return this;
        }

        public long GetLongExtra(string name, long defaultValue) =>
            _extras.TryGetValue(name, out object v) && v is long l ? l : defaultValue;

        public int GetIntExtra(string name, int defaultValue) =>
            _extras.TryGetValue(name, out object v) && v is int i ? i : defaultValue;

        public short GetShortExtra(string name, short defaultValue) =>
            _extras.TryGetValue(name, out object v) && v is short s ? s : defaultValue;

        public Java.Lang.Object GetParcelableExtra(string name) =>
            _extras.TryGetValue(name, out object v) ? v as Java.Lang.Object : null;
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public class ClipData : Java.Lang.Object
    {
        private ClipData(string label, string text)
        {
            Label = label;
            Text = text;
        }

        public string Label { get; }
        public string Text { get; }

        public static ClipData NewPlainText(string label, string text) => new ClipData(label, text);
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Portrait = 1,
        User = 2,
    }
}

namespace Android.App
{
    public class Application : Android.Content.Context
    {
        /// <summary>The application context; on this host it offers only the Wi-Fi service.</summary>
        public static Android.Content.Context Context { get; } = new Application();
    }

    public class Activity : Android.Content.Context
    {
        public Android.Content.PM.ScreenOrientation RequestedOrientation { get; set; }

        public Java.IO.File FilesDir { get; set; }

        public Java.IO.File GetExternalFilesDir(string type) => null;

        public System.IO.Stream OpenFileOutput(string name, Android.Content.FileCreationMode mode) =>
            System.IO.File.Create(System.IO.Path.Combine(FilesDir.ToString(), name));
    }

    /// <summary>A dialog window; with no activity on this host it cannot be shown.</summary>
    public class AlertDialog : Java.Lang.Object
    {
        private AlertDialog(Android.Content.Context context)
        {
            Context = context;
        }

        public Android.Content.Context Context { get; }
        public bool IsShowing { get; private set; }

        public void Show()
        {
            if (!(Context is Activity))
                throw new InvalidOperationException("no window to show the dialog in: no Android activity");

            IsShowing = true;
        }

        public void Dismiss() => IsShowing = false;

        public class Builder : Java.Lang.Object
        {
            private readonly Android.Content.Context _context;

            public Builder(Android.Content.Context context)
            {
                _context = context;
            }

            public string Title { get; private set; }
            public string Message { get; private set; }
            public string[] Items { get; private set; }
            public bool Cancelable { get; private set; } = true;
            public Dictionary<int, (string Text, EventHandler<Android.Content.DialogClickEventArgs> Handler)> Buttons { get; } =
                new Dictionary<int, (string, EventHandler<Android.Content.DialogClickEventArgs>)>();

            public Builder SetTitle(string title)
            {
                Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                Message = message;
                return this;
            }

            public Builder SetItems(string[] items, EventHandler<Android.Content.DialogClickEventArgs> handler)
            {
                Items = items;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<Android.Content.DialogClickEventArgs> handler)
            {
                Buttons[-1] = (text, handler);
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<Android.Content.DialogClickEventArgs> handler)
            {
                Buttons[-2] = (text, handler);
                return this;
            }

            public Builder SetNeutralButton(string text, EventHandler<Android.Content.DialogClickEventArgs> handler)
            {
                Buttons[-3] = (text, handler);
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                Cancelable = cancelable;
                return this;
            }

            public AlertDialog Create() => new AlertDialog(_context);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
    }

    [Flags]
    public enum DownloadStatus
    {
        Pending = 1,
        Running = 2,
        Paused = 4,
        Successful = 8,
        Failed = 16,
    }

    public enum DownloadError
    {
        Unknown = 1000,
        FileError = 1001,
        UnhandledHttpCode = 1002,
        HttpDataError = 1004,
        TooManyRedirects = 1005,
        InsufficientSpace = 1006,
        DeviceNotFound = 1007,
        CannotResume = 1008,
        FileAlreadyExists = 1009,
    }

    public enum DownloadPausedReason
    {
        WaitingToRetry = 1,
        WaitingForNetwork = 2,
        QueuedForWifi = 3,
        Unknown = 4,
    }

    public enum DownloadVisibility
    {
        Visible = 0,
        VisibleNotifyCompleted = 1,
        Hidden = 2,
    }

    /// <summary>The system download service. No instance exists on this host (Context.GetSystemService returns
    /// null); the members keep the binding's shape.</summary>
    public class DownloadManager : Java.Lang.Object
    {
        public const string ActionDownloadComplete = "android.intent.action.DOWNLOAD_COMPLETE";
        public const string ColumnId = "_id";
        public const string ColumnUri = "uri";
        public const string ColumnStatus = "status";
        public const string ColumnReason = "reason";
        public const string ColumnLocalUri = "local_uri";
        public const string ColumnTotalSize = "total_size";
        public const string ColumnBytesDownloadedSoFar = "bytes_so_far";

        private DownloadManager()
        {
        }

        public long Enqueue(Request request) => throw new InvalidOperationException("no download service: no Android host");

        public int Remove(params long[] ids) => 0;

        public Android.Database.ICursor InvokeQuery(Query query) => null;

        public class Request : Java.Lang.Object
        {
            public Request(Android.Net.Uri uri)
            {
                Uri = uri;
            }

            public Android.Net.Uri Uri { get; }
            public Android.Net.Uri DestinationUri { get; private set; }
            public bool VisibleInDownloadsUi { get; private set; } = true;
            public bool AllowedOverMetered { get; private set; } = true;
            public DownloadVisibility NotificationVisibility { get; private set; }

            public Request SetDestinationUri(Android.Net.Uri uri)
            {
                DestinationUri = uri;
                return this;
            }

            public Request SetVisibleInDownloadsUi(bool isVisible)
            {
                VisibleInDownloadsUi = isVisible;
                return this;
            }

            public Request SetAllowedOverMetered(bool allow)
            {
                AllowedOverMetered = allow;
                return this;
            }

            public Request SetNotificationVisibility(DownloadVisibility visibility)
            {
                NotificationVisibility = visibility;
                return this;
            }
        }

        public class Query : Java.Lang.Object
        {
            public DownloadStatus? StatusFilter { get; private set; }
            public long[] IdFilter { get; private set; }

            public Query SetFilterByStatus(DownloadStatus flags)
            {
                StatusFilter = flags;
                return this;
            }

            public Query SetFilterById(params long[] ids)
            {
                IdFilter = ids;
                return this;
            }
        }
    }
}
