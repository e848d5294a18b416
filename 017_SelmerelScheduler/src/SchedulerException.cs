/*
 * Serializable scheduler error that passes its message and optional inner exception straight to
 * CPException.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Scheduler
{
	[Serializable]
	public class SchedulerException : CPException
	{
		public SchedulerException( string message )
			: base( message )
		{
		}
		public SchedulerException( string message, Exception innerException )
			: base( message, innerException )
		{
		}
	}
}
