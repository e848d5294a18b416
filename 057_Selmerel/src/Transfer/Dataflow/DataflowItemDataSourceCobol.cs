/*
 * Configures a COBOL data file source whose layout is the CobolLayout set in the constructor. The
 * data file and copybook paths are both stored on the layout's reader options. FilePath and
 * CobolCopybookFilePath read and write them as UNC paths, and FilePaths appends both to the base
 * list. The field properties offered for editing depend on whether the reader options mark the
 * file as a COBOL data file. Reading is done by a record reader over the same layout.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Core.Functions;
using Selmerel.Localization;
using Selmerel.Transfer.Cobol;
using Selmerel.Transfer.UiSupport;
using CsvHelper;
using RestSharp;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("COBOLSource")]
    public class DataflowItemDataSourceCobol : DataflowItemDataSourceFile, IHasVirtualModelEntityType, ISupportsFieldEditor, IRefreshesLayout, ISupportsBuildingLayouts
    {
        /// <summary>
        /// Only merge and hide are offered as transformations of the meta object.
        /// </summary>
        public MetaObjectTransformType[] AllowedTransformations { get; } =
        {
            MetaObjectTransformType.Merge,
            MetaObjectTransformType.Hide,
        };

        public DataflowItemDataSourceCobol()
        {
            Layout = new CobolLayout();
        }

        /// <summary>
        /// This relies on Layout still being a CobolLayout; the cast throws InvalidCastException if
        /// another layout type has been assigned.
        /// </summary>
        private CobolLayout CobolLayout => (CobolLayout)Layout;

        /// <summary>
        /// Reads and writes the source data path held on the layout's reader options, so a new
        /// layout brings its own path.
        /// </summary>
        public override string FilePath 
        {
            get => ((CobolLayout)Layout).ReaderOptions.SourceFilePathResolved.UncPath;
            set => ((CobolLayout)Layout).ReaderOptions.SourceFilePathResolved.SetPath(value);
        }

        /// <summary>
        /// The copybook path comes before the source path, and both are appended after the base
        /// paths.
        /// </summary>
        public override IEnumerable<FilePath> FilePaths
            => base.FilePaths.Concat(new[]
            {
                CobolLayout.ReaderOptions.CopybookFilePathResolved,
                CobolLayout.ReaderOptions.SourceFilePathResolved,
            });

        [Parameterize("CobolCopybook")]
        public string CobolCopybookFilePath
        {
            get => CobolLayout.ReaderOptions.CopybookFilePathResolved.UncPath;
            set => CobolLayout.ReaderOptions.CopybookFilePathResolved.SetPath(value);
        }

        public DataModelVirtualEntityType EntityType => DataModelVirtualEntityType.Cobol;

        /// <summary>
        /// Files marked as COBOL data files also expose the picture and usage properties; other
        /// files get the same list without those two.
        /// </summary>
        public override FieldPropertyTypes[] SupportedFieldProperties
        {
            get
            {
                if (!(((FixedLayout)Layout).ReaderOptions.IsCobolDataFile))
                {
                    return new[]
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
                        FieldPropertyTypes.Calculation,
                    };
                }
                else
                {
                    return new[]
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
        }

        public override bool IsActionRoleAllowed(FlowActionRole role) => role != FlowActionRole.Transformation;
        /// <summary>
        /// Each call creates a new record reader over the current layout, with null as its second
        /// argument.
        /// </summary>
        protected override IProcessor CreateFileReader(DataflowRuntimeContext context) => new CobolRecordReader(Layout as CobolLayout, null, context);
    }
}
