/*
 * Represents one row of the ApiPublishingTrace table. All constructors chain to the six-argument
 * one. That constructor copies request id, method and URL from RtLogsContext, stores the enum
 * values as their description strings, takes the server name from TenantContext and stamps the
 * current local time. The shorter overloads supply the missing values: severity Error, event
 * VerificationError and file trace level Action. GetPropertiesInfo returns the public declared
 * instance properties, which both trace writers use as their column list, so adding a public
 * property adds an inserted column.
 */
using System.Reflection;

namespace Selmerel.Core
{
	[PersistableTable("ApiPublishingTrace")]
	public class TraceItemRt
	{
		/// <summary>
		/// The message type is mapped to a severity, and the verification message's Name becomes
		/// ActionName.
		/// </summary>
		public TraceItemRt(RtLogsContext context, VerificationMessage messageObj)
			: this(context, AppMessage.GetTraceSeverity(messageObj.MessageType), TraceEvent.VerificationError, FileTraceLevel.Action, messageObj.Message, messageObj.Name)
		{

		}

		/// <summary>
		/// Chains through the severity overload with an empty action name.
		/// </summary>
		public TraceItemRt(RtLogsContext context, TraceSeverity severity, string message)
			: this(context, severity, message, string.Empty)
		{

		}

		public TraceItemRt(RtLogsContext context, TraceEvent traceEvent, string message)
			: this(context, traceEvent, message, string.Empty)
		{

		}

		/// <summary>
		/// Severity is fixed to Error whenever an event is given without a severity.
		/// </summary>
		public TraceItemRt(RtLogsContext context, TraceEvent traceEvent, string message, string actionName)
			: this(context, TraceSeverity.Error, traceEvent, FileTraceLevel.Action, message, actionName)
		{
		}

		public TraceItemRt(RtLogsContext context, TraceSeverity severity, string message, string actionName)
			: this(context, severity, TraceEvent.VerificationError, FileTraceLevel.Action, message, actionName)
		{
		}

		public TraceItemRt(RtLogsContext context, TraceSeverity severity, TraceEvent traceEvent,
			FileTraceLevel fileTraceLevel, string message, string actionName)
		{
			RequestId = context.RequestId;
			Method = context.Method;
			Url = context.Resource;
			Severity = severity.GetDescription();
			ServerName = TenantContext.TenantName;
			ActionName = actionName;
			TraceEventRt = traceEvent.GetDescription();
			Message = message;
			FileTraceLevelRt = fileTraceLevel.GetDescription();
			// Uses local time, not UTC.
			CreateDtTm = DateTime.Now;
		}

		[PersistableColumn]
		public long RequestId { get; set; }

		[PersistableColumn]
		public string ServerName { get; set; }

		[PersistableColumn]
		public string Method { get; set; }

		[PersistableColumn]
		public string Url { get; set; }

		[PersistableColumn]
		public string Message { get; set; }

		[PersistableColumn]
		public string ActionName { get; set; }

		[PersistableColumn]
		public DateTime CreateDtTm { get; set; }

		[PersistableColumn]
		public string TraceEventRt { get; set; }

		[PersistableColumn]
		public string FileTraceLevelRt { get; set; }

		[PersistableColumn]
		public string Severity { get; set; }

		internal static PropertyInfo[] GetPropertiesInfo()
		{
			// DeclaredOnly keeps properties inherited from base types out of the column list.
			return typeof(TraceItemRt).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
		}
	}
}
