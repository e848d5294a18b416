/*
 * Abstract root of serializable flow document items; each instance gets a fresh UniqueId, and
 * XmlInclude lets XmlSerializer handle the listed derived types through base-typed references.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	[XmlInclude(typeof(FlowDocumentItemLink))]
	[XmlInclude(typeof(FlowDocumentItemMap))]
	[XmlInclude(typeof(FlowDiagramView))]
	[XmlInclude(typeof(ActionViewInfo))]
	[XmlInclude(typeof(PropertyChange))]
	[XmlInclude(typeof(FlowDocumentItemRelationship))]
	[Serializable]
	public abstract class FlowDocumentItemBase : IFlowDocumentItem, IHasUniqueId
	{
		/// <summary>
		/// XmlSerializer ShouldSerialize hook: it leaves out an empty id and the id of every map.
		/// </summary>
		public bool ShouldSerializeUniqueId()
		{
			return UniqueId != Guid.Empty && this is not FlowDocumentItemMap;
		}

		public virtual Guid UniqueId { get; set; } = Guid.NewGuid();
	}

	public abstract class FlowDocumentItemConnector : FlowDocumentItemBase
	{
	}

	public abstract class FlowDocumentItemObject : FlowDocumentItemBase
	{
	}
}
