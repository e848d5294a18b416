/*
 * Pairs an integer value with a display caption for a list entry, and tests whether that value is
 * a single bit contained within a composite value.
 */
using System.Windows.Forms;

namespace Selmerel.WindowsControls
{
	public class FlagCheckedListBoxItem
	{
	    public int value;
	    public string caption;
	
	    public FlagCheckedListBoxItem(int v, string c)
	    {
	        value = v;
	        caption = c;
	    }
	
	    public bool IsFlag
	    {
	        get
	        {
	            // Clearing the lowest set bit leaves zero only for a single bit or zero, e.g. 4 &
	            // 3 = 0 but 6 & 5 = 4.
	            return ((value & (value - 1)) == 0);
	        }
	    }
	    public override string ToString()
	    {
	        return caption;
	    }
	    public bool IsMemberFlag(FlagCheckedListBoxItem composite)
	    {
	        return IsFlag && ((value & composite.value) == value);
	    }
	}
	
	
}
