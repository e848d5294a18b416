using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

/// <summary>
/// Base for single-transformation maps; GetPathUsage classifies a path against an optional Input
/// element of the display meta.
/// </summary>
public abstract class DataflowItemDataMapBase : DataflowItemDataWithDualMeta
{
	public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SingleTransformation;

	public virtual ObjectPath[] GetSourcePaths(NetInterpreter interpreter)
	{
		return ObjectPath.EmptyArray;
	}

	public virtual void BuildMetaObjects()
	{
	}

	public override MetaUsage GetPathUsage(ObjectPath path)
	{
		// With an Input element, Input itself and non-message paths under it are Both, paths
		// outside it are Outbound, and message paths under it are None; without one, every path is
		// Outbound.
		if (DisplayMeta.GetReferencedIndex("Input") >= 0)
		{
			var input = new ObjectPath(DisplayMeta, "Input");
			if(input == path||(input.IsAncestorOf(path)&& !IsMessagePath(path))) 
				return MetaUsage.Both;
			if (!input.IsAncestorOf(path)) 
				return MetaUsage.Outbound;
			
			return MetaUsage.None;
		}

		return MetaUsage.Outbound;
	}

}
