/*
 * Base for file destinations whose layout carries writer options. FilePath reads and writes the
 * path in those options. SetParameters copies a non-empty FilePath parameter into them, and
 * FilePaths adds the resolved writer path when the layout is file-based. InputOrder asks the
 * previous step to keep its sequence when the writer options require the original order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Visualization;
using static Selmerel.Core.ArrayExtensionMethods;
using static Selmerel.Core.NamedObjectList<Selmerel.Core.MetaElement>;

namespace Selmerel.Transfer.Dataflow
{
    public abstract class DataflowItemDataDestinationFile : DataflowItemDataDestination, IRequiresOrderedInput, IWriteToUniqueFiles, ISupportsEditFile
    {
        [XmlIgnore]
        public bool[] SortMappedInput => new bool[1];

        public override IReadOnlyList<DataType> SupportedDataTypes => DataType.Unknown.GetLayoutEditorDataTypes();

        public bool WriteToUniqueFiles { get; set; }

        public virtual void SetParameters(IDataObject paramObj)
        {
            // An empty or null value leaves the writer path unchanged, as does a layout that is
            // not a FileLayout.
            string filePath = (string)paramObj.GetValue("FilePath");
            if (!string.IsNullOrEmpty(filePath) && Layout is FileLayout layout)
            {
                layout.WriterOptions.FilePath = filePath;
            }
        }

        /// <summary>
        /// Builds a meta named after the step that references a File object with one read-only
        /// FilePath string element.
        /// </summary>
        protected virtual MetaObject BuildOutboundForUniqueFiles()
        {
            MetaObject meta = new MetaObject(Name);
            MetaObject file = new MetaObject("File");
            file.AddElement(new MetaElement("FilePath", DataType.String) { CanWrite = false });
            meta.Referenced.Add(file);
            return meta;
        }

        public virtual InputOrderType InputOrder
        {
            get
            {
                return (Layout as FileLayoutBase)?.WriterOptions.MaintainOriginalSequenceForWriting == true
                    ? InputOrderType.MaintainPriorStepSequence
                    : InputOrderType.None;
            }
        }

        public virtual KeyComparer[] GetComparers()
        {
            return null;
        }

        /// <summary>
        /// Requires Layout to be a FileLayoutBase; the direct cast throws for any other layout.
        /// </summary>
        [Parameterize("DestinationFile")]
        public virtual string FilePath {
            get => ((FileLayoutBase)Layout).WriterOptions.FilePath;
            set => ((FileLayoutBase)Layout).WriterOptions.FilePath = value;
        }
        public override IEnumerable<FilePath> FilePaths
        {
            get => !(Layout is FileLayoutBase layout) ? 
                base.FilePaths :
                base.FilePaths.Concat(new []{ layout.WriterOptions.FilePathResolved });
        }
    }
}
