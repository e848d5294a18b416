/*
 * A ScrollView with no added behaviour, used for the overlay list.
 */
namespace JaldaLin;

public class CustomScrollView2 : ScrollView
{
	public CustomScrollView2()
	{

	}
}
