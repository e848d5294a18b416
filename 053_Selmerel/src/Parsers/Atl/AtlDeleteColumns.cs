/*
 * Removes the selected columns from the dataset. BuildInfo takes the previous dataset's metadata,
 * drops those names and chains a new command info onto the previous one. OnVerify rejects
 * duplicated names and names that are absent from the previous command. Columns has no
 * initializer, so it must be assigned before Accept, BuildInfo or OnVerify run.
 */
using System.Linq;

namespace Selmerel.Parsers.Atl;

public class AtlDeleteColumns : AtlCommand
{
	public AtlSelectedColumns Columns { get; set; }
	
	public override void Accept(AtlVisitor visitor)
	{
		Columns.Accept(visitor);
		visitor.DeleteColumns(this);
	}
	
	public override bool ChangesMeta => true;

	public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
	{
		var columnNames = Columns.Nodes.Select(item => item.Name.Token);
		var newMeta = previousCommand.Dataset.Meta.RemoveElements(columnNames);
		return new AtlCommandInfo(this, new AtlDatasetInfo(previousCommand.Dataset, newMeta), previousCommand);
	}
	
	protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
	{
		// Duplicates are reported first so that a name listed twice is flagged on its own,
		// separate from the existence check.
		script.CheckForDuplicates(Columns.Nodes);
		script.VerifyElementsExist(Columns.Nodes, previousCommand);
	}
}
