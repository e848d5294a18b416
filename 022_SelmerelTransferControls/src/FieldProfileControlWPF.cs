/*
 * Shows a field-level data profile: a tree of the profile's fields and a two-column name/value
 * grid of statistics for the selected field. ShowData must be called first; it stores the profile
 * and which side (source or destination) is shown, loads that side into ObjectProfileTreeWPF, and
 * then sets CurrentFieldName. The CurrentFieldName setter refills the grid and raises
 * PropertyChanged and CurrentFieldChanged. Tree selection changes flow back into CurrentFieldName
 * through SetCurrentField. ObjectProfileTreeWPF measures text widths to turn left clicks on the
 * error and warning counts after a node's header into events, and ProfileTreeEventArgsWPF carries
 * the clicked node.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Log;
using Selmerel.WindowsControls;
using FontFamily = System.Windows.Media.FontFamily;
using FontStyles = System.Windows.FontStyles;
using FontWeights = System.Windows.FontWeights;
using FormattedText = System.Windows.Media.FormattedText;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using VisualTreeHelper = System.Windows.Media.VisualTreeHelper;
using DefaultManager = Selmerel.WindowsControls.DefaultManager;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for FieldProfileControlWPF.xaml
    /// </summary>
    public partial class FieldProfileControlWPF : BaseUserControlWPF, IProfileViewControl, ICleanable, INotifyPropertyChanged
    {
        /// <summary>
        /// Meta object rebuilt from the shown display profile on each PopulateTree call.
        /// </summary>
        IMetaObject _Meta;

        public event PropertyChangedEventHandler? PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// In design mode only the XAML is loaded; the grid columns and the three tree handlers are
        /// set up only at run time, and Clean removes those same handlers.
        /// </summary>
        public FieldProfileControlWPF() : base()
        {
            InitializeComponent();

            if (DesignMode)
            {
                // Don't attempt to access configuration information in design mode via InitializeGrid() method,
                // it does not exist.
                return;
            }

            InitializeGrid();

            objectTree.SelectedItemChanged += objectTree_AfterSelect;
            objectTree.ProfileErrorsHyperlinkClicked += objectTree_ProfileErrorsHyperlinkClicked;
            objectTree.ProfileWarningsHyperlinkClicked += objectTree_ProfileWarningsHyperlinkClicked;
        }


        private void InitializeGrid()
        {
            gridFieldDetail.MRUTag = gridFieldDetail.Name;

            // The Description column binds to Description and is drawn bold, and the Value column
            // binds to FormattedValue; both have star width 1, so they split the grid width
            // equally.
            var col = gridFieldDetail.AddTextColumn("Description", "Description");
            col.Width = new DataGridLength(1, DataGridLengthUnitType.Star);

            // Create a style.
            Style style = new Style();
            style.TargetType = typeof(TextBlock);

            // Specify the value we want to apply
            style.Setters.Add(new Setter() { Property = TextBlock.FontWeightProperty, Value = FontWeights.Bold });

            // Assign the style to ElementStyle of the Column
            col.ElementStyle = style;

            col = gridFieldDetail.AddTextColumn("Value", "FormattedValue");
            col.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
        }

        /// <summary>
        /// Every lookup uses this to choose between Profile.DisplaySource and
        /// Profile.DisplayDestination; any value other than ViewData.Source selects the
        /// destination.
        /// </summary>
        public ViewData ViewData { get; set; }

        internal DataProfile Profile { get; set; }

        private string? _CurrentFieldName;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string? CurrentFieldName
        {
            get { return _CurrentFieldName; }
            // The early return fires only when a field is already current and the same name is set
            // again. Setting null or empty while nothing is current still runs the body, so the
            // first ShowData picks a default field and tries to fill the grid.
            private set
            {
                if ((CurrentFieldName != null) && (value == _CurrentFieldName))
                    return;

                _CurrentFieldName = value;
                
                // Null or empty falls back to the shown profile's first element: Path "Orders"
                // with first field "Id" gives "Orders.Id". With no elements the name stays empty.
                if (String.IsNullOrEmpty(_CurrentFieldName))
                {
                    // Must be inside -- so we only call it when current changed.
                    _CurrentFieldName = GetDefaultField();
                }
                
                // The detail grid is filled from the path, which the ObjectPath lookup needs.
                FillFieldDetailTable();

                // Listeners get both notifications only after the grid has been refilled for the
                // new field.
                OnPropertyChanged(nameof(CurrentFieldName));
                RaiseCurrentFieldChangedEvent();
            }
        }

        /// <summary>
        /// Detaches the three tree handlers attached by the constructor; ProfileViewerWPF calls
        /// this through ICleanable when it swaps in another view.
        /// </summary>
        public void Clean()
        {
            if (objectTree == null)
                return;

            objectTree.SelectedItemChanged -= objectTree_AfterSelect;
            objectTree.ProfileErrorsHyperlinkClicked -= objectTree_ProfileErrorsHyperlinkClicked;
            objectTree.ProfileWarningsHyperlinkClicked -= objectTree_ProfileWarningsHyperlinkClicked;
        }

        public event EventHandler<DetailRequestedEventArgs> DetailRequested;

        /// <summary>
        /// Any change of tree selection, by mouse or keyboard, updates the current field.
        /// </summary>
        private void objectTree_AfterSelect(object sender, RoutedPropertyChangedEventArgs<object> routedPropertyChangedEventArgs)
        {
            SetCurrentField();
        }

        /// <summary>
        /// Both hyperlink handlers pass the clicked node to ShowDetails and differ only in the
        /// isError flag.
        /// </summary>
        private void objectTree_ProfileWarningsHyperlinkClicked(
            object? sender,
            ProfileTreeEventArgsWPF profileTreeEventArgsWpf)
        {
            ShowDetails(profileTreeEventArgsWpf, false);
        }

        private void objectTree_ProfileErrorsHyperlinkClicked(
            object? sender,
            ProfileTreeEventArgsWPF profileTreeEventArgsWpf)
        {
            ShowDetails(profileTreeEventArgsWpf, true);
        }

        /// <param name="e">Tree node argument</param>
        /// <param name="isError">To show error or warning details</param>
        private void ShowDetails(ProfileTreeEventArgsWPF e, bool isError)
        {
            if (e.Node == null) return;
        }

        /// <summary>
        /// This method sets current field based on mouse movement and keyboard events
        /// </summary>
        private void SetCurrentField()
        {
            DisplayProfile displayProfile =
                (ViewData == ViewData.Source ? Profile.DisplaySource : Profile.DisplayDestination);

            // Requires a selected node, because SelectedNode is dereferenced without a check.
            string selectedNodePath = objectTree.SelectedNode!.FullPath;

            // Tree paths are rooted at "Record", the name ObjectProfileTreeWPF declares for the
            // profile, and that root is replaced by the display profile's Path. With Path "Orders"
            // and separator ".", "Record.Id" becomes "Orders.Id"; a path not starting with
            // "Record" is used as it is.
            if (selectedNodePath.IndexOf("Record") == 0)
            {
                selectedNodePath = selectedNodePath.Remove(0, "Record".Length);
                selectedNodePath = displayProfile.Path + selectedNodePath;
            }

            CurrentFieldName = selectedNodePath;
            // The field is also saved as a default under a key made of the side name and the
            // localized CurrentField string, so source and destination keep separate entries.
            DefaultManager.SetDefault(ViewData + Localizable.Strings.CurrentField, CurrentFieldName);
        }

        public event EventHandler<CurrentFieldChangedEventArgs> CurrentFieldChanged;


        /// <summary>
        /// This method return a default field based on data shown on TreeView
        /// </summary>
        /// <returns>Default field for profile</returns>
        private string GetDefaultField()
        {
            DisplayProfile displayProfile =
                (ViewData == ViewData.Source ? Profile.DisplaySource : Profile.DisplayDestination);

            return (displayProfile.Elements.Count == 0)
              ? string.Empty
              : displayProfile.Path + "." + displayProfile.Elements[0].FieldName;
        }

        private void RaiseCurrentFieldChangedEvent()
        {
            CurrentFieldChanged?.Invoke(this, new CurrentFieldChangedEventArgs { FieldName = CurrentFieldName });
        }

        /// <summary>
        /// Profile and ViewData must be set before PopulateTree and before CurrentFieldName,
        /// because both read them. An empty fieldName is turned into null, so the setter falls back
        /// to the default field.
        /// </summary>
        internal void ShowData(DataProfile profile, ViewData viewData, string? fieldName)
        {
            Profile = profile;
            ViewData = viewData;
            PopulateTree();

            CurrentFieldName = (!String.IsNullOrEmpty(fieldName)
                                    ? fieldName
                                    : null);
        }

        private bool _ModifiedByRefresh;
        public ObservableCollection<LogNameValue> Logs;

        /// <summary>
        /// Assigning ObjectProfile rebuilds the tree's interpreter context and expands every node.
        /// </summary>
        private void PopulateTree()
        {
            _ModifiedByRefresh = true;

            var displayProfile = (ViewData == ViewData.Source ? Profile.DisplaySource : Profile.DisplayDestination);
            objectTree.ObjectProfile = displayProfile;
            _Meta = displayProfile.BuildMetaObject();

            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// When no statistics exist for the current path, the grid keeps the rows it already
        /// showed; otherwise a new Logs collection replaces the grid's source.
        /// </summary>
        private void FillFieldDetailTable()
        {
            var fieldStats = GetFieldStats();
            if (fieldStats == null)
            {
                return;
            }

            // GetNameValueList(false) supplies the rows that the Description and FormattedValue
            // columns bind to.
            Logs = new ObservableCollection<LogNameValue>(fieldStats.GetNameValueList(false));
            gridFieldDetail.ItemsSource = Logs;
        }

        private FieldStats? GetFieldStats()
        {
            var profile = ViewData == ViewData.Source ? Profile.DisplaySource : Profile.DisplayDestination;

            // CurrentFieldName holds the bare path, as ObjectPath needs.
            return profile.GetFieldStatsForNode(new ObjectPath(CurrentFieldName));
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            nbFieldSummary.Tag = Localizable.Controls.FieldProfileControl_nbFieldSummary_Text;
            // This separator shapes the FullPath strings that SetCurrentField and
            // GetErrorOrWarningCount parse.
            objectTree.PathSeparator = Localizable.Controls.FieldProfileControl_objectTree_PathSeparator;
            nbFieldDetail.Tag = Localizable.Controls.FieldProfileControl_nbFieldDetail_Text;
        }
    }

    /// <summary>
    /// Tree of a display profile's fields that raises separate events for clicks on a node's error
    /// count and its warning count.
    /// </summary>
    public class ObjectProfileTreeWPF : MetaObjectTreeWPF
    {
        /// <summary>
        /// OnMouseDown measures the header followed by these fragments and the counts to find where
        /// each count lies.
        /// </summary>
        const string _ErrorsText = "(Errors : ";

        const string _WarningText = ", Warnings : ";

        DisplayProfile _ObjectProfile;
        public DisplayProfile ObjectProfile
        {
            get { return _ObjectProfile; }
            // A null profile is stored but leaves the previous NetContext in place. Otherwise a
            // new interpreter declares the profile's meta object as "Record", the root name that
            // FieldProfileControlWPF strips from paths, and then every node is expanded.
            set
            {
                _ObjectProfile = value;

                if (value == null)
                {
                    return;
                }

                var interp = new NetInterpreter(false);
                interp.Declare("Record", value.BuildMetaObject(), true);

                NetContext = interp.Context;

                ExpandAll();
            }
        }

        /// <summary>
        /// Returns 0 for a null node, an empty path, or a path with no field statistics; otherwise
        /// it returns the node's error or warning count.
        /// </summary>
        private int GetErrorOrWarningCount(TreeViewNode node, bool isError)
        {
            if (node is null)
            {
                return 0;
            }

            if (string.IsNullOrEmpty(node.FullPath))
            {
                return 0;
            }

            var objectPath = new ObjectPath(node.FullPath);
            var fieldStats = ObjectProfile.GetFieldStatsForNode(objectPath);

            if (fieldStats is null)
            {
                return 0;
            }

            return isError
                       ? fieldStats.ErrorCount
                       : fieldStats.WarningCount;
        }

        public ObjectProfileTreeWPF()
        {
            // handledEventsToo is true, so this handler runs even when an inner element has
            // already marked the left-button press handled.
            AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseDown), true);
        }


        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            OnMouseDown(e);

            if (e.ChangedButton == MouseButton.Right)
            {
                return;
            }

            // The click can land on any element inside a node's template, so the code walks up the
            // visual tree to the enclosing TreeViewNode.
            TreeViewNode? treeViewNode = VisualUpwardSearch<TreeViewNode>(e.OriginalSource as DependencyObject);

            if (treeViewNode is null)
            {
                return;
            }

            var errorCount = GetErrorOrWarningCount(treeViewNode, true);
            var warningCount = GetErrorOrWarningCount(treeViewNode, false);

            if (errorCount == 0 && warningCount == 0)
            {
                return;
            }

            // The position is relative to the node, and the counts are found by measuring growing
            // prefixes of the label. With header "City", 2 errors and 1 warning, the strings are
            // "City(Errors : 2", "City(Errors : 2, Warnings : " and "City(Errors : 2, Warnings :
            // 1".
            var point = e.GetPosition(treeViewNode);

            var sizeBeforeError =
                MeasureString(treeViewNode.Header + _ErrorsText + errorCount, this.FontFamily, this.FontSize);

            var sizeBeforeWarning =
                MeasureString(treeViewNode.Header + _ErrorsText + errorCount + _WarningText, this.FontFamily, this.FontSize);

            var sizeAfterErrors =
                MeasureString(treeViewNode.Header + _ErrorsText + errorCount + _WarningText + warningCount, this.FontFamily, this.FontSize);

            // A click between the node's Width and the end of the error count raises the errors
            // event. A click between the end of ", Warnings : " and the end of the warning count
            // raises the warnings event. Clicks elsewhere raise nothing.
            if (point.X > treeViewNode.Width && point.X < sizeBeforeError.Width)
            {
                RaiseErrorsHyperlinkClicked(treeViewNode);
            }
            else if (point.X > sizeBeforeWarning.Width && point.X < sizeAfterErrors.Width)
            {
                RaiseWarningsHyperlinkClicked(treeViewNode);
            }
        }

        /// <summary>
        /// Returns the width and height of the text in an upright, normal-weight typeface, scaled
        /// by this control's pixels per DIP so the size matches on-screen layout at any DPI
        /// scaling.
        /// </summary>
        private Size MeasureString(string candidate, FontFamily fontFamily, double fontSize)
        {
            var dpi = VisualTreeHelper.GetDpi(this);
            var formattedText = new FormattedText(
                    candidate, System.Globalization.CultureInfo.CurrentCulture,
                    System.Windows.FlowDirection.LeftToRight,
                    new System.Windows.Media.Typeface(fontFamily, 
                            FontStyles.Normal, FontWeights.Normal, 
                            System.Windows.FontStretches.Normal),
                    fontSize, System.Windows.Media.Brushes.Black, 
                    dpi.PixelsPerDip);
            return new Size(formattedText.Width, formattedText.Height);
        }

        /// <summary>
        /// Returns the source itself if it is a T, otherwise the nearest visual ancestor that is a
        /// T, or null once the walk passes the root.
        /// </summary>
        private static T? VisualUpwardSearch<T>(DependencyObject? source) where T : DependencyObject
        {
            while (source != null && source as T == null)
                source = VisualTreeHelper.GetParent(source);

            return source as T;
        }

        private void RaiseWarningsHyperlinkClicked(TreeViewNode? node)
        {
            ProfileWarningsHyperlinkClicked?.Invoke(this, new ProfileTreeEventArgsWPF(node));
        }

        private void RaiseErrorsHyperlinkClicked(TreeViewNode? node)
        {
            ProfileErrorsHyperlinkClicked?.Invoke(this, new ProfileTreeEventArgsWPF(node));
        }

        public event EventHandler<ProfileTreeEventArgsWPF>? ProfileErrorsHyperlinkClicked;
        public event EventHandler<ProfileTreeEventArgsWPF>? ProfileWarningsHyperlinkClicked;
    }

    /// <summary>
    /// Carries the clicked node; the parameterless constructor leaves Node null, which
    /// FieldProfileControlWPF.ShowDetails checks for.
    /// </summary>
    public class ProfileTreeEventArgsWPF : EventArgs
    {
        public TreeViewNode? Node;

        public ProfileTreeEventArgsWPF()
        { }

        public ProfileTreeEventArgsWPF(TreeViewNode node)
        {
            Node = node;
        }
    }
}
