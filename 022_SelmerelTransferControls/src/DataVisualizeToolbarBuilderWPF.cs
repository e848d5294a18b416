using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.Visualization;
using Selmerel.TransferControls.Data_Preview;
using Selmerel.TransferControls.Data_Visualize;

namespace Selmerel.TransferControls;

/// <summary>
/// Builds toolbars for chart views. The PlotProperties constructor feeds BuildVisualizationToolbox;
/// the PlotType constructor feeds the DataPrep builders. Each builder reads only the fields its
/// constructor sets.
/// </summary>
public class DataVisualizeToolbarBuilderWPF : ToolBarBuilderBase
{
    private readonly PlotPropertiesBase PlotProperties;

    private readonly string PlotType;

    private readonly VisualizationControlBaseWPF VisualizationControl;

    private readonly DataPrepVisualizationControlWPF VisualizationControlDataPrep;

    /// <summary>
    /// With this constructor every field stays null, so BuildVisualizationToolbox returns without
    /// adding anything and the DataPrep builders add only their fixed commands.
    /// </summary>
    public DataVisualizeToolbarBuilderWPF()
    {
    }

    public void BuildVisualizationToolbox(ISelmerelToolBar toolBar)
    {
        // Instances made by the PlotType or parameterless constructor have no PlotProperties, and
        // the Add* helpers below dereference it, so this guard stops a null dereference.
        if (PlotProperties == null)
        {
            return;
        }

        var selmerelBarManager = IdeManager.BarManager;

        // Tree Dataset commands
        AddTreeDatasetCommands(toolBar, selmerelBarManager);

        // Image plots get no refresh command; they use the image zoom in and zoom out commands
        // added below.
        if (PlotProperties is not ImageFileProperties)
        {
            AddLink(toolBar.CommandLinks, new VisualizeCommandRefreshWPF(VisualizationControl), false, selmerelBarManager);
        }
        
        // Legends commands
        AddLegendCommands(toolBar, selmerelBarManager);

        // Scaling commands
        AddScalingCommands(toolBar, selmerelBarManager);

        // Zoom commands
        AddZoomCommands(toolBar, selmerelBarManager);

        // Image Zoom commands
        AddImageZoomCommands(toolBar, selmerelBarManager);

        // Axis Label commands
        AddAxisLabelCommands(toolBar, selmerelBarManager);

        // Plot specific commands
        AddPlotSpecificCommands(toolBar, selmerelBarManager);
        
        // The bar manager is assigned after every link is added, so the toolbar receives the links
        // and their manager together.
        toolBar.BarManager = selmerelBarManager;

    }


    public DataVisualizeToolbarBuilderWPF(PlotPropertiesBase PlotProperties, VisualizationControlBaseWPF VisualizationControlBase)
    {
        this.PlotProperties = PlotProperties;
        VisualizationControl = VisualizationControlBase;
    }

    public DataVisualizeToolbarBuilderWPF(string PlotType, DataPrepVisualizationControlWPF DataVisualizationControl)
    {
        this.PlotType = PlotType;
        VisualizationControlDataPrep = DataVisualizationControl;
    }
    
    /// <summary>
    /// Plot-specific commands (plot labels, data labels, trend line) are added only when this is
    /// true.
    /// </summary>
    public bool ShowConfigurableCommands { get; set; }

    // This method builds the toolbar for data visualization.
    public void BuildVisualizeToolbar(ISelmerelToolBar toolBar)
    {
        // Initializes barManager to the bar manager of the IDE.
        var barManager = IdeManager.BarManager;

        // Initializes textBoxWithLabelCommand.
        var textBoxWithLabelCommand = new ToolBarLabelCommand("DataVisualization", "VisualizeLabel",
            Localizable.Menu.SourceRecordCount, -1)
        {
            ToolTipText = Localizable.Menu.SourceRecordCountWarning,
            ToolTipEnabled = true
        };

        // Creates a command link from textBoxWithLabelCommand and adds it to toolBar's CommandLinks.
        toolBar.CommandLinks.Add(textBoxWithLabelCommand.CreateCommandLink());

        // Gets the BarTextBoxCommandInstance link and adds it to toolBar's CommandLinks.
        var textBoxCommand = BarTextBoxCommandInstance.GetInstance();
        // This instance comes from GetInstance rather than being newly created, so the same link
        // may be placed on more than one toolbar.
        toolBar.CommandLinks.Add(textBoxCommand);

        // The stop command is added by type, so no particular visualization control is passed to
        // it.
        AddLink(toolBar.CommandLinks, typeof(VisualizeCommandStopWPF), false, barManager);

        toolBar.BarManager = barManager;
    }

