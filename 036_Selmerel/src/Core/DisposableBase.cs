/*
 * Provides two abstract bases for the dispose pattern. DisposableBase sends the first Dispose()
 * call into an overridable Dispose(bool) behind an interlocked counter and lets derived classes
 * check or reset that state. MarshalByRefDisposableBase does the same on top of
 * MarshalByRefObjectCore with a plain flag, calling Disconnect once before it marks itself
 * disposed.
 */
using System;
using System.Threading;

namespace Selmerel.Core
{
	[Serializable]
	public abstract class DisposableBase : IDisposable
	{
		// To detect redundant calls
		private int _Called;

		/// <summary>
		/// The counter keeps rising on repeated calls, so any value above zero means disposed.
		/// </summary>
		protected bool Disposed => _Called > 0;

		public void Dispose()
		{
			// Only call dispose if it has not been called before. Interlocked provides atomic
			// operations and protects against thread switching during this method.
			if (Interlocked.Increment(ref _Called) != 1)
				return;

			Dispose(true);
			// Suppressing finalization after Dispose(true) keeps the finalizer's Dispose(false)
			// from running for an object that was disposed explicitly.
			GC.SuppressFinalize(this);
		}

#pragma warning disable CA2213 // Disposable fields should be disposed
		~DisposableBase() => Dispose(false);
#pragma warning restore CA2213 // Disposable fields should be disposed

		// ==========================================================================
		protected void ThrowIfDisposed()
		{
			if (Disposed)
				throw new ObjectDisposedException(GetType().Name);
		}

		// ==========================================================================
		protected virtual void Dispose(bool disposing) {}

		// ==========================================================================
		//This method can be used to reset the dispose flag
		protected void ResetDispose() => _Called = 0;

		// ==========================================================================
		public bool IsDisposed => Disposed;
	}

#pragma warning disable CA1063 // Implement IDisposable Correctly
	public abstract class MarshalByRefDisposableBase : System.Runtime.Remoting.MarshalByRefObjectCore, IDisposable
	{
		private bool _disposed;

		public void Dispose()
		{
			GC.SuppressFinalize(this);
			Dispose(true);
		}

#pragma warning disable CA2213 // Disposable fields should be disposed
		~MarshalByRefDisposableBase() => Dispose(false);
#pragma warning restore CA2213 // Disposable fields should be disposed

		public override object InitializeLifetimeService() => null;

		protected virtual void Dispose(bool disposing)
		{
			// The flag turns later Dispose calls, including the finalizer's, into no-ops, so
			// Disconnect runs at most once per disposal.
			if (_disposed)
				return;

			Disconnect();

			_disposed = true;
		}
	}
#pragma warning restore CA1063 // Implement IDisposable Correctly
}
