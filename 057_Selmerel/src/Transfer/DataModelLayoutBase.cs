/*
 * Binds a database layout to a data model and a base object within that model, and builds the
 * tree-shaped meta description that the layout exposes as Meta. The model, the model document and
 * the source meta are each loaded on first read and cached in fields. Setting DataModel or
 * BaseObjectName, renaming the layout, or changing AllowCollections clears or rebuilds the cached
 * meta. SetupBaseMeta asks the provider of DbInfo for model info and copies the base object's
 * tree, limited to the current view's aliases, into a new object named after the layout. Verify
 * reloads the model and checks the base object before it builds the meta and runs the validation
 * rules.
 */
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public abstract class DataModelLayoutBase : DbLayoutBase, ITreeLayout
    {
        private string _BaseObjectName;
        private IDataModel _DataModel;
        private DataModelDocumentBase _DataModelDocument;
        /// <summary>
        /// Starts as an empty path; its setter switches DataModelSource to UseSpecified whenever a
        /// non-empty UNC path is assigned.
        /// </summary>
        private SharedResourceFilePath _DataModelPathResolved = new SharedResourceFilePath();
        protected IMetaObject _SourceMeta;

        public virtual DataModelSource DataModelSource { get; set; } = DataModelSource.UseConnectionBasedModel;

        protected DataModelLayoutBase()
        {
        }

        /// <summary>
        /// The order matters here: BaseObjectName must be set before DataModel, because the
        /// DataModel setter clears a name the model lacks and builds meta from it. The source's
        /// meta then replaces whatever that build produced.
        /// </summary>
        protected DataModelLayoutBase(DataModelLayoutBase source)
        {
            BaseObjectName = source.BaseObjectName;
            DataModel      = source.DataModel;
            _SourceMeta    = source.SourceMeta;
        }

        [XmlIgnore]
        public IDataModel DbDataModel
        {
            get => DataModel;
            set => DataModel = value;
        }

        [XmlIgnore]
        public IDataModel DataModel
        {
            // The result is cached only when it is non-null, so a failed load is retried on the
            // next read.
            get { return _DataModel ??= LoadDataModel(); }
            set
            {
                _DataModel = value;

                if (_DataModel != null)
                {
                    // A base object name that is missing from the new model is cleared, which also
                    // drops the cached meta through the BaseObjectName setter.
                    if (_DataModel.MetaObjects.IndexOf(BaseObjectName) < 0)
                        BaseObjectName = string.Empty;
                    SetupBaseMeta();
                }
            }
        }

        [XmlIgnore]
        public DataModelDocumentBase DataModelDocument => _DataModelDocument ??= LoadDataModelDocument();

        public bool AllowCollections { get; set; }

        [XmlIgnore]
        public IMetaObject SourceMeta
        {
            get
            {
                // The rebuild can still leave the field null, for example when no model or base
                // object name is set.
                if (_SourceMeta == null)
                    SetupBaseMeta();

                return _SourceMeta;
            }
            set => _SourceMeta = value;
        }

        [XmlIgnore]
        public DataModelContext Context
        {
            get
            {
                // Built afresh on every read; reading Model may trigger a lazy model load.
                var ctxt = new DataModelContext
                           {
                               Model              = DataModel,
                               BaseObjectName     = BaseObjectName,
                               BaseObjectAlias    = Name,
                               DataProviderType   = DbInfo.DataProvider,
                               Schema             = DbInfo.Schema
                           };

                // BaseMeta is looked up only for a non-blank name and stays unset otherwise.
                if (!string.IsNullOrWhiteSpace(BaseObjectName))
                    ctxt.BaseMeta = DataModel?.MetaObjects[BaseObjectName];

                return ctxt;
            }
        }

        [XmlAttribute("SourceObjectName")]
        public string BaseObjectName
        {
            get => _BaseObjectName;
            set
            {
                _BaseObjectName = value;
                // Clearing the cached meta makes the next SourceMeta read rebuild it for the new
                // object.
                _SourceMeta = null;
            }
        }

        protected string ShortDescription
        {
            get
            {
                if (DataModel == null || DataModelPathResolved == null)
                {
                    if (!string.IsNullOrEmpty(BaseObjectName))
                        return BaseObjectName;

                    return string.Empty;
                }

                // For a resolved path ending in Sales.mdl and base object Order, this yields
                // "Sales(Order)".
                return $"{FilePath.GetFileNameWithoutExtension(DataModelPathResolved.UncPath)}({BaseObjectName})";
            }
        }

        public virtual SharedResourceFilePath DataModelPathResolved
        {
            get => _DataModelPathResolved;
            set
            {
                _DataModelPathResolved = value;
                if (value != null && !string.IsNullOrEmpty(value.UncPath))
                    DataModelSource = DataModelSource.UseSpecified;
            }
        }

        public void SetAllowCollections(bool value)
        {
            AllowCollections = value;
            // Dropping the cached model makes SetupBaseMeta's DataModel read load it again.
            _DataModel = null;
            SetupBaseMeta();
        }

        public void Renamed(string newName)
        {
            Name = newName;
            // The root meta object carries the layout's Name, so a rename needs a rebuild.
            SetupBaseMeta();
        }

        protected virtual void SetupBaseMeta()
        {
            _SourceMeta = null;
            if (DataModel == null || string.IsNullOrEmpty(BaseObjectName))
            {
                return;
            }

            var info = (DataModelInfo)LoadDataModelInfo(DbInfo);
            if (info == null)
                return;
            var aliases = info.GetCurrentViewEntityAliases();

            // The tree for the base object is restricted to the aliases of the current view. Its
            // elements and references are copied into a root named after the layout, and its
            // children are copied only when collections are allowed.
            var cloned = info.GetMetaObjectTree(BaseObjectName, aliases.ToList());
            var mo = new MetaObject(Name);
            mo.Elements.AddRange(cloned.Elements);
            mo.Referenced.AddRange(cloned.Referenced);

            if (AllowCollections)
                mo.Children.AddRange(cloned.Children);

            _SourceMeta = mo;
        }

        private void ReBuildMeta(MetaObject meta)
        {
            var info = (DataModelInfo)LoadDataModelInfo(DbInfo);
            var aliases = info.GetCurrentViewEntityAliases();

            // Drops referenced objects whose names are not current view aliases, then recurses
            // into each remaining one whose parent is set and is not named like this object.
            meta.Referenced.RemoveAll(parent => !aliases.Contains(parent.Name));

            foreach (MetaObject mo in meta.Referenced)
            {
                var parent = mo.Parent;
                if (parent != null)
                {
                    if (parent.Name == meta.Name)
                        continue;
                    ReBuildMeta(mo);
                }
            }
        }

        protected DataModelDocumentBase LoadDataModelDocument()
        {
            if (string.IsNullOrEmpty(DataModelPathResolved.UncPath))
                return null;

            var extension = FilePath.GetExtension(DataModelPathResolved.UncPath);

            // The Mdl extension is compared without regard to case, while Vda and Vmdl are
            // compared case-sensitively.
            if (extension.ToLower().EndsWith(FileType.Mdl.GetDescription().ToLower()) ||
                extension.EndsWith(FileType.Vda.GetDescription()))
                return LoadMdlDocFromFile();

            if (extension.EndsWith(FileType.Vmdl.GetDescription()))
                return LoadVmdlDocFromFile();

            return null;
        }

        private DataModelDocumentBase LoadVmdlDocFromFile()
        {
            if (string.IsNullOrEmpty(DataModelPathResolved.UncPath))
                return null;

            var vdmp = new DataModelDocumentVirtualPersister(null, false);
            var doc  = vdmp.LoadXmlFromFile(DataModelPathResolved.UncPath);
            return doc;
        }

        private DataModelDocumentBase LoadMdlDocFromFile()
        {
            if (string.IsNullOrEmpty(DataModelPathResolved.UncPath))
                return null;

            var dmp = new DataModelDocumentPersister(null, false);
            var doc = dmp.LoadXmlFromFile(DataModelPathResolved.UncPath);
            // Only documents loaded through this persister are repaired after loading.
            doc?.RepairModel();
            return doc;
        }

        public virtual IDataModel LoadDataModel(DatabaseInfo info)
        {
            return LoadDataModelInfo(info)?.DataModel;
        }

        public IDataModelInfo LoadDataModelInfo(DatabaseInfo dbInfo)
        {
            try
            {
                // Returns null when the database info is not set or its provider is not an
                // IAdmDbProvider; CPException is rethrown wrapped in a TransferException.
                if (dbInfo.IsNotSet) return null;
                return (dbInfo.GetProvider() as IAdmDbProvider)
                    ?.GetDataModelInfo(dbInfo);
            }
            catch (CPException e)
            {
                throw new TransferException(e, null);
            }
        }

        protected virtual IDataModel LoadDataModel()
        {
            return LoadDataModel(DbInfo);
        }

        public override IMetaObject Meta => SourceMeta;

        public override bool IsTreeLayout => true;

        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            if (string.IsNullOrEmpty(BaseObjectName))
            {
                context.Errors.Add(new VerificationMessage(Selmerel.Localization.Localizable.Messages.BaseObjectIsNotSpecified.Text));
                return;
            }

            // Assigning a freshly loaded model clears a base object name that the model lacks.
            // Restoring the name afterwards lets the check below report which object is missing.
            var baseObjectName = BaseObjectName;
            DbDataModel = LoadDataModel();
            BaseObjectName = baseObjectName;

            if (DataModel == null)
            {
                context.Errors.Add(new VerificationMessage(string.Format(Selmerel.Localization.Localizable.Messages.DataModelIsNotSelected.Text)));
                return;
            }

            if (DataModel.MetaObjects.IndexOf(BaseObjectName) < 0)
            {
                context.Errors.Add(new VerificationMessage(string.Format(Selmerel.Localization.Localizable.Messages.BaseObjectP0DoesNotExistInDataModelP1.Text, BaseObjectName, DataModel.Name)));

                return;
            }

            // Meta is rebuilt only after the model and the base object pass these checks.
            SetupBaseMeta();
            ValidationRules.Verify(context, contextIndex, ContextType.DestinationValidationRule);
        }
    }
}
