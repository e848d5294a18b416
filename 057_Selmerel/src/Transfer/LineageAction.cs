/*
 * Represents one flow action as a lineage node named by its document path and action name joined
 * with "||". It holds the action's template, shared-item path, lineage source text, subflow-input
 * flag and unique id. The constructor takes these from a FlowDocumentItemAction, and
 * CloneWithoutDependencies copies them without the dependency lists.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public class LineageAction : LineageItem, IHasUniqueId
	{
		/// <summary>
		/// XmlIgnore keeps this back reference out of serialization; neither constructor nor the
		/// clone sets it.
		/// </summary>
		[XmlIgnore]
		public LineageDocument Document { get; set; }
		public string ActionName { get; set; }
		public string DocumentName { get; set; }
		public string ActionTemplateName { get; set; }
		public string SharedActionPath { get; set; }
		public FlowActionTemplateType TemplateType { get; set; }
		public string LineageDataSource { get; set; }
		public bool IsSubflowInput { get; set; }
		public Guid UniqueId { get; set; }

		/// <summary>
		/// The clone gets fresh, empty Dependents and DependsOn lists from LineageItem and leaves
		/// Document null.
		/// </summary>
		public LineageAction CloneWithoutDependencies()
		{
			var clonedAction = new LineageAction
			{
				DocumentName = DocumentName,
				ActionName = ActionName,
				ActionTemplateName = ActionTemplateName,
				TemplateType = TemplateType,
				Name = Name,
				SharedActionPath = SharedActionPath,
				LineageDataSource = LineageDataSource,
				IsSubflowInput = IsSubflowInput,
				TemplateName = TemplateName,
				UniqueId = UniqueId
			};

			return clonedAction;
		}

		public LineageAction() { }

		public LineageAction(string documentPath, FlowDocumentItemAction action)
		{
			DocumentName = documentPath;
			ActionName = action.Name;
			ActionTemplateName = action.ActionTemplateName;
			SharedActionPath = action.SharedItemPath.RelativePath;
			Name = documentPath + "||" + action.Name;
			TemplateType = action.TemplateType;
			LineageDataSource = action.ItemData.GetLineageSourceInfo();
			IsSubflowInput = action.IsSubflowInputAction;

			//this occurs only in a case when it is migrated from a version before unique action id was introduced, where we need to assign a new one
			if (action.UniqueId == Guid.Empty)
				action.UniqueId = Guid.NewGuid();

			// The id is written back into the source action first, so the action and this node
			// carry the same value.
			UniqueId = action.UniqueId;
		}
	}
}
