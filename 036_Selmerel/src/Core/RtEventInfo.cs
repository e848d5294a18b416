using System;

namespace Selmerel.Core
{
	[Serializable]
	public class RtEventInfo
	{
		public long EventId { get; set; }

		public string Status { get; set; }

		public ErrorInfo ErrorInfo { get; set; }

		public long SubscriberId { get; set; }

		public long ListenerId { get; set; }

		public DateTime Date { get; set; }

		public string AssignedServer { get; set; }

		/// <summary>
		/// The remote listener url that this event belongs to <see cref="ListenerId"/>
		/// </summary>
		public string Url { get; set; }

		public long Duration { get; set; }


		/// <summary>
		/// Values are dynamic depending on the event e.g. if its from server applications provides a list of applications 
		/// that were published using the NameValue structure
		/// </summary>
		public string Type { get; set; }

		/// <summary>
		/// Values are dynamic depending on the event e.g. if its from server applications provides a list of applications 
		/// that were published using the NameValue structure
		/// </summary>
		public byte[] Value { get; set; }

		/// <summary>
		/// The http method of the remote url
		/// </summary>
		public string Method { get; set; }

		/// <summary>
		/// The caller of the remote url's IP address 
		/// </summary>
		public string IP { get; set; }



		public string ContentType { get; set; }

		/// <summary>
		/// ErrorAsAstring and Error are separate strings that hold error text alongside ErrorInfo.
		/// </summary>
		public string ErrorAsAstring { get; set; }

		public DateTime DateForGraphs { get; set; }

		public string Error { get; set; }
	}
}
