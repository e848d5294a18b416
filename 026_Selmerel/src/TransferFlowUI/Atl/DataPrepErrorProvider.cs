/*
 * Places the dataprep error indicator at the left edge, four device-independent pixels after the
 * content before it.
 */
using System.Windows;

namespace Selmerel.TransferFlowUI.Atl;

public class DataPrepErrorProvider : UserInterface.WPF.ErrorProviderWPF
{
    public DataPrepErrorProvider()
    {
        HorizontalAlignment = HorizontalAlignment.Left;
        Margin = new Thickness(4, 0, 0, 0);
    }
}
