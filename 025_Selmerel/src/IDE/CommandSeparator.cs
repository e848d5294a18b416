/*
 * A command whose only setup is the fixed name Separator.
 */
namespace Selmerel.IDE;

public class CommandSeparator:CommandBaseWPF
{
	public CommandSeparator()
	{
		Name = "Separator";
	}
}
