namespace Selmerel.Transfer.Dataflow
{
	/// <summary>
	///     The Passthru2 transformation: a passthrough whose skip, top and null-record options are
	///     held by <see cref="DataflowItemDataPassthrough" />.
	/// </summary>
	[FlowTemplateName("Passthru2")]
	public class DataflowItemDataPassthrough2 : DataflowItemDataPassthrough
	{
	}
}
