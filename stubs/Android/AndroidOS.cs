// Stand-in for Mono.Android's Android.Runtime and Android.OS, written from the calls of JaldaLin's Android-only
// files. There is no phone on this host: Build reports the API level the app targets, Handler runs its callbacks on
// the .NET thread pool.
using System;
using System.Threading.Tasks;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    /// <summary>Marks a parameter whose int value the binding exposes as an enum.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Lollipop = 21,
        Q = 29,
        S = 31,
        VanillaIceCream = 35,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The API level the stand-in reports.</summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.VanillaIceCream;
        }
    }

    /// <summary>Posts runnables; the stand-in runs them on the thread pool after the delay.</summary>
    public class Handler : Java.Lang.Object
    {
        public bool PostDelayed(Java.Lang.IRunnable r, long delayMillis)
        {
            Task.Delay(TimeSpan.FromMilliseconds(delayMillis)).ContinueWith(_ => r.Run());
            return true;
        }
    }

    public sealed class ParcelUuid : Java.Lang.Object
    {
        private readonly Guid _uuid;

        private ParcelUuid(Guid uuid)
        {
            _uuid = uuid;
        }

        public static ParcelUuid FromString(string uuid) => new ParcelUuid(Guid.Parse(uuid));

        public override bool Equals(object obj) => obj is ParcelUuid other && other._uuid == _uuid;

        public override int GetHashCode() => _uuid.GetHashCode();

        public override string ToString() => _uuid.ToString();
    }

    [Flags]
    public enum WakeLockFlags
    {
        Partial = 1,
    }

    public class PowerManager : Java.Lang.Object
    {
        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock();

        /// <summary>Keeps the CPU awake while held; the stand-in only counts.</summary>
        public class WakeLock : Java.Lang.Object
        {
            private bool _referenceCounted = true;
            private int _count;

            public bool IsHeld => _count > 0;

            public void SetReferenceCounted(bool value) => _referenceCounted = value;

            public void Acquire()
            {
                _count = _referenceCounted ? _count + 1 : 1;
            }

            public void Release()
            {
                _count = _referenceCounted ? Math.Max(0, _count - 1) : 0;
            }
        }
    }
}
