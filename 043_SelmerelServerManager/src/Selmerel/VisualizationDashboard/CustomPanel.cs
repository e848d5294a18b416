/*
 * A Panel that does not scroll a focused child into view, because it returns the current display
 * location.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.VisualizationDashboard;


public class CustomPanel : Panel
{
    protected override Point ScrollToControl(Control activeControl)
    {
        return DisplayRectangle.Location;
    }
}