    // This method builds the toolbar for displaying data visualization in DataPrep.
    public void BuildDataPrepVisualizeToolbar(ISelmerelToolBar toolBar)
    {
        // Initializes barManager to a new BarManager.
        var barManager = BaseControlFactory.CreateBarManager();

        AddLink(toolBar.CommandLinks, typeof(VisualizeCommandGlobalViewWPF), false, barManager);
        AddLink(toolBar.CommandLinks, typeof(VisualizeCommandExpandViewWPF), false, barManager);
        AddLink(toolBar.CommandLinks, typeof(VisualizeCommandRefreshDataPrepWPF), false, barManager);

        // With no plot type only the three fixed commands are shown, but the bar manager must
        // still be assigned before returning.
        if (string.IsNullOrEmpty(PlotType))
        {
            toolBar.BarManager = barManager;
            return;
        }

        // In case of Bar plot, this method adds Bar Line and Data Label commands by calling AddLink, else does nothing.
        AddBarLineCommands(toolBar, barManager);
        
        // In case of Histogram, this method adds Data Label commands, else does nothing.
        AddHistogramCommands(toolBar, barManager);

        // In case of StackedBarDataPrep, this method adds Stack Tile commands, else does nothing.
        AddStackTileCommands(toolBar, barManager);

        toolBar.BarManager = barManager;
    }

    // This method builds the toolbar for displaying expanded data visualization in DataPrep.
    public void BuildDataPrepExpandedVisualizeToolbar(ISelmerelToolBar toolBar)
    {
        var barManager = BaseControlFactory.CreateBarManager();
        AddLink(toolBar.CommandLinks, typeof(VisualizeCommandRefreshDataPrepWPF), false, barManager);

        if (string.IsNullOrEmpty(PlotType))
        {
            toolBar.BarManager = barManager;
            return;
        }

        // In case of Bar plot, this method adds Bar Line and Data Label commands by calling AddLink, else does nothing.
        AddBarLineCommands(toolBar, barManager);
        
        // In case of StackedBarDataPrep, this method adds Stack Tile commands, else does nothing.
        AddStackTileCommands(toolBar, barManager);

        toolBar.BarManager = barManager;
    }

    private void AddBarLineCommands(ISelmerelToolBar toolBar, ISelmerelBarManager barManager)
    {
        // PlotType is compared against enum member names, so it must hold the exact name text, for
        // example "Bar".
        if (PlotType == nameof(Selmerel.Visualization.PlotType.Bar))
        {
            // The boolean argument to AddLink differs between these two links (true then false),
            // so the same command can receive a different flag depending on the plot type.
            AddLink(toolBar.CommandLinks, 
                new VisualizeCommandToggleBarLineWPF(VisualizationControlDataPrep), 
                true, 
                barManager);
            
            AddLink(toolBar.CommandLinks, 
                new VisualizeCommandToggleDataLabelsDataPrepWPF(VisualizationControlDataPrep), 
                false, 
                barManager);
        }
    }
    
    private void AddHistogramCommands(ISelmerelToolBar toolBar, ISelmerelBarManager barManager)
    {
        if (PlotType == nameof(Selmerel.Visualization.PlotType.Histogram))
        {
                AddLink(toolBar.CommandLinks, 
                    new VisualizeCommandToggleDataLabelsDataPrepWPF(VisualizationControlDataPrep), 
                    true, 
                    barManager);
        }
    }

    private void AddStackTileCommands(ISelmerelToolBar toolBar, ISelmerelBarManager barManager)
    {
        // Stacked bars get both stack tile and data label toggles, with the data label link passed
        // true here instead of false as for Bar.
        if (PlotType == nameof(Selmerel.Visualization.PlotType.StackedBarDataPrep))
        {
            AddLink(toolBar.CommandLinks, 
                new VisualizeCommandToggleStackTileWPF(VisualizationControlDataPrep), 
                false, 
                barManager);
            
            AddLink(toolBar.CommandLinks, 
                new VisualizeCommandToggleDataLabelsDataPrepWPF(VisualizationControlDataPrep), 
                true, 
                barManager);
        }
    }

    // This method adds commands related to tree dataset visualization to the toolbar.
    private void AddTreeDatasetCommands(ISelmerelToolBar toolBar, ISelmerelBarManager barManager)
    {
        // If the PlotProperties are of type ISupportsTreeDataset, then the VisualizeCommandMoveBackWPF is added to the toolbar, else does nothing.
        if (PlotProperties is ISupportsTreeDataset)
        {
            AddLink(toolBar.CommandLinks, new VisualizeCommandMoveBackWPF(VisualizationControl), false, barManager);
        }
    }

