/*
 * Describes a COBOL copybook source layout and the metadata tree built from it. CobolLayout holds
 * the reader options with the copybook and source file paths. BuildMetaObject turns the copybook
 * into TopMeta through CobolObjectBuilder, and the Name setter keeps the tree's name in step with
 * the layout's. Verify runs the base checks, then the source path check, then the copybook and
 * built-tree checks, and stops at the first stage that leaves errors before verifying the tree
 * itself. CobolMetaBase gives each tree node its dotted path, parent and position data, and
 * redefine settings held in lazily created user attributes, which UpdateRedefines gathers back
 * into the reader options.
 */
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using System;
using System.Xml.Serialization;

namespace Selmerel.Transfer.Cobol
{
    public class CobolLayoutField : BaseField
    {
        public CobolLayoutField()
        {
        }

        /// <summary>
        /// Copies the base field data; FieldPath is copied only when the source is another
        /// CobolLayoutField. The getter falls back to Name, so a source with no explicit path gives
        /// the copy an explicit path equal to that Name, and that path stays fixed if the copy is
        /// renamed later.
        /// </summary>
        public CobolLayoutField(BaseField field) : base(field)
        {
            if (field is CobolLayoutField cobolLayoutField)
            {
                FieldPath = cobolLayoutField.FieldPath;
            }
        }

        private string _FieldPath;

        /// <summary>
        /// When no path has been set, or it was set to null or empty, the field's Name stands in as
        /// its path.
        /// </summary>
        public string FieldPath
        {
            get => !string.IsNullOrEmpty(_FieldPath) ? _FieldPath : Name;
            set => _FieldPath = value;
        }

        private CobolLayoutField BuildField(CobolMetaElement element, string pathPrefix)
        {
            var itemLayout = new CobolLayoutField { DataType = element.DataType };
            var prefix = string.Empty;
            if (!string.IsNullOrEmpty(pathPrefix))
                prefix = pathPrefix + ".";
            itemLayout.FieldPath = prefix + element.Name;
            itemLayout.Name = Common.MakeValidName(pathPrefix + element.Name);
            return itemLayout;
        }
    }

    public class CobolLayout : BaseLayout, ISourceLayout
    {
        public CobolLayout()
        {
            ReaderOptions = new CobolReaderOptions();
            WriterOptions = new NullWriterOptions();
            SupportsGridMapping = false;
            SupportsQuickStats = false;
        }

        public CobolLayout(CobolLayout other)
        {
            // Only reader options and fields are carried over; TopMeta is not, so a clone needs
            // BuildMetaObject before Verify stops reporting the layout as not yet built.
            InitCopy(other);
        }

        public override RecordType RecordType => RecordType.Cobol;

        [XmlElement("DefaultReaderOptions")]
        public CobolReaderOptions ReaderOptions { get => (CobolReaderOptions)_ReaderOptions; set => _ReaderOptions = value; }
        public override string ShortDescriptionSource
        {
            get
            {
                // The property pattern checks that ReaderOptions and its resolved source path are
                // both non-null before the path string itself is tested.
                if (ReaderOptions is { SourceFilePathResolved: { } } &&
                    !string.IsNullOrEmpty(ReaderOptions.SourceFilePathResolved.UncPath) &&
                    Common.IsFilePathValid(ReaderOptions.SourceFilePathResolved.UncPath))
                {
                    return FilePath.GetFileName(ReaderOptions.SourceFilePathResolved.UncPath);
                }
                return RecordType.GetDescription();
            }
        }

        [XmlElement("DefaultWriterOptions")]
    public NullWriterOptions WriterOptions { get => (NullWriterOptions)_WriterOptions; set => _WriterOptions = value; }

        public CobolMetaObject TopMeta { get; set; }

        [XmlIgnore]
        public CobolMetaObject SourceMeta => TopMeta;

        public override string Name
        {
            get => base.Name;
            // Renaming the layout also renames the built tree. Before BuildMetaObject there is no
            // tree, and only the layout name changes.
            set
            {
                base.Name = value;
                if (SourceMeta is not null)
                {
                    SourceMeta.Name = value;
                }
            }
        }

        public override BaseLayout CreateLayout()
        {
            return new CobolLayout();
        }

        public override BaseField CreateField()
        {
            return new CobolLayoutField();
        }

        public override BaseLayout Clone()
        {
            return new CobolLayout(this);
        }

        private void InitCopy(CobolLayout other)
        {
            _ReaderOptions = new CobolReaderOptions(other.ReaderOptions);
            _WriterOptions = new NullWriterOptions();
            Fields = other.Fields.Clone();
        }

        /// <summary>
        /// Parses the copybook at the resolved path, honouring the line-number option, and replaces
        /// TopMeta with a new tree named after the layout. Any failure, including a null copybook
        /// path object, is rethrown as a TransferException that keeps the original message and
        /// exception.
        /// </summary>
        public void BuildMetaObject(IFileContext fileContext = null)
        {
            try
            {
                var copybookFilePath = ReaderOptions.CopybookFilePathResolved.UncPath;
                var cobolOptions = new CobolOptions
                {
                    IgnoreLineNumberAtStart = ReaderOptions.IgnoreLineNumbersAtStart,
                };
                var builder = new CobolObjectBuilder(copybookFilePath, cobolOptions) { FileContext = fileContext };
                var obj = builder.BuildObject();
                TopMeta = new CobolMetaObject(obj, null, ReaderOptions)
                {
                    Name = Name
                };
            }
            catch (Exception e)
            {
                throw new TransferException(e.Message, e);
            }
        }

