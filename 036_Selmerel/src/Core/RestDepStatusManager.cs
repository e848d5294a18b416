/*
 * Provides one shared instance, created lazily under a lock on first access, that carries the
 * IsDepModified flag; the flag itself is read and written without any locking.
 */
namespace Selmerel.Core
{
    public sealed class RestDepStatusManager
    {
        private static RestDepStatusManager CurrentInstance;

        private static readonly object InstanceLock = new object();

        private RestDepStatusManager()
        {
        }

        public static RestDepStatusManager Instance
        {
            get
            {
                lock (InstanceLock)
                {
                    if (CurrentInstance == null)
                    {
                        CurrentInstance = new RestDepStatusManager();
                    }
                }

                return CurrentInstance;
            }
        }

        public bool IsDepModified { get; set; }
    }
}
