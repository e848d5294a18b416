/*
 * Command with no verification or visitor behaviour.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Parsers.Atl;

public class AtlNullCommand : AtlCommand
{
    public override void Accept(AtlVisitor visitor) { }
    protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand) { }
}
