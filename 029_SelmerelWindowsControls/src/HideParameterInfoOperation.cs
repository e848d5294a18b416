/*
 * Marker operation; the auto-complete manager gives it a no-op invoker.
 */
namespace Selmerel.WindowsControls
{
	public class HideParameterInfoOperation : ILanguageOperation
	{
	}
}
