/*
 * Builds and caches the inbound, outbound and display metadata of a plugin action from its
 * InboundType and OutboundType. The three caches are cleared on rename and on modification, so
 * they are rebuilt with the current name and types. When both types are set and differ, the
 * inbound and outbound meta are each wrapped in a container named after the action, and
 * DisplayMeta combines their first referenced entries as Input and Output.
 */
using Selmerel.Core;
using System;
using System.Xml.Serialization;

namespace Selmerel.Transfer.Plugin;

/// <summary>
/// Intermediate class between PluginActionBase and plugin action classes
/// that adds inbound and outbound type handling.
/// </summary>
public abstract class PluginActionWithTypes : PluginActionBase, IFlowItemDataWithTypes, ICreatesProcessor
{
	/// <summary>
	/// Null means the meta has not been built since the last reset.
	/// </summary>
	private IMetaObject _DisplayMeta, _InboundMeta, _OutboundMeta;

    public abstract IProcessor CreateProcessor(DataflowRuntimeContext context);

    protected override void OnRenamed(string oldName, string newName)
	{
		base.OnRenamed(oldName, newName);   
		_DisplayMeta = _InboundMeta = _OutboundMeta = null;
	}

	public bool SupportsTreeLayout
	{
		get { return true; }
	}

	[XmlIgnore]
	public IMetaObject InboundMeta
	{
		get
		{
			if (_InboundMeta == null && InboundType != null)
			{
				var inbound = NetMetaCache.GetMeta(InboundType, Name);
				// With distinct inbound and outbound types, the inbound meta is wrapped in a
				// container named after the action.
				if (OutboundType == null || OutboundType == InboundType)
				{
					_InboundMeta = inbound;
				}
				else
				{
					var displayMeta = new NetMetaObject { Name = Name };
					displayMeta.Referenced.Add(inbound);
					_InboundMeta = displayMeta;
				}
			}
			return _InboundMeta;
		}
	}

	[XmlIgnore]
	public IMetaObject OutboundMeta
	{
		get
		{
			if (_OutboundMeta == null && OutboundType != null)
			{
				var outbound = NetMetaCache.GetMeta(OutboundType, Name);
				if (InboundType == null || OutboundType == InboundType)
				{
					_OutboundMeta = outbound;
				}
				else
				{
					var displayMeta = new NetMetaObject { Name = Name };
					displayMeta.Referenced.Add(outbound);
					_OutboundMeta = displayMeta;
				}
			}
			return _OutboundMeta;
		}
	}

	public IMetaObject DisplayMeta
	{
		get
		{
			if (_DisplayMeta == null)
			{
				if (InboundType != null && OutboundType != null && InboundType == OutboundType)
				{
					// With the same type on both sides, the display is that type's meta itself,
					// not a wrapper.
					_DisplayMeta = NetMetaCache.GetMeta(InboundType, Name);
				}
				else if (InboundType != null && OutboundType != null)
				{
					var meta = new MetaObject { Name = Name };
					// Uses InboundMeta and OutboundMeta here; when the types differ each wraps
					// its type's meta as the first referenced item.
					meta.Referenced.Add(MetaObjectBuilder.Build(InboundMeta.GetReferencedAt(0), "Input", true));
					meta.Referenced.Add(MetaObjectBuilder.Build(OutboundMeta.GetReferencedAt(0), "Output", true));
					_DisplayMeta = meta;
				}
				else if (InboundType != null)
				{
					// With only one type set, the display reuses that side's meta, which is then
					// unwrapped.
					_DisplayMeta = InboundMeta;
				}
				else if (OutboundType != null)
				{
					_DisplayMeta = OutboundMeta;
				}
			}
			return _DisplayMeta;
		}
	}

	public override void ActionModified(DesignerContext context)
	{
		base.ActionModified(context);
		_DisplayMeta = _InboundMeta = _OutboundMeta = null;
	}

	[XmlIgnore]
	public virtual Type InboundType { get; set; }
	[XmlIgnore]
	public virtual Type OutboundType { get; set; }

	public MetaUsage GetPathUsage(string objectPath)
	{
		return FlowItemDataExtensionMethods.GetPathUsage(this, objectPath);
	}
}
