/*
 * Maps a source record to a destination record with a single mapping group, or hands the work to a
 * TreeMapProcessor when IsTreeMap is set. In tree mode OnInitialize creates the processor if it is
 * missing and initializes it. Verify creates a new processor when either layout is a tree layout
 * and keeps the top destination path that processor reports. Process dispatches to the tree
 * processor or to the base ProcessFlat with the first group. VerificationMapper is a subclass
 * whose source and destination paths are fixed when it is constructed.
 */
using System;
using Selmerel.Localization;

using Selmerel.Core;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    [Serializable]
    public class OneToOneMapper : FlatRecordMapperBase
    {
        private TreeMapProcessor _Processor;

        #region Constructors & Initialization
        /// <summary>
        /// Starts with one empty mapping group so that ProcessFlat finds a group to use.
        /// </summary>
        public OneToOneMapper()
        {
            MappingSets.Add(new RecordMappingSet());
        }

        public OneToOneMapper(BaseLayout source, BaseLayout destination)
            :base(source, destination)
        {
            
        }

        /// <summary>
        /// Adds an empty group when the supplied list holds none, keeping at least one group
        /// available to the flat path.
        /// </summary>
        public OneToOneMapper(ILayout sourceLayout, ILayout destinationLayout, RecordMappingSetList maps)
            : base(sourceLayout, destinationLayout, maps)
        {
            if(MappingSets.Count == 0)
            {
                MappingSets.Add(new RecordMappingSet());
            }
        }

        /// <summary>
        /// Replaces whatever groups the base constructor set up with exactly the one given.
        /// </summary>
        public OneToOneMapper(ILayout sourceLayout, ILayout destinationLayout, RecordMappingSet set)
            : base(sourceLayout, destinationLayout)
        {
            MappingSets.Clear();
            MappingSets.Add(set);
        }

        [XmlIgnore]
        internal ObjectPath TopDestinationMapped { get; set; }

        #endregion

        public override void Process(MappingProcessArgs args)
        {
            if (IsTreeMap)
            {
                ProcessTree(args);
            }
            else
            {
                ProcessFlat(args);
            }
        }

        private void ProcessTree(MappingProcessArgs args)
        {
            // _Processor is created in OnInitialize or in Verify, so one of them must have run
            // before tree processing.
            _Processor.Process(args);
        }

        protected override void OnInitialize()
        {
            if (IsTreeMap)
            {
                if (_Processor == null)
                {
                    _Processor = new TreeMapProcessor(this);
                }
                _Processor.Initialize();
            }
            else
            {
                base.OnInitialize();
            }
        }

        private void ProcessFlat(MappingProcessArgs args)
        {

            if (_MappingSetList.Count < 1)
            {
                throw new MapperException(Localizable.Messages.NoMapWasProvidedForAOnetooneMapping.Text);
            }

            // Only the first group is applied; any further groups are ignored in flat mode.
            RecordMappingSet map = _MappingSetList[0];
            this.ProcessFlat(args, map);
        }


        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            base.Verify(context, contextIndex, contextType);

            // Tree verification is skipped when the context holds any errors, including errors
            // recorded before this call.
            if (context.Errors.Count > 0)
            {
                return;
            }

            if (SourceLayout.IsTreeLayout || DestinationLayout.IsTreeLayout)
            {
                _Processor = new TreeMapProcessor(this);

                _Processor.Verify(context, contextIndex, contextType);

                TopDestinationMapped = _Processor.TopDestinationMapped;
            }
        }
    }

    internal class VerificationMapper : OneToOneMapper
    {
        /// <summary>
        /// Sets the get-only overridden paths once, so a VerificationMapper's source and
        /// destination paths cannot change after construction.
        /// </summary>
        public VerificationMapper(ObjectPath source, ObjectPath dest)
        {
            SourcePath = source;
            DestinationPath = dest;
        }

        public override ObjectPath SourcePath { get; }

        public override ObjectPath DestinationPath { get; }
    }
}
