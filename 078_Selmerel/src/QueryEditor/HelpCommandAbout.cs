/*
 * An always-enabled command that shows the about box when the command's Form is an IdeForm.
 * Otherwise it does nothing.
 */
using Selmerel.IDE.WPF;
using Selmerel.Localization;

namespace Selmerel.QueryEditor;

internal class HelpCommandAbout : QueryEditorCommandBase
{
	public HelpCommandAbout ()
	{
		Name = "About";
		Descriptor = Localizable.Commands.HelpCommandAbout;
	}
	
	#region CommandBase Properties

	public override bool Enabled => true;

	#endregion


	#region Command Perform

	protected override void Perform ()
	{
		(Form as IdeForm)?.ShowAboutBox();
	}

	#endregion
}
