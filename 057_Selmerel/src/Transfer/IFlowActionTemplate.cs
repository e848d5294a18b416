/*
 * Template describing an action kind: its name, prefix, categories, description, image, template
 * type, group and item data type. It adds flags for mapping groups, singletons, expansion, double
 * trees, toolbox display, deprecation and virtual data. GetEditorPages gives the page types that
 * edit it, and GetRenderer gives a tree renderer for given item data.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public interface IFlowActionTemplate : INamed, IVerifiable
	{
		string Name { get; set; }

		string NamePrefix { get; set; }

		string Category { get; set; }

		string DataFormatCategory { get; set; }

		string Description { get; set; }

		object Image { get; set; }

		FlowActionTemplateType TemplateType { get; set; }

		Selmerel.Localization.TagGroup GroupCategory { get; set; }

        System.Type ItemDataType { get; set; }

		bool HasMappingGroups { get; }

		bool IsSingletonAllowed { get; }

		bool IsDefaultExpanded { get; }

		bool IsDoubleTree { get; }

		bool IgnoreInputOutputNodes { get; }

		Selmerel.Core.NodeSizeInfo NodeSizeInfo { get; }

		bool ShowInToolbox { get; }

		bool IsDeprecated { get; set; }

		bool VirtualDataMode { get; set; }

		bool HideGeneralOptions { get; set; }

		bool HideConfigParamOptions { get; set; }

        System.Type[] GetEditorPages();

		ITreeRenderer GetRenderer(IFlowItemData itemData);
	}
}
