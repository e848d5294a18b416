/*
 * Gives the Android resource designer class a name inside the app namespace through an empty
 * subclass.
 */
using _Microsoft.Android.Resource.Designer;

namespace JaldaLin;

public class Resource : _Microsoft.Android.Resource.Designer.Resource
{
	
}
