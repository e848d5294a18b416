/*
 * Wizard page for the source JSON file; CanMoveNext requires the base checks and a non-empty
 * FilePath on the item.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "JsonPage", Title = "Source JSON File",
		Tooltip = "Specify Json Source Information")]
	public class WizardPageFileJsonSourceWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType
		{
			get { return typeof (PageFileJsonSourceControlWPF); }
		}
		

		public override bool CanMoveNext
		{
			get
			{
				if (!base.CanMoveNext)
					return false;
							
				return IsLayoutOK();
			}
		}

		/// <summary>
		/// The editor control receives the new item before base.OnActionChanged runs.
		/// </summary>
		protected override void OnActionChanged()
		{
			(editorControl as PageFileJsonSourceControlWPF).Action = ItemData;
			base.OnActionChanged();
		}

		/// <summary>
		/// A non-JSON item and an empty FilePath both give false.
		/// </summary>
		private bool IsLayoutOK()
		{
			return !string.IsNullOrEmpty((ItemData as DataflowItemDataSourceJson)?.FilePath);
		}
	}
}
