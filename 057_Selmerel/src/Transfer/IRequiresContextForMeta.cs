/*
 * Holds the file context an implementer needs when building meta.
 */
using Selmerel.Core;
namespace Selmerel.Transfer
{
	public interface IRequiresContextForMeta
	{
		IFileContext FileContext { get; set; }
	}
}
