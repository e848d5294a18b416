/*
 * Lists three theme choices: LightMode, ReportMinorMode and DarkMode.
 */
namespace Selmerel.IDE
{
	public enum VisualThemes
	{
		LightMode,
		ReportMinorMode,
		DarkMode,
	}
}
