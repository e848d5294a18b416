/*
 * Registers the OutgoingPort and IncomingPort elements from its template in the bound
 * AiListElement's node data. Each key is PathString followed by "OutMap" or "InMap", and gets an
 * "overview" prefix when the control sits inside an Overview diagram. For example, Key "n1" and
 * Text "Name" give "n1.NameOutMap" or "overviewn1.NameOutMap". Registration runs both when the
 * data context changes and when the template is applied, so the ports are recorded whichever of
 * the two happens last.
 */
using System.Windows;
using System.Windows.Controls;
using Northwoods.GoXam;
using Selmerel.UserInterface.WPF;

namespace Selmerel.TransferFlowUI;

public class AiListElementPort:Control
{


    private Port RightPort;
    private Port LeftPort;

    public AiListElementPort()
    {
        DataContextChanged += TreeViewItemPort_DataContextChanged;
    }

    /// <summary>
    /// Ports are only known after the template has been applied; before that both fields are null
    /// and nothing is registered here.
    /// </summary>
    private void TreeViewItemPort_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (DataContext is AiListElement dataContext)
        {
            // The prefix gives the overview's copies of the ports keys of their own, separate from
            // the main diagram's.
            var overview = this.FindVisualParent<Northwoods.GoXam.Diagram>() is Overview ? "overview" : string.Empty;

            if (RightPort != null)
                dataContext.Data.AddToDictionary(overview + dataContext.PathString + "OutMap", RightPort);

            if (LeftPort != null)
                dataContext.Data.AddToDictionary(overview + dataContext.PathString + "InMap", LeftPort);
        }
    }

    /// <summary>
    /// The template parts are looked up first, so a data context that was set before the template
    /// existed still gets its ports registered.
    /// </summary>
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        RightPort = (Port)Template.FindName("OutgoingPort", this);
        LeftPort = (Port)Template.FindName("IncomingPort", this);

        if (DataContext is AiListElement dataContext)
        {

            var overview = this.FindVisualParent<Northwoods.GoXam.Diagram>() is Overview ? "overview" : string.Empty;

            if (RightPort != null)
                dataContext.Data.AddToDictionary(overview + dataContext.PathString + "OutMap", RightPort);

            if (LeftPort != null)
                dataContext.Data.AddToDictionary(overview + dataContext.PathString + "InMap", LeftPort);

        }

    }
}
