/*
 * Base tree nodes for the data model browser. Name holds a node's committed label, and subclasses
 * override AssignImages and the edit hooks.
 */
using System.Windows.Forms;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
	public class BaseNode: TreeNode
	{
		public BaseNode(string text): base(text)
		{
			// Name starts equal to the label, and HandleBeforeEdit copies it back into Text before
			// an edit.
			Name = text;
		}
		
		public bool Renamable { get; set; }

		public virtual void AssignImages()
		{
		}

		public virtual void HandleBeforeEdit(NodeLabelEditEventArgs e)
		{
			Text = Name;
		}

		public virtual void HandleAfterEdit(NodeLabelEditEventArgs e)
		{
		}

		/// <summary>
		/// Returns a fixed image key for fact, dimension or aggregate types, and "General" for any
		/// other type.
		/// </summary>
		protected string GetImageKeyFromEntityType(DataModelEntityType entityType)
		{
			string imageKey;

			switch (entityType)
			{
				case DataModelEntityType.Fact:
					imageKey = "Fact";
					break;
				case DataModelEntityType.Dimension:
					imageKey = "Dimension";
					break;
				case DataModelEntityType.Aggregate:
					imageKey = "Aggregate";
					break;
				default:
					imageKey = "General";
					break;
			}

			return imageKey;
		}

		/// <summary>
		/// Takes its keys from localized strings and gives date and time dimensions their own keys.
		/// </summary>
		protected string GetImageKeyFromEntityType(DataModelEntityType entityType, DimensionType dimensionType)
		{
			string imageKey;

			switch (entityType)
			{
				case DataModelEntityType.Fact:
					imageKey = Strings.Fact;
					break;
				case DataModelEntityType.Dimension:
					{
						switch (dimensionType)
						{
							case DimensionType.Date:
								imageKey = Strings.DateDimension;
								break;
							case DimensionType.Time:
								imageKey = Strings.TimeDimension;
								break;
							default:
								imageKey = Strings.Dimension;
								break;
						}
					}

					break;
				case DataModelEntityType.Aggregate:
					imageKey = Strings.Aggregate;
					break;
				default:
					imageKey = Strings.General;
					break;
			}

			return imageKey;
		}
	}

	public class SettingsNode : BaseNode
	{
		public bool ExpandedState { get; set; } = true;
		public SettingsNode(string name, string imageKey): base(name)
		{
			ImageKey = SelectedImageKey = imageKey;
		}

		/// <summary>
		/// Expands only when ExpandedState is true, which is its default.
		/// </summary>
		public void HandleExpand()
		{
			if (ExpandedState)
				Expand();
		}
	}
}
