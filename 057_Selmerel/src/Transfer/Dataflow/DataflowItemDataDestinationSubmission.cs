using System;
using Selmerel.Localization;

using Selmerel.Transfer;
namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("SubmissionDest")]
public class DataflowItemDataDestinationSubmission : DataflowItemDataWithLayout
{
	public string Password;
	public string Token;
	public string Username;

	public string ConstructPost()
	{
		// Username gets ".com" appended, and both values are escaped before they go into the form
		// body.
		string result = "POST /token?Content-Type=application/x-www-form-urlencoded HTTP/1.1\r\nHost: localhost:62946\r\nCache-Control: no-cache\r\nContent-Type: application/x-www-form-urlencoded\r\n\r\ngrant_type=password&username=" + Uri.EscapeDataString(Username ?? "") + ".com&password=" + Uri.EscapeDataString(Password ?? "");
		return result;
	}
}
