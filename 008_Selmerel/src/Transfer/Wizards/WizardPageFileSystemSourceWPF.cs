/*
 * Wizard page for a file system source that uses FileSystemSourceEditControlWPF as its editor. Its
 * CanMoveNext always returns true, so neither the editor nor the base page checks can stop the
 * wizard from advancing.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Sources_and_Destination_Editors;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "MapPage", Title = "File System Source Properties", Tooltip = "File System Source Properties")]
	public class WizardPageFileSystemSourceWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType
			=> typeof(FileSystemSourceEditControlWPF);

		protected FileSystemSourceEditControlWPF control => editorControl as FileSystemSourceEditControlWPF;

		public override bool CanMoveNext
		{
			get
			{
				return true;
			}
		}
	}
}
