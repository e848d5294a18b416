/*
 * Base for write commands. Verification reports an error when the previous command's meta has no
 * elements.
 */
namespace Selmerel.Parsers.Atl;

public abstract class AtlWriteCommand : AtlCommand
{
	protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
	{
		if (previousCommand.Meta.Elements.Count == 0)
		{
			script.AddError(TextRange, "There is no active dataset to write.");
		}
	}
}
