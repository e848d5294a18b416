/*
 * Records one change to an MCP test sequence for observers: the kind of change, a description, and
 * the sequence before and after. BuildText renders the whole transaction, both sequences included,
 * as XML.
 */
using Selmerel.Core;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.DataTransfer;

[Serializable]
public class McpTestSequenceDocumentTransaction : DocumentTransactionBase
{
	public McpTestSequenceDocumentTransactionType ChangeType { get; }
	public McpTestSequence Before { get; }
	public McpTestSequence After { get; }

	/// <summary>
	/// Leaves ChangeType at its default value and both sequences null.
	/// </summary>
	public McpTestSequenceDocumentTransaction() { }
	
	public McpTestSequenceDocumentTransaction(McpTestSequenceDocumentTransactionType changeType, 
												string description, McpTestSequence before, 
												McpTestSequence after)
	{
		Description = description;
		ChangeType = changeType;
		Before = before;
		After = after;
	}

	public override void ToggleForUndo() { }

	public override string BuildText() 
	{
		// The text can be large, since it holds two full copies of the sequence.
		return XmlConverter.ClassObjectToXml(this);
	}
}
