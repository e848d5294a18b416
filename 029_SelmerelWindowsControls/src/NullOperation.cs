/*
 * Marker operation that the auto-complete manager filters out before choosing invokers.
 */
namespace Selmerel.WindowsControls
{
	public class NullOperation : ILanguageOperation
	{
	}
}
