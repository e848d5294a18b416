/*
 * Two alert styles; Alert has value zero, so it is the default.
 */
namespace JaldaLin
{
    public enum SelmerelAlertStyle
    {
		Alert = 0,
		ActionSheet = 1

	}
}
