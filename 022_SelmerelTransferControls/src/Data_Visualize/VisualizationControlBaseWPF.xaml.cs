/*
 * A base control for chart views. It holds a browser-based plot control, a toolbar and the display
 * options the toolbar reflects. BuildToolbox first copies settings from PlotProperties into
 * ShowLegends, ShowAxisLabels, EnableDataZoom, ScaleAxes, ShowPlotLabels and TrendLineType. It
 * then has DataVisualizeToolbarBuilderWPF rebuild the toolbar commands. Scripts and HTML content
 * go straight to the browser control. Subclasses can supply a different browser by overriding
 * GetBrowserControl.
 */
using Selmerel.BaseControls;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.Visualization;
using Selmerel.IDE;
using System.Windows.Threading;

namespace Selmerel.TransferControls.Data_Visualize
{
    public partial class VisualizationControlBaseWPF : BaseUserControlWPF
    {
        public ISelmerelToolBar ToolBarDataVisualizeCommands;
        public WebViewBrowserControlWPF displayPlotControl;
        /// <summary>
        /// Copied into the toolbar builder on each BuildToolbox call.
        /// </summary>
        public bool ShowConfigurableCommands = true;
        public bool ShowLegends { get; set; } = true;
        

        public bool ShowAxisLabels { get; set; } = true;
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="VisualizationControlBaseWPF" /> class.
        /// </summary>
        public VisualizationControlBaseWPF()
        {
            InitializeComponent();
            // GetBrowserControl is virtual and called from the constructor, so an override runs
            // before the derived class's constructor body and its field initializers.
            displayPlotControl = GetBrowserControl();
            ToolBarDataVisualizeCommands = SelmerelToolbar.CreateInstance();
        }

        protected virtual WebViewBrowserControlWPF GetBrowserControl()
        {
            return new WebViewBrowserControlWPF();
        }


        #endregion Constructor

        #region Properties

        protected PlotPropertiesBase PlotProperties { get; set; }

        #endregion Properties

        #region Public Methods

        public void BuildToolbox(PlotPropertiesBase plotProperties)
        {
            // PlotProperties must be set before the parameterless BuildToolbox runs, because
            // InitializeToolboxProperties reads it directly.
            PlotProperties = plotProperties;
            BuildToolbox();
        }

        /// <summary>
        /// Gets the toolbox commands.
        /// </summary>
        /// <returns></returns>
        public ISelmerelBarCommandLinkCollection GetToolboxCommands()
        {
            return ToolBarDataVisualizeCommands.CommandLinks;
        }

        /// <summary>
        /// Runs the script.
        /// </summary>
        /// <param name="text">The text.</param>
        public void RunScript(string text = "")
        {
            displayPlotControl.RunScript(text);
        }

        public bool EnableDataZoom { get; set; }

        #endregion Public Methods


        #region Private Methods

        private void InitializeToolboxProperties()
        {
            // Legends and axis labels return to true on every rebuild, which discards any earlier
            // change to them.
            ShowLegends = true;
            ShowAxisLabels = true;
            // A null PlotProperties throws a NullReferenceException here.
            EnableDataZoom = PlotProperties.EnableDataZoom;
            ScaleAxes = PlotProperties.ScaleAxes;

            // Plot labels take precedence when both interfaces are implemented. If neither is,
            // ShowPlotLabels keeps its previous value.
            if (PlotProperties is ISupportsPlotLabels supportsPlotLabels)
            {
                ShowPlotLabels = supportsPlotLabels.ShowPlotLabels;
            }
            else if (PlotProperties is ISupportsDataLabels supportsDataLabels)
            {
                ShowPlotLabels = supportsDataLabels.ShowDataLabels;
            }

            // If the plot has no trend-line support, TrendLineType keeps its previous value.
            if (PlotProperties is ISupportsTrendLine supportsTrendLine)
            {
                TrendLineType = supportsTrendLine.TrendLineType;
            }
        }

        /// <summary>
        /// Builds the toolbox.
        /// </summary>
        public void BuildToolbox()
        {
            // Properties are initialized first, so the builder sees the current option values when
            // it creates the commands.
            InitializeToolboxProperties();
            var visualizeToolbarBuilder = new DataVisualizeToolbarBuilderWPF(PlotProperties, this);
            visualizeToolbarBuilder.ShowConfigurableCommands = ShowConfigurableCommands;
            // Old links are cleared so the rebuilt commands replace them instead of being
            // appended, and Refresh then redraws the toolbar.
            ToolBarDataVisualizeCommands.CommandLinks.Clear();
            visualizeToolbarBuilder.BuildVisualizationToolbox(ToolBarDataVisualizeCommands);
            ToolBarDataVisualizeCommands.Refresh();
        }



        /// <summary>
        /// Loads the HTML.
        /// </summary>
        /// <param name="HTML">The HTML.</param>
        public void LoadHtml(string HTML)
        {
            displayPlotControl.LoadHtmlContent(HTML);
        }
        public bool ShowPlotLabels { get; set; }

        public bool ScaleAxes { get; set; }

        /// <summary>
        /// Gets or sets the trend line type.
        /// </summary>
        /// <value>The type of the trend line.</value>
        public TrendLineType TrendLineType { get; set; }
        #endregion
    }
}
