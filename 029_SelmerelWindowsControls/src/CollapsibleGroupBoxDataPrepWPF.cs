/*
 * Collapsible group box that places its expand button on the left.
 */
namespace Selmerel.WindowsControls;

public class CollapsibleGroupBoxDataPrepWPF : SelmerelCollapsibleGroupBoxWPF
{
    public CollapsibleGroupBoxDataPrepWPF()
    {
        ExpandButtonPosition = ExpandButtonPosition.Left;
    }
}
