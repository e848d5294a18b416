/*
 * Expander styled by the CollapsibleGroupBoxStyle resource, starting expanded.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.WindowsControls;

public class CollapsibleGroupBoxWPF : Expander
{
    public CollapsibleGroupBoxWPF()
    {
        Style = (Style)FindResource("CollapsibleGroupBoxStyle");
        IsExpanded = true;
    }
}
