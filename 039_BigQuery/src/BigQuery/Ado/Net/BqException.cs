/*
 * Provider exception type, so callers can catch these classes' failures as DbException, with
 * optional inner cause.
 */
using System;
using System.Data.Common;

namespace BigQuery.Ado.Net
{
	public class BqException : DbException
	{
		public BqException(string message)
			: base(message)
		{
		}
        
		public BqException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
