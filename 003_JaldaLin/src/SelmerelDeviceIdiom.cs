/*
 * Device idiom choices; Auto has value zero, so it is the default.
 */
namespace JaldaLin
{
    public enum SelmerelDeviceIdiom
    {
		Auto = 0,
		Phone = 1,
		Tablet = 2
	}
}
