using System;
using System.Threading;

namespace Selmerel.Core.Files
{
	/// <summary>
	/// Pooled connection. Close and Dispose return it to the shared pool rather than releasing
	/// resources.
	/// </summary>
	public class FSConnectionBase : DisposableBase, IFSConnection
	{
		public FSConnectionBase(FtpConnectInfo info)
		{
			ConnectInfo = info;
			

            var proxy = info.Proxy;
		}

        public FtpConnectInfo ConnectInfo { get; }
        public virtual bool ForceRefresh { get; set; } = false;
		public IFSProvider Provider { get; set; }
		public IFSProviderAsync ProviderAsync { get; set; }
		public string SharedConnectionName { get; set; }

		public FSConnectionType Type { get; set; }

        /// <summary>
        /// Counter guarding the pool return. Any value above zero means it was already returned.
        /// </summary>
        private long _AddedToPool = 0;

		public virtual void Open()
		{
		}

		/// <summary>
		/// Returns this instance to the pool. It must not be used afterwards, since another caller
		/// may take it.
		/// </summary>
		public void Close()
		{
			AddBackToPool();
		}

		/// <summary>
		/// Attempts to connect to the webservice specified in the current connection.
		/// Throws an exception if it fails to connect.
		/// </summary>
		public virtual void TestConnection()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Gets the url to be authorized.
		/// </summary>
		/// <returns>A string containing a url to authorize the user on.</returns>
		public virtual string GetAuthorizationURL()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Gets the access token used to authenticate the connection to the web service.
		/// </summary>
		/// <returns>Access token</returns>
		public virtual string GetAccessToken()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Returns the refresh token 
		/// </summary>
		/// <returns>A refresh token.</returns>
		public virtual string GetRefreshToken(string code)
		{
			throw new NotImplementedException();
		}

		private void AddBackToPool()
		{
			// Prevent adding into pool multiple times
			if (Interlocked.Increment(ref this._AddedToPool) != 1)
				return;

			FSProvider.AddToPool(this);
		}

        protected override void Dispose(bool disposing)
        {
            // Finalizer runs do nothing, so a connection is never pooled from a finalizer.
            if (!disposing) return;
            
            AddBackToPool();
            base.Dispose(true);
        }
    }
}
