using System;
using Selmerel.Events.ErrorEvents;

namespace Selmerel.Core
{
	/// <summary>
	/// The abstract Reload method must be overridden to actually reload the object.
	/// </summary>
	/// <typeparam name="TValue"></typeparam>
	public abstract class CacheWithFileTimestamp<TValue> : Cache<string, TValue>
	{
		protected abstract TValue Reload(string filePath, IArchive archive, IFileContext context);

		protected CacheWithFileTimestamp() : base(JaldaLinContext.Comparers.CaseInsensitiveComparer)
		{
		}

		protected virtual bool IsStale(CacheEventArgs<string, TValue> args)
		{
			try
			{
				var filePath = new UriPath(args.Key);

				// ignore CP protocol
				if (filePath.IsCpProtocol)
				{
					return false;
				}

				var fileInfo = FilePath.GetFileInfo(args.Key);

				// if infocache contains the same timestamp, we dont need to reload
				if (CachedObjects.TryGetValue(args.Key, out var currentCacheItem) && fileInfo.LastWriteTime == currentCacheItem.FileModifiedOn)
				{
					return false;
				}

				return true;
			}
			catch (Exception ex) when (ex is UriFormatException or System.IO.IOException or ArgumentNullException)
			{
				JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(ex));
				// something went wrong while trying to determine the modified timestamp
				// lets not update the cache
				return false;
			}
		}

		protected sealed override void ReloadIfStale(CacheEventArgs<string, TValue> args, IArchive archive, IFileContext context)
		{
			if (!IsStale(args))	// not stale: no action to be taken
			{
				return;
			}

			var fileInfo = FilePath.GetFileInfo(args.Key);

			// if infocache contains the same timestamp, we dont need to reload
			if (CachedObjects.TryGetValue(args.Key, out var currentCacheItem) && fileInfo.LastWriteTime == currentCacheItem.FileModifiedOn)
			{
				return;
			}
			// stale - lets get a new value
			var newValue = Reload(args.Key, archive, context);

			args.FileLastModified = fileInfo.LastWriteTime;
			args.Value = newValue;
			args.ObjectReloaded = true;
		}
	}
}
