using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for ControlDataGridShowConflictsWPF.xaml
    /// </summary>
    public partial class ControlDataGridShowConflictsWPF : BaseUserControlWPF
    {
        /// <summary>
        /// Set while the grid is rebuilt, so property changes during setup do not record a
        /// selection.
        /// </summary>
        private bool ModifiedByRefresh;

        public ObservableCollection<ObservableFlowWithEndpoints> ObsConflictingEndpoints { get; set; }

        /// <summary>
        /// storage to maintain selected endpoints of a flow
        /// </summary>
        public readonly System.Collections.Generic.Dictionary<string, Endpoint> NonConflictingEndpoints = new System.Collections.Generic.Dictionary<string, Endpoint>();

        /// <summary>
        /// List of conflicting endpoints
        /// </summary>
        public System.Collections.Generic.List<FlowWithEndpoints> ConflictingEndpoints = new System.Collections.Generic.List<FlowWithEndpoints>();

        /// <summary>
        /// Control DataGrid to show existing flow conflicts
        /// </summary>
        public ControlDataGridShowConflictsWPF()
        {
            InitializeComponent();
            pictureBox1.Source = IconManager.GetIcon(Localizable.Images.Warning16);
        }

        /// <summary>
        /// setup grid with the endpoints of the flow
        /// </summary>
        /// <param name="flow"></param>
        public void SetupGrid(FlowWithEndpoints flow)
        {
            // Each call adds the flow and rebuilds the observable list from every flow added so
            // far.
            ModifiedByRefresh = true;
            // lets display only 1 endpoint to be selected for the flow
            // that contains conflicting endpoints

            ConflictingEndpoints.Add(flow);

            InitializeGrid();

            ModifiedByRefresh = false;
        }

        private void DataGridConflicts_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // disable editing of the grid, except for the endpoint choice
            if (e.Column is DataGridTemplateColumn) return;
            e.Column.IsReadOnly = true;
        }

        private void ControlDataGridShowConflictsWPF_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only changes to SelectedEndpoint count as a user choice.
            if (ModifiedByRefresh || !e.PropertyName.Equals(nameof(ObservableFlowWithEndpoints.SelectedEndpoint)))
            {
                return;
            }

            if (sender is not ObservableFlowWithEndpoints senderFlow)
            {
                return;
            }

            UpdateNonConflictingEndpoints(senderFlow);
        }

        private void AddFlowToAsNonConflicting(FlowWithEndpoints flow)
        {
            // Precondition: flow.Endpoints is not empty, since First() throws on an empty
            // sequence.
            if (NonConflictingEndpoints.ContainsKey(flow.FlowName))
                NonConflictingEndpoints[flow.FlowName] = flow.Endpoints.First();
            else
                NonConflictingEndpoints.Add(flow.FlowName, flow.Endpoints.First());
        }

        private void UpdateNonConflictingEndpoints(ObservableFlowWithEndpoints flow)
        {
            // The combo box items come from each flow's own endpoints, so the selection is looked
            // up among that flow's endpoints by DisplayObject equality. If nothing matches,
            // nothing is recorded.
            var selectedEndpoint = ConflictingEndpoints.FirstOrDefault(f => f.FlowName == flow.FlowName)?.Endpoints
                .FirstOrDefault(ep => ep.DisplayObject.Equals(flow.SelectedEndpoint));

            if (selectedEndpoint == null)
            {
                return;
            }

            FlowWithEndpoints item = new FlowWithEndpoints()
            {
                FlowName  = System.IO.Path.GetFileName(flow.FlowName),
                Endpoints = new[] { selectedEndpoint }
            };

            AddFlowToAsNonConflicting(item);
        }

        private void InitializeGrid()
        {
            // The collection must exist before the columns are added, because the grid items
            // are taken from it. Handlers are attached to these same instances, and the binding
            // source is set last.
            SetupObservableEndpoints();
            ConfigureDataGridColumns();
            SubscribeToPropertyChanges();

            DataContext = this;
        }

        private void SetupObservableEndpoints()
        {
            ObsConflictingEndpoints = new ObservableCollection<ObservableFlowWithEndpoints>();
            ConflictingEndpoints.ForEach(AddEndpointToObs);
        }

        private void AddEndpointToObs(FlowWithEndpoints endpoint)
        {
            ObsConflictingEndpoints.Add(new ObservableFlowWithEndpoints
                                        {
                                            FlowName  = endpoint.FlowName,
                                            Endpoints = endpoint.GetDisplayObjects()
                                        });
        }

        private void ConfigureDataGridColumns()
        {
            dataGridConflicts.Columns.Clear();
            AddTextColumn("Flow Name", nameof(ObservableFlowWithEndpoints.FlowName), 220);
            // Each row's combo box takes its items from that row's own endpoints.
            var endpointColumn = dataGridConflicts.AddDynamicComboBoxColumn(new ColumnHeaderWithTag("Endpoints"),
                              nameof(ObservableFlowWithEndpoints.SelectedEndpoint), null,
                              itemSourceBindingPath: nameof(ObservableFlowWithEndpoints.Endpoints));
            endpointColumn.Width = 220;

            dataGridConflicts.ItemsSource = ObsConflictingEndpoints;
        }

        private void SubscribeToPropertyChanges()
        {
            foreach (var item in ObsConflictingEndpoints)
            {
                item.PropertyChanged += ControlDataGridShowConflictsWPF_PropertyChanged;
            }
        }

        private DataGridTextColumn AddTextColumn(string header, string bindingPath, int width)
        {
            var result = dataGridConflicts.AddTextColumn(header, bindingPath, isReadOnly: false);
            result.Width = width;
            return result;
        }
    }
}
