using System;
using System.ComponentModel;

namespace Selmerel.Core
{
    /// <summary>
    /// Provides information about a DB call
    /// </summary>
    [Serializable]
	public class RestCallResponse
	{
		#region Properties

		/// <summary>
		/// Mimics 'NoData' response used by Ajax framework.
		/// </summary>
		[Browsable(false)]
		public bool IsVoid { get; set; }

		/// <summary>
		/// Indicates status of db call
		/// </summary>
		public HttpErrorCode ErrorCode
		{
			get { return _errorCode; }
			set { _errorCode = value; }
		}

		/// <summary>
		/// Gets a JSON format data from service
		/// </summary>
		public string ResponseData { get; set; }

		/// <summary>
		/// If there was an error in the operation, this property provides detailed error info
		/// </summary>
		[Browsable(false)]
		public ErrorInfo ErrorInfo { get; set; }

		/// <summary>
		/// Provides a response message
		/// </summary>
		public string Message { get; set; }

		/// <summary>
		/// GUID assigned to asynchronous call
		/// </summary>
		public Guid CallbackID { get; set; }

		/// <summary>
		/// Defaults to AOk, so a response that never sets ErrorCode reports success.
		/// </summary>
		private HttpErrorCode _errorCode = HttpErrorCode.AOk;

		#endregion
	}
}
