/*
 * Holds the settings of the hash-based change detection write strategy: key field names, the hash
 * file path, case sensitivity, and the full-load and input-sort options. Verify checks these
 * settings, and other methods resolve key names to field indexes, supply the key comparer for
 * ordering and create the CdcHashProcessor that runs the strategy. Input must arrive sorted by key
 * unless SortInput is set. That option drops the requirement, requests in-place sorting and makes
 * the node blocking.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.RulesEngine;
using System;

namespace Selmerel.Transfer.Dataflow
{
	[FlowTemplateName("CdcHash")]
    public class DataflowItemDataCdcHash : DataflowItemDataWriteStrategyBase, ICanControlSortOptimization, INeedsInplaceSorting, IRequiresOrderedInput
    {
        public List<string> KeyFieldNames { get; } = new();

        /// <summary>
        /// Backs FilePath and is appended to FilePaths, so the hash file is listed with the node's
        /// other files.
        /// </summary>
        public FilePath FilePathResolved { get; set; } = new();

        public bool RollbackOnError { get; set; } = true;

        public DataflowItemDataCdcHash()
        {
            Layout = new RecordLayout();
        }

        [Parameterize("CDCHashFile")]
        public string FilePath
        {
            get => FilePathResolved.UncPath;
            set => FilePathResolved.SetPath(value, true);
        }

        /// <summary>
        /// All five ports are offered, whatever the other settings are.
        /// </summary>
        public override WritePorts OutputPorts => WritePorts.Insert | WritePorts.Update | WritePorts.Delete | WritePorts.Skip | WritePorts.Error;

        public bool IsCaseSensitive { get; set; }
        
        [Parameterize(CommonConstants.CdcHashParameters.PerformFullLoad)]
        public bool PerformFullLoad { get; set; }

        public bool SortInput { get; set; }

        /// <summary>
        /// Exposes SortInput as a one-element array for the in-place sort interface; the setter
        /// reads only the first element.
        /// </summary>
        [XmlIgnore]
        public bool[] PerformInplaceSort
        {
            get => new[] { SortInput };
            set => SortInput = value[0];
        }

        public override IEnumerable<FilePath> FilePaths => base.FilePaths.Concat(new[] { FilePathResolved });

        public override bool IsBlocking => SortInput;

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            if (KeyFieldNames.Count == 0)
                verifier.AddMessage(name, Localizable.Messages.AtLeastOneKeyFieldMustBeSpecifiedForIncrementalLoad.Text, MessageType.Information); // Not critical error as user may want to perform a full reload even if hash file already exists

            foreach (var keyFieldName in KeyFieldNames)
            {
                // A key name missing from the layout is reported only as Information, like an
                // empty key list.
                if (!Layout.Fields.Contains(keyFieldName))
                    verifier.AddMessage(name, string.Format(Localizable.Messages.IncrementalLoadKeyFieldP0NotFoundInLayout.Text, keyFieldName), MessageType.Information);
            }

            VerifyIncrementalFilePath(name, verifier);
        }

        public void ResetFile() => this.ResetFile(FilePath);

        private void VerifyIncrementalFilePath(string name, FlowDocumentVerifier verifier)
        {
            this.VerifyIncrementalFilePath(name, FilePath, verifier);
        }

        /// <summary>
        /// Looks up each key name in the layout meta for a single port, or otherwise in the Input
        /// child at referenced index 0, and keeps the order of KeyFieldNames.
        /// </summary>
        public int[] GetKeyFieldIndexes(int index = 0)
        {
            var meta = OutputPortType == WritePortType.Single 
                ? Layout.Meta 
                : InboundMeta.GetReferencedAt(0);

            var keyFieldIndexes = new List<int>();

            foreach (var fieldName in KeyFieldNames)
            {
                keyFieldIndexes.Add(meta.GetElementIndex(fieldName));
            }

            return keyFieldIndexes.ToArray();
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new CdcHashProcessor(context, this);
        }

        /// <summary>
        /// Sorted input is required unless SortInput is set.
        /// </summary>
        public InputOrderType InputOrder => SortInput ? InputOrderType.None
                                                       : InputOrderType.Sorted;

        public bool EnableSortOptimization { get; set; }

        public KeyComparer[] GetComparers()
        {
            // The offset is -1 for a single port and 0 otherwise, 0 being where the base class
            // places the Input child in multi-port metas; this comparer is always case sensitive.
            var offset = OutputPortType is WritePortType.Single ? -1 : 0;

            var comparer = KeyComparer.Create(GetKeyFieldIndexes(), true, null, offset);

            return [comparer];
        }
    }
}
