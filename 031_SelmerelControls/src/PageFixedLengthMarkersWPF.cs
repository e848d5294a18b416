/*
 * Edits the field start markers of a fixed-length data source through the fixedWidthBuilder
 * control. RefreshView loads record length and start positions from the layout into the builder
 * and keeps a snapshot of the positions in _Positions. CanMoveNext compares the builder with that
 * snapshot and, on a change, writes record length and markers back and clears the existing fields.
 * The build-from-spec button instead opens a spec dialog, builds a new FixedLayout that keeps the
 * old reader options, and stores the spec as XML for the next dialog. Hierarchical files leave the
 * builder disabled.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Controls.TransferControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FileLayout = Selmerel.Transfer.FileLayout;
using DefaultManager = Selmerel.WindowsControls.DefaultManager;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for PageFixedLengthMarkersWPF.xaml
    /// </summary>
    public partial class PageFixedLengthMarkersWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// True while RefreshView loads the builder, so DidPositionsChange reports no change during
        /// that time.
        /// </summary>
        bool _ChangedProgramatically;
        /// <summary>
        /// Positions as last loaded from the layout, compared against the builder to detect user
        /// edits.
        /// </summary>
        private readonly List<int> _Positions = new List<int>();

        public PageFixedLengthMarkersWPF()
        {
            InitializeComponent();

            fixedWidthBuilder.bitmapButtonBuildFromSpec.Visibility = Visibility.Visible;
            fixedWidthBuilder.bitmapButtonBuildFromSpec.Click += bitmapButtonBuildFromSpec_Click;
            Unloaded += PageFixedLengthMarkersWPF_Unloaded;
            Loaded += PageFixedLengthMarkersWPF_Loaded;
        }

        /// <summary>
        /// Removing before adding keeps exactly one subscription, whether the page is loaded for
        /// the first time after the constructor's subscription or reloaded after Unloaded removed
        /// it.
        /// </summary>
        void PageFixedLengthMarkersWPF_Loaded(object sender, RoutedEventArgs e)
        {
            fixedWidthBuilder.bitmapButtonBuildFromSpec.Click -= bitmapButtonBuildFromSpec_Click;
            fixedWidthBuilder.bitmapButtonBuildFromSpec.Click += bitmapButtonBuildFromSpec_Click;
        }

        void PageFixedLengthMarkersWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            fixedWidthBuilder.bitmapButtonBuildFromSpec.Click -= bitmapButtonBuildFromSpec_Click;
        }

        private DataflowItemDataSourceFixed Setting => Action as DataflowItemDataSourceFixed;

        FixedReaderOptions Options => (FixedReaderOptions)Setting.Layout.ReaderOptions;

        protected string LayoutSpecInfoStringName => "FixedDefaultLayoutSpecInfo";

        /// <summary>
        /// The getter has side effects: on a detected change it overwrites RecordLength, clears all
        /// layout fields and stores the builder's positions as markers. It always returns true.
        /// </summary>
        public bool CanMoveNext
        {
            get
            {
                if (DidPositionsChange())
                {
                    Options.RecordLength = fixedWidthBuilder.RecordLength;
                    Setting.Layout.Fields.Clear();
                    
                    Options.FieldStartMarkers = fixedWidthBuilder.Positions;
                }

                return true;
            }
        }

        protected override void RefreshView()
        {
            _ChangedProgramatically = true;

            // Returning here leaves _ChangedProgramatically set, so DidPositionsChange reports no
            // change and CanMoveNext writes nothing for a hierarchical file.
            if ((Setting.Layout as FixedLayout).IsHierarchicalFile)
            {
                fixedWidthBuilder.IsEnabled = false;
                fixedWidthBuilder.bitmapButtonBuildFromSpec.IsEnabled = false;
                return;
            }
            
            base.RefreshView();

            var readerOptions = (FixedReaderOptions) Setting.Layout.ReaderOptions;
            var positions = fixedWidthBuilder.Positions = ((FixedLayout) Setting.Layout).GetFieldStartPositions();
            fixedWidthBuilder.RecordLength = readerOptions.RecordLength;
            fixedWidthBuilder.SkipFirstNBytes = readerOptions.SkipFirstNBytes;
            _Positions.Clear();
            _Positions.AddRange(positions);
            fixedWidthBuilder.FileContext = DesignerContext.DocumentContext;
            fixedWidthBuilder.Options = readerOptions;
            
            // An empty layout gets automatic markers that are saved to the options at once; the
            // snapshot stays empty, so any auto-marked position later counts as a change.
            if (positions.Count == 0)
            {
                fixedWidthBuilder.AutoMarkPositions();
                readerOptions.FieldStartMarkers = fixedWidthBuilder.Positions;
            }

            _ChangedProgramatically = false;
        }

        /// <summary>
        /// Example: snapshot [0, 10, 25] and builder [0, 10, 30] with equal record lengths give the
        /// same count, then index 2 differs, so the result is true. Only the count-mismatch path
        /// refreshes the snapshot.
        /// </summary>
        private bool DidPositionsChange()
        {
            if (_ChangedProgramatically)
                return false;

            FixedReaderOptions readerOptions = (FixedReaderOptions)Setting.Layout.ReaderOptions;
            
            if (fixedWidthBuilder.RecordLength != readerOptions.RecordLength)
                return true;
            
            // Record lengths match. Now make sure the number of positions is the same.
            if (_Positions.Count != fixedWidthBuilder.Positions.Count)
            {
                _Positions.Clear();
                _Positions.AddRange(fixedWidthBuilder.Positions);
                return true;
            }
            
            // Record lengths and the number of positions is the same. Make sure that the positions themselves match.
            for (int i = 0; i < _Positions.Count; i++)
            {
                if (_Positions[i] != fixedWidthBuilder.Positions[i])
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The built layout takes over the current reader options so file settings survive the
        /// rebuild. A TransferException is shown and leaves Setting.Layout unchanged; other
        /// exceptions propagate.
        /// </summary>
        private void CreateLayoutUsingLayoutSpecInfo(LayoutSpecInfo layoutSpecInfo, DesignerContext context)
        {
            try
            {
                var readerOptions = ((FixedLayout)Setting.Layout).ReaderOptions;
                var fixedLayout = (FixedLayout)new FixedLayoutBuilderFromSpec(layoutSpecInfo).Build(context);

                fixedLayout.ReaderOptions = readerOptions;
                Setting.Layout = fixedLayout;
            }
            catch (TransferException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        protected void BuildLayoutFromSpec(DesignerContext context)
        {
            var formSpecBuilder = new LayoutSpecBuilderWPF { DesignerContext = DesignerContext};
            formSpecBuilder.ShowStartPositionIndexField = true;
            formSpecBuilder.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // Prefills the dialog with the last saved spec; with none, the dialog keeps its own
            // default.
            var layoutSpecInfo = GetDefaultLayoutSpecInfoFromMRU();
            if (layoutSpecInfo != null)
            {
                formSpecBuilder.LayoutSpecInfo = layoutSpecInfo;
            }

            // A null dialog result counts as cancelled, and nothing changes.
            if (formSpecBuilder.ShowDialog().GetValueOrDefault())
            {
                CreateLayoutUsingLayoutSpecInfo(formSpecBuilder.LayoutSpecInfo, context);

                // Reloads the builder from the new layout before the spec is saved.
                RefreshView();

                SaveLayoutSpecInfoForMRU();
            }
        }

        protected void SaveLayoutSpecInfoForMRU()
        {
            // The spec is read back from the layout rather than the dialog; a null layout or spec
            // saves nothing.
            var lds = Setting.Layout?.LayoutSpecInfo;
            if (lds == null)
                return;
            string doc = XmlConverter.ClassObjectToXml(lds);
            
            DefaultManager.SetDefault(LayoutSpecInfoStringName, doc);
        }

        protected LayoutSpecInfo GetDefaultLayoutSpecInfoFromMRU()
        {
            string xmlDoc = DefaultManager.GetDefault(LayoutSpecInfoStringName);

            // Any failure to read the stored XML is swallowed and yields null, so the dialog opens
            // with its own default spec.
            if (!string.IsNullOrEmpty(xmlDoc))
            {
                try
                {
                    return (LayoutSpecInfo)XmlConverter.XmlToClassObject(xmlDoc, typeof(LayoutSpecInfo));
                }
                catch (System.Exception)
                {
                }
            }
            return null;
        }

        void bitmapButtonBuildFromSpec_Click(object sender, System.EventArgs e)
        {
            BuildLayoutFromSpec(DesignerContext);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            fixedWidthBuilder.bitmapButtonBuildFromSpec.Content = Localizable.Controls.WizardPageFixedLengthMarkers_bitmapButtonBuildFromSpec_Text;
        }
    }
}
