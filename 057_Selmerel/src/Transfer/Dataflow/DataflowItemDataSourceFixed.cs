/*
 * Sets up a fixed-length file as a dataflow source, optionally as a COBOL data file or a
 * hierarchical file. Its layout is a FixedLayout that carries the reader options. BuildLayout
 * either scans the file or rebuilds from the stored layout spec. Both paths move the old reader
 * options onto the new layout, so the settings survive the swap. Verify adds checks on the
 * hierarchical match settings to the base checks. RefreshDependent recomputes field positions, and
 * the reader itself comes from ReaderFactory.
 */
using System;
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("FixedLengthSource")]
    public class DataflowItemDataSourceFixed : DataflowItemDataSourceFile, IStageableSource, IHasVirtualModelEntityType, IHasCatalogArtifactType
    {
        public DataflowItemDataSourceFixed()
        {
            Layout = new FixedLayout();
        }

        public CatalogArtifactType ArtifactType => CatalogArtifactType.FixedLengthSource;

        public override bool IsBlocking => false;

        /// <summary>
        /// Tree layouts are offered only while the current layout is marked hierarchical.
        /// </summary>
        public override bool SupportsTreeLayout => Layout.IsHierarchicalFile;

        public override FieldPropertyTypes[] SupportedFieldProperties
        {
            get
            {
                // Plain files get ten field properties. COBOL data files get the same list plus
                // CobolPicture and CobolUsage, twelve in all.
                if ((!((FixedLayout) Layout).ReaderOptions.IsCobolDataFile))
                {
                    return new FieldPropertyTypes[]
                    {
                        FieldPropertyTypes.Name,
                        FieldPropertyTypes.Header,
                        FieldPropertyTypes.DataType,
                        FieldPropertyTypes.StartPosition,
                        FieldPropertyTypes.Length,
                        FieldPropertyTypes.Alignment,
                        FieldPropertyTypes.Format,
                        FieldPropertyTypes.AllowsNull,
                        FieldPropertyTypes.Description,
                        FieldPropertyTypes.Calculation

                    };
                }

                return new FieldPropertyTypes[]
                    {
                        FieldPropertyTypes.Name,
                        FieldPropertyTypes.Header,
                        FieldPropertyTypes.DataType,
                        FieldPropertyTypes.StartPosition,
                        FieldPropertyTypes.Length,
                        FieldPropertyTypes.Alignment,
                        FieldPropertyTypes.Format,
                        FieldPropertyTypes.AllowsNull,
                        FieldPropertyTypes.CobolPicture,
                        FieldPropertyTypes.CobolUsage,
                        FieldPropertyTypes.Description,
                        FieldPropertyTypes.Calculation

                    };
            }
        }

        public override LayoutBuildingModes SupportedLayoutBuildingModes =>
            base.SupportedLayoutBuildingModes | LayoutBuildingModes.FromSpec;

        public DatabaseInfo DbInfo { get; set; }

        public DataModelVirtualEntityType EntityType
        {
            get
            {
                return DataModelVirtualEntityType.FixedLength;
            }
        }

		public override void Verify(string name, FlowDocumentVerifier verifier)
		{
			base.Verify(name, verifier);
			VerifyHierarchical(name, verifier);
		}

		/// <summary>
		/// Runs only for hierarchical layouts. Missing HierarchicalProperties yields one error and
		/// stops, because the checks after it read that object. Otherwise a blank MatchValue and a
		/// negative MatchStartIndex are checked separately, so both errors can be reported
		/// together.
		/// </summary>
		private void VerifyHierarchical(string name, FlowDocumentVerifier verifier)
		{
			var layout = (FixedLayout) Layout;

			if (!layout.IsHierarchicalFile)
				return;

			if (layout.HierarchicalProperties == null)
			{
				verifier.AddMessage(name, Localizable.Messages.HierarchicalOptionsMustBeSpecifiedForAllNodesInAHierarchicalFileLayout.Text, MessageType.Error);
				return;
			}

			if (string.IsNullOrWhiteSpace(layout.HierarchicalProperties.MatchValue))
			{
				verifier.AddMessage(name, Localizable.Messages.HierarchicalLayoutMatchValueCannotBeNull.Text, MessageType.Error);
			}

			if (layout.HierarchicalProperties.MatchStartIndex < 0)
			{
				verifier.AddMessage(name, Localizable.Messages.FixedLengthHierarchicalMatchStartIndexMustBeGreaterThanOrEqualToZero.Text, MessageType.Error);
			}
		}

        protected override IProcessor CreateFileReader(DataflowRuntimeContext context)
        {
            // Preview reading is requested only when a context exists and its IsPreviewing is
            // true; a null context gives a normal read.
            return ReaderFactory.CreateFixedReader(Layout, context, context?.IsPreviewing == true);
        }
		
        public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
        {
            if (mode == LayoutBuildingModes.Default)
            {
                BuildDefaultLayout(context);
            }
            else if (mode == LayoutBuildingModes.FromSpec)
            {
                CreateLayoutUsingLayoutSpecInfo(context);
            }
        }

        private void BuildDefaultLayout(IFlowContext context)
        {
			var layout = (FixedLayout)Layout;
			var options = layout.ReaderOptions;

            // Without a file path there is nothing to scan, so the current layout is kept
            // unchanged.
            if (String.IsNullOrEmpty(layout.ReaderOptions.FilePathResolved.UncPath))
                return;

            var layoutBuilder = new FixedLayoutBuilder(layout.ReaderOptions.FilePathResolved.UncPath, options);
			// The scan depth is set on the options before Build runs.
			options.NumberOfRecordsToReadForLayoutBuilding = NumberOfRecordsToScanForDataTypes;

            layout = (FixedLayout)layoutBuilder.Build(context);
			// The hierarchical flag is copied from the layout being replaced, so that setting
			// survives the rebuild.
			layout.IsHierarchicalFile = Layout.IsHierarchicalFile;
            Layout = layout;
            // Reattaches the previous options to the new layout, keeping the file path, the COBOL
            // flag and the other reader settings.
            Layout.ReaderOptions = options;
		}

        private void CreateLayoutUsingLayoutSpecInfo(IFlowContext context)
        {
            var oldLayout = (FixedLayout)Layout;
			var options = oldLayout.ReaderOptions;
            // Builds from the stored LayoutSpecInfo alone. The scan depth is still written to the
            // options that move to the new layout.
            options.NumberOfRecordsToReadForLayoutBuilding = NumberOfRecordsToScanForDataTypes;
            var layoutBuilder = new FixedLayoutBuilderFromSpec(oldLayout.LayoutSpecInfo);
            var layout = (FixedLayout)layoutBuilder.Build(context);
            layout.ReaderOptions = options;
            Layout = layout;
        }

        /// <summary>
        /// Recomputes field positions through MoveFieldPositions and always reports success.
        /// </summary>
        public override bool RefreshDependent()
        {
            ((FixedLayout)Layout).MoveFieldPositions();
            return true;
        }
    }
}