    // This method adds commands related to legends to the toolbar.
    private void AddLegendCommands(ISelmerelToolBar toolBar, ISelmerelBarManager barManager)
    {
        // If PlotProperties support legends, then all three commands are added to the toolbar.
        if (PlotProperties.SupportsLegends)
        {
            AddLink(toolBar.CommandLinks, new VisualizeCommandToggleLegendsWPF(VisualizationControl), true, barManager);

            // Adds a link.
            AddLink(toolBar.CommandLinks, new VisualizeCommandSelectAllLegendsWPF(VisualizationControl), false, barManager);

            // Adds a link.
            AddLink(toolBar.CommandLinks, new VisualizeCommandUnselectAllLegendsWPF(VisualizationControl), false, barManager);
            
        }
    }

    // This method adds the Scaling command to the Toolbar.
    private void AddScalingCommands(ISelmerelToolBar toolBar, ISelmerelBarManager barManager)
    {
        // If the PlotProperties support scaling, then VisualizeCommandScaleAxesWPF is added to the toolbar, else does nothing.
        if (PlotProperties.SupportsScaling)
        {
            AddLink(toolBar.CommandLinks, new VisualizeCommandScaleAxesWPF(VisualizationControl), true, barManager);
        }
    }

    // This method adds the Data Zoom command to the toolbar.
    private void AddZoomCommands(ISelmerelToolBar toolBar, ISelmerelBarManager barManager)
    {
        // If the PlotProperties support data zoom, VisualizeCommandToggleZoomWPF is added to the toolbar, otherwise does nothing.
        if (PlotProperties.SupportsDataZoom)
        {
            AddLink(toolBar.CommandLinks, new VisualizeCommandToggleZoomWPF(VisualizationControl), true, barManager);
            
        }
    }

    private void AddImageZoomCommands(ISelmerelToolBar toolBar, ISelmerelBarManager barManager)
    {
        // Image zoom is chosen by plot type rather than by a Supports* flag like the other groups.
        if (PlotProperties.plotType == Selmerel.Visualization.PlotType.ImageFile)
        {
            AddLink(toolBar.CommandLinks, new VisualizeCommandToggleZoomInWPF(VisualizationControl), true, barManager);
            
            AddLink(toolBar.CommandLinks, new VisualizeCommandToggleZoomOutWPF(VisualizationControl), true, barManager);
        }
    }

    // Adds links for Axis Label commands to the toolbar
    private void AddAxisLabelCommands(ISelmerelToolBar toolBar, ISelmerelBarManager barManager)
    {
        // If the PlotProperties has axis labels, then the VisualizeCommandToggleAxisLabelsWPF is added to the toolbar, else does nothing.
        if (PlotProperties.HasXLabels || PlotProperties.HasYLabels)
        {
            AddLink(toolBar.CommandLinks,new VisualizeCommandToggleAxisLabelsWPF(VisualizationControl), true, barManager);
        }
    }

    // This method adds plot-specific commands to the toolbar.
    private void AddPlotSpecificCommands(ISelmerelToolBar toolBar, ISelmerelBarManager barManager)
    {
        if (!ShowConfigurableCommands)
        {
            return;
        }

        // If the plot supports plot labels, then the command for toggling plot labels is added to Toolbar and links.
        // If the plot supports data labels, then the command for toggling data labels is added to Toolbar and links.
        // If the plot supports trend lines and shows one, then the trend line label and combo are added to Toolbar and links.
        switch (PlotProperties)
        {
            case ISupportsPlotLabels _:
                AddLink(toolBar.CommandLinks, new VisualizeCommandTogglePlotLabelsWPF(VisualizationControl), true, barManager);
                break;
            case ISupportsDataLabels _:
                AddLink(toolBar.CommandLinks, new VisualizeCommandToggleDataLabelsWPF(VisualizationControl), true, barManager);
                break;
            case ISupportsTrendLine supportsTrendlineProperties:
            {
                // The trend line label and combo appear only while a trend line is being shown.
                if (supportsTrendlineProperties.ShowTrendLine)
                {
                    AddCommandLabel(toolBar, new VisualizeCommandToolboxTrendLineLabelWPF());
                    AddCommandCombo(toolBar, new VisualizeCommandToolboxTrendLineComboWPF());
                }

                break;
            }
        }
    }

    private void AddCommandLabel(ISelmerelToolBar toolBar, ToolBarLabelCommand command)
    {
        // Labels use AddLink with true, while combos use the default overload.
        AddLink(toolBar.CommandLinks, command.CreateCommandLink(), true);
    }

    private void AddCommandCombo(ISelmerelToolBar toolBar, ISelmerelBarComboBoxCommand command)
    {
        AddLink(toolBar.CommandLinks, command.CreateCommandLink());
    }
}
