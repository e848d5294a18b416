/*
 * Declares remoting types in System.Runtime.Remoting whose members do no work: lifetime service
 * and object lookup return null or default, Disconnect reports true, and Marshal and Unmarshal
 * return null.
 */
using System;

namespace System.Runtime.Remoting
{
	public class MarshalByRefObjectCore
	{
		public virtual object InitializeLifetimeService()
		{
			return null;
		}

		public virtual void Disconnect()
		{
		}

		public static T GetObject<T>(string url) => default(T);
	}


	public static class RemotingServices
	{
		public static bool Disconnect(MarshalByRefObjectCore obj) => true;
		public static ObjRef Marshal(MarshalByRefObjectCore Obj, string URI) => null;
		public static object Unmarshal(ObjRef objectRef) => null;
	}

	public class ObjRef { }

	public class TcpChannelController : IDisposable
	{
		public void Dispose()
		{
		}
	}

	/// <summary>
	/// Adds nothing beyond the three usual constructors, passing message and inner exception
	/// through to Exception.
	/// </summary>
	public class RemotingException : Exception
	{
		public RemotingException() { }
		public RemotingException(string message) : base(message) { }
		public RemotingException(string message, Exception innerException) : base(message, innerException) { }
	}


}
