/*
 * Holds the design-time settings of a sequence-generator dataflow item and turns them into a
 * runtime generator. CreateProcessor yields a SequenceProcessor, which calls CreateGenerator when
 * it initializes. CreateGenerator picks an in-memory counter, a database identity or
 * sequence-object generator, or a generator backed by a LorlaviaSequence row. Verify checks the
 * chosen database source before a run, and Meta exposes NextVal and CurVal as Real outputs,
 * rebuilt when the item's name changes.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("SeqGenerator")]
    public class DataflowItemDataSequenceGenerator : DataflowItemDataWithMeta, ISupportsDetached, ISupportsActionRoleChange, IHasDbInfo
    {
        /// <summary>
        /// Used only by the identity-column type. The sequence-object type builds its own TableInfo
        /// from SequenceName and DbInfo.Schema.
        /// </summary>
        public TableInfo TableOrSequenceInfo;
        
        /// <summary>
        /// Passed to the database generators, which apply it to their id provider as
        /// RollbackOnTerminate.
        /// </summary>
        public bool ResetOnTerminate { get; set; } = true;

        [ParameterContainer("SequenceDataSource")]
        public DatabaseInfo DbInfo { get; set; } = new DatabaseInfo();

        /// <summary>
        /// These defaults give blocks of 100 numbers, one apart, for the persisted-table generator.
        /// </summary>
        public DataflowItemDataSequenceGenerator()
        {
            BatchSize = 100;
            Step = 1;
        }

        protected override MetaUsage SingleMetaUsage => MetaUsage.Outbound;

        public long StartNumber { get; set; }

        public int Step { get; set; }

        public SequenceType SequenceType { get; set; }

        public int BatchSize { get; set; }

        [Parameterize]
        public string SequenceName { get; set; }

        public MetaObject MetaObject { get; set; }

        public bool UseMemoryGeneratorForPreview { get; set; }

        public override IMetaObject Meta
        {
            get
            {
                // The cached meta carries the item name, so a rename or a missing object forces a
                // rebuild with fresh NextVal and CurVal elements.
                if (MetaObject == null || MetaObject.Name != Name)
                {
                    BuildMeta();
                }
                return MetaObject;
            }
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            // Only the identity and sequence-object types are checked against the database. Other
            // types get just the base checks.
            switch (SequenceType)
            {
                case SequenceType.IdentityColumn:
                    VerifyIdentityColumn(name, verifier);
                    break;
                case SequenceType.DbSequenceObject:
                    VerifyDbSequence(name, verifier);
                    break;
            }
        }

        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SingleTransformation;

        private void VerifyIdentityColumn(string name, FlowDocumentVerifier verifier)
        {
            // The checks run in order and stop at the first failure: provider support, then a
            // non-blank table name, then the table's existence.
            var provider = DbInfo.GetProvider();
            if (!provider.SupportsSystemGeneratedKeys)
            {
                verifier.AddError(name, "{0} does not support identity columns.", DbInfo.DataProvider);
                return;
            }

            if (string.IsNullOrWhiteSpace(TableOrSequenceInfo?.Name))
            {
                verifier.AddError(name, Localizable.Messages.TableNameMustBeProvided.Text);
                return;
            }

            var tableExists = provider.DoesTableExist(DbInfo, TableOrSequenceInfo);
            if (!tableExists)
            {
                verifier.AddError(name, Localizable.Messages.DatabaseTableP0DoesNotExist.Text, TableOrSequenceInfo);
            }
        }
		
        
        private void VerifyDbSequence(string name, FlowDocumentVerifier verifier)
        {
            var provider = DbInfo.GetProvider();

            if (!provider.SupportsSequenceObjects)
            {
                verifier.AddError(name, "{0} does not support sequence objects.", DbInfo.DataProvider);
                return;
            }

            try
            {
                // Access is probed by creating and initializing an id provider for the named
                // sequence and reading its current number. Any exception becomes a single verifier
                // error carrying its message.
                var idProvider = provider.CreateIdProviderSequence(DbInfo, new TableInfo()
                {
                    Name = SequenceName,
                    Schema = DbInfo.Schema
                });
                idProvider.Initialize();
                var currentNumber = idProvider.GetCurrentNumber();
            }
            catch (Exception err)
            {
                verifier.AddError(name, Localizable.Messages.ErrorAccessingSequenceObjectP0_P1.Text, TableOrSequenceInfo?.FullName, err.Message);
            }
        }

        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);
            // Dropping the meta makes the next Meta read rebuild it under the new name.
            MetaObject = null;
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    	{
            return new SequenceProcessor(context, this);
        }

        private void BuildMeta()
        {
            MetaObject = new MetaObject {Name = Name};
            MetaObject.AddElement("NextVal", DataType.Real, null);
            MetaObject.AddElement("CurVal", DataType.Real, null);
        }
        
        internal ISequenceGenerator CreateGenerator(bool isPreviewing)
        {
            // A memory counter starting at StartNumber is used for the Process type. It is also
            // used whenever SequenceName is blank, whatever the type, and in previews when
            // UseMemoryGeneratorForPreview is set.
            if (SequenceType == SequenceType.Process
                || string.IsNullOrWhiteSpace(SequenceName) || (isPreviewing && UseMemoryGeneratorForPreview))    
            {
                return new MemorySequenceGenerator(StartNumber, Step);
            }

            switch (SequenceType)
            {
                case SequenceType.IdentityColumn:
                    return new DbIdGeneratorIdentity(DbInfo, TableOrSequenceInfo, ResetOnTerminate);
                case SequenceType.DbSequenceObject:
                    return new DbIdGeneratorSequence(DbInfo, new TableInfo {Name = SequenceName, Schema = DbInfo.Schema}, ResetOnTerminate);
            }

            // Any remaining type falls through to a counter kept in the LorlaviaSequence table.
            var seq = GetPersistedSequence();
            return new DatabaseSequenceGenerator(seq);
        }

        internal PersistedSequence GetPersistedSequence()
        {
            try
            {
                var persister = new DatabaseSequencePersister { DbInfo = DbInfo };
                // Loads the row by name, then sets BatchSize and Step from this item rather than
                // the stored row. It also binds this item's DbInfo, which later batch retrievals
                // use.
                var seq = persister.Load(SequenceName, DbInfo);
                seq.BatchSize = BatchSize;
                seq.Step = Step;
                seq.DbInfo = DbInfo;
                return seq;
            }
            catch (CPException ex)
            {
                // Persistence errors are rethrown with this item's name attached.
                throw new TransferException(ex.Message, ex, Name);
            }
        }
        
        public FlowActionRole ActionRole { get; set; }
        public virtual bool IsActionRoleAllowed(FlowActionRole role)
        {
            // Only the Detached role is accepted.
            return role == FlowActionRole.Detached;
        }

        public bool IsDetached => ActionRole == FlowActionRole.Detached;

        /// <summary>
        /// As a detached function it takes no parameters and returns a Real.
        /// </summary>
        [XmlIgnore]
        public IMetaElement[] DetachedParameters => Array.Empty<IMetaElement>();

        public DataType DetachedReturnDataType => DataType.Real;
    }
}
