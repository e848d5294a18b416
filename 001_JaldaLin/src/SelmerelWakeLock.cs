/*
 * Wraps a partial wake lock that is created on the first Acquire and is not reference-counted, so
 * one Release undoes any number of Acquire calls; Release does nothing when the lock was never
 * created or is not held.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Application = Android.App.Application;

namespace JaldaLin
{
	public class SelmerelWakeLock
	{
		const string TAG = "Connection/SelmerelWakeLock";

		PowerManager.WakeLock _wakeLock;

		public void Acquire()
		{
			Logger.Info(TAG);

			if (_wakeLock is null)
			{
				var powMngr = (PowerManager) Application.Context.GetSystemService(Context.PowerService);
				_wakeLock = powMngr.NewWakeLock(WakeLockFlags.Partial, "selmerel_bluetooth_comm");
				_wakeLock.SetReferenceCounted(false);
			}

			_wakeLock.Acquire();
		}

		public void Release()
		{
			Logger.Info(TAG);

			if (_wakeLock is not null && _wakeLock.IsHeld)
			{
				_wakeLock.Release();
			}
		}
	}
}
