/*
 * Common base for the securable-resource commands; it adds only the SecurableResource folder-name
 * constant.
 */
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
	internal abstract class CommandDebugSecurableResourceBase : DevCommandBase
	{
		protected const string folder = "SecurableResource";

		protected CommandDebugSecurableResourceBase()
		{
		}
	}
}