        /// <summary>
        /// Builds nothing and only reports. It adds one error when the copybook path is missing or
        /// empty and another when TopMeta is null, and both can be added in the same call.
        /// </summary>
        private void BuildAndVerifyMetaObject(VerificationContext context,
            int contextIndex = -1, object contextType = null)
        {
            if (ReaderOptions.CopybookFilePathResolved is null || string.IsNullOrEmpty(ReaderOptions.CopybookFilePathResolved.UncPath))
            {
                var error = String.Format(Localizable.Messages.COBOLCopybookFilePathMustBeProvided.Text);
                context.Errors.Add(new VerificationMessage(error, Strings.ReaderOptions, contextIndex, contextType));
            }

            if (TopMeta is null)
            {
                var msg = Localizable.Messages.LayoutIsNotYetBuilt.Text;
                context.Errors.Add(new VerificationMessage(msg, Localizable.Messages.COBOLLayout.Text, contextIndex, contextType));
            }
        }

        /// <summary>
        /// Adds an error when the resolved source path is null or has an empty UNC path.
        /// </summary>
        private void VerifyReaderOptions(VerificationContext context,
            int contextIndex = -1, object contextType = null)
        {
            if (ReaderOptions.SourceFilePathResolved is null || string.IsNullOrEmpty(ReaderOptions.SourceFilePathResolved.UncPath))
            {
                var error = String.Format(Localizable.Messages.SourceFilePathMustBeProvided.Text);
                context.Errors.Add(new VerificationMessage(error, Strings.ReaderOptions, contextIndex, contextType));
            }
        }

        /// <summary>
        /// Rebuilds ReaderOptions.UserAttributes from scratch out of the current tree. TopMeta must
        /// be built first, because a null tree fails on the first member access.
        /// </summary>
        public void UpdateRedefines()
        {
            ReaderOptions.UserAttributes.Clear();
            var meta = TopMeta;
            UpdateRedefines(meta);
        }

        /// <summary>
        /// Depth-first walk that visits a node's referenced objects before its children. Reading
        /// each node's UserAttributes creates them on any node that has none yet.
        /// </summary>
        private void UpdateRedefines(CobolMetaObject meta)
        {
            var options = ReaderOptions;

            if (meta.UserAttributes is not null && !meta.UserAttributes.IsEmpty())
            {
                options.UserAttributes.AddOrReplace(meta.UserAttributes);
            }

            foreach (CobolMetaObject referenced in meta.Referenced)
            {
                UpdateRedefines(referenced);
            }

            foreach (CobolMetaObject child in meta.Children)
            {
                UpdateRedefines(child);
            }
        }

        public override bool IsTreeLayout => true;

        public override IMetaObject Meta => SourceMeta;

        public override void Verify(VerificationContext context,
            int contextIndex = -1, object contextType = null)
        {
            base.Verify(context, contextIndex, contextType);

            VerifyReaderOptions(context, contextIndex, contextType);
            // Errors.Count also counts errors that were already in the context and those added by
            // base.Verify, so any of them stops the later stages.
            if (context.Errors.Count > 0) return;

            BuildAndVerifyMetaObject(context, contextIndex, contextType);
            if (context.Errors.Count > 0) return;

            TopMeta.Verify(context, contextIndex, contextType);
        }
    }

    [System.Diagnostics.DebuggerDisplay("{GetType().Name} {Name}")]
    public abstract class CobolMetaBase : NamedBase
    {
        protected CobolMetaBase()
        {
        }

        protected CobolMetaBase(NamedBase obj) : base(obj)
        {
        }

        public string CobolName { get; set; }
        private CobolUserAttributes _UserAttributes;

        /// <summary>
        /// Created on first read from the node's path at that moment; the stored path is not
        /// updated if Name or Parent changes later. Assigning null makes the next read create a new
        /// set.
        /// </summary>
        public CobolUserAttributes UserAttributes
        {
            get
            {
                if (_UserAttributes == null)
                    CreateUserAttributes();
                return _UserAttributes;
            }
            set => _UserAttributes = value;
        }

        [XmlIgnore]
        public MemberType MemberType { get; set; }

        /// <summary>
        /// Gives 0 whenever the redefine match type is None, whatever start position is stored.
        /// </summary>
        public int RedefinerStartOffset
        {
            get
            {
                if (UserAttributes != null && UserAttributes.RedefineMatchType != RedefineMatchType.None)
                    return UserAttributes.RedefineValueStartPosition;
                return 0;
            }
        }

        public int RedefineValueLength
        {
            get
            {
                if (UserAttributes != null && UserAttributes.RedefineMatchType != RedefineMatchType.None)
                    return UserAttributes.RedefineValueLength;
                return 0;
            }
        }

        [XmlIgnore]
        public NamedObjectList<CobolMetaBase> Redefiners { get; } = new NamedObjectList<CobolMetaBase>();

        /// <summary>
        /// True when RedefinesCobolName holds a name. The Redefiners list is separate and is not
        /// filled here.
        /// </summary>
        public bool IsRedefiner => !String.IsNullOrEmpty(RedefinesCobolName);


        public string RedefinesCobolName { get; set; }

        [XmlIgnore]
        public CobolMetaObject Parent { get; set; }

        [XmlIgnore]
        public int StartPosition { get; set; }

        public virtual int Length { get; set; }

        public int IndexInParent { get; set; } = -1;

        private void CreateUserAttributes()
        {
            UserAttributes = new CobolUserAttributes { PathStr = GetPath() };
            UserAttributes.Path = new ObjectPath(UserAttributes.PathStr);
        }

        /// <summary>
        /// Joins names from the top node down with dots. For example, a node AMOUNT whose parent is
        /// REC, where REC has no parent, gives REC.AMOUNT.
        /// </summary>
        public string GetPath()
        {
            if (Parent != null)
            {
                return Parent.GetPath() + "." + Name;
            }

            return Name;
        }

        internal abstract void SetStartPos(int startAt);
    }
}
