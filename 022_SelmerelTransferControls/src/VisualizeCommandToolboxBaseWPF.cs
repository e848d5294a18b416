/*
 * Base for visualization toolbar commands that send a script snippet to a chart control. A derived
 * command supplies CommandText; Perform passes it to RunScript on the control from
 * GetVisualizeControl, then calls the ModifyCommand hook. Helpers find command links by full name
 * to read their checked state or to enable and disable dependent commands. A separate combo-box
 * base finds its control through the IDE's DataVisualization dockable window.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.TransferControls.Data_Visualize;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.WrapperContainers.Commands;

namespace Selmerel.TransferControls;

public abstract class VisualizeCommandToolboxBaseWPF : PreviewCommandBase
{
    public VisualizeCommandToolboxBaseWPF()
    {
        Name = "VisualizeCommandToolboxBase";
        ToolbarImage = Selmerel.WindowsControls.IconManager.GetImage(Selmerel.Localization.Localizable.Images.TransferNew16);
        MenuImage = ToolbarImage;
    }

    /// <summary>
    /// Both overloads chain to the parameterless constructor for the name and images, but store the
    /// control in different properties; GetVisualizeControl reads only VisualizationControlBase.
    /// </summary>
    public VisualizeCommandToolboxBaseWPF(VisualizationControlBaseWPF dataVisualizationControl) : this()
    {
        VisualizationControlBase = dataVisualizationControl;
    }
    public VisualizeCommandToolboxBaseWPF(Data_Preview.DataPrepVisualizationControlWPF dataVisualizationControl) : this()
    {
        VisualizationControl = dataVisualizationControl;
    }

    protected VisualizationControlBaseWPF VisualizationControlBase { get; set; }

    protected Data_Preview.DataPrepVisualizationControlWPF VisualizationControl { get; set; }

    /// <summary>
    /// Enabled whenever a control is set, whether or not a run is active.
    /// </summary>
    public override bool Enabled => GetVisualizeControl() != null;

    protected override void Perform()
    {
        var dataVisualizationControl = GetVisualizeControl();

        if (dataVisualizationControl != null)
        {
            dataVisualizationControl.RunScript(CommandText);
        }

        // ModifyCommand runs even when no control was found.
        ModifyCommand();
    }

    protected abstract string CommandText { get; }

    protected virtual void ModifyCommand()
    {
    }

    /// <summary>
    /// Returns the Checked state of the first link whose command full name matches exactly, or
    /// false when none matches. Every link visited is cast to ISelmerelBarButtonLink, so a link of
    /// another type throws.
    /// </summary>
    protected bool IsCommandChecked(ISelmerelBarCommandLinkCollection commands, string name)
    {
        foreach (ISelmerelBarCommandLink item in commands)
        {
            var c = (ISelmerelBarButtonLink)item;
            if (c.Command.FullName.Equals(name))
            {
                return c.Command.Checked;
            }
        }
        return false;
    }
    
    /// <summary>
    /// For each name, every matching link's command gets the given Enabled value, so duplicate
    /// entries all change. Names with no match are ignored.
    /// </summary>
    protected void EnableDependentCommands(VisualizationControlBaseWPF control, bool value, string[] depedentCommands)
    {
        var commands = control.GetToolboxCommands();
        depedentCommands.ForEach(name =>
        {
            foreach (ISelmerelBarCommandLink item in commands)
            {
                var c = (ISelmerelBarButtonLink)item;
                if (c.Command.FullName.Equals(name))
                {
                    c.Command.Enabled = value;
                }
            }
        });
    }

    protected override VisualizationControlBaseWPF GetVisualizeControl()
    {
        return VisualizationControlBase;
    }

    /// <summary>
    /// Prefers the injected control; otherwise asks the IDE for the DataPrepVisualization window's
    /// inner control, and the as cast yields null when that control has another type.
    /// </summary>
    protected Data_Preview.DataPrepVisualizationControlWPF GetDataPrepVisualizeControlWPF()
    {
        return VisualizationControl ?? IdeManager.Instance.GetDockableWindowInnerControl("DataPrepVisualization") as Data_Preview.DataPrepVisualizationControlWPF;
    }
}

public abstract class VisualizeCommandToolboxComboBaseWPF : UiBarComboBoxCommand
{
	public VisualizeCommandToolboxComboBaseWPF(string category, string name, string text, int imageIndex = -1) : base(category, name, text, imageIndex)
	{
	}

	/// <summary>
	/// The direct cast throws InvalidCastException when the window holds a control of another type;
	/// a null control is returned as null.
	/// </summary>
	protected DataVisualizationControlWPF GetVisualizeControl()
	{
        return (DataVisualizationControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("DataVisualization");
	}
}
