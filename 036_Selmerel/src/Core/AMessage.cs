/*
 * Validation message of a row. ADataRow.CopyMessages turns it into a LogMessageInfo and parses
 * severity as LogMessageType.
 */
using System.Diagnostics;
using Selmerel.Core;

namespace Selmerel.Core;

[Serializable]
[DebuggerDisplay("{GetType().Name} {message}")]
public class AMessage
{
	public string column;
	public int columnIndex;

	public ErrorInfo errorInfo;

	public string message;
	public string severity;
}
