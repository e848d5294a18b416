/*
 * Builds and checks a query over a data model object. Source paths come from ProcessSourcePaths
 * or, when none were given, from every element of Meta. GetAQL joins these paths into a SELECT
 * whose FROM, WHERE and ORDER BY parts come from the context built by GetCOqlContext. That context
 * combines the Filter, the free-text WhereClause and the OrderElements list. Verify checks the
 * filter, each field path and each order path against the data model context, and validation also
 * writes each field's data type and length.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Oql;
using Selmerel.Query;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Selmerel.Localization;
using System.Data;
using Common = Selmerel.Core.Common;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Data model source and resolved model path are stored in the reader options, so those options
	/// must exist before either value is set.
	/// </summary>
	[Serializable]
	public class QueryLayout : DataModelLayoutBase, ISourceLayout
	{ 
		public QueryLayout()
		{
			_ReaderOptions = new QueryReaderOptions();
			_WriterOptions = new WriterOptions();
			_ReaderOptions.Layout = this;
			_WriterOptions.Layout = this;
			// _Filter has already been created by its field initializer when this body runs.
			_Filter.Name = "QueryLayout Filter";
			SupportsSourcePreview = false;
		}

		/// <summary>
		/// Copies through the base constructor, then takes the same option objects the source holds
		/// and points their Layout at this instance; from the filter, only its name is copied.
		/// </summary>
		public QueryLayout(QueryLayout source) : base(source)
		{
			_ReaderOptions = source._ReaderOptions;
			_WriterOptions = source._WriterOptions;
			_ReaderOptions.Layout = this;
			_WriterOptions.Layout = this;
			_Filter.Name = source._Filter.Name;
		}

		public override string ShortDescriptionSource => ShortDescription;

        /// <summary>
        /// Paths set by ProcessSourcePaths; when this is null or empty, GetSourcePaths builds one
        /// path per element of Meta instead.
        /// </summary>
        private List<ObjectPath> _SourcePaths = null;

        [XmlElement("DefaultReaderOptions")]
        public QueryReaderOptions ReaderOptions
        {
            get { return _ReaderOptions as QueryReaderOptions; }
            set { _ReaderOptions = value; }
        }

        [XmlAttribute]
        public string WhereClause;

        private Filter _Filter = new Filter();

        [XmlElement]
        public Filter Filter
        {
            get
            {
                return _Filter;
            }
            set
            {
                _Filter = value;
                if (value != null)
                {
                    try
                    {
                        // A TransferException raised while assigning the context is ignored, so
                        // the filter is still stored, without a context.
                        _Filter.Context = Context;
                    }
                    catch (TransferException)
                    {

                    }    
                }
            }
        }

        /// <summary>
        /// ORDER BY entries, appended in list order; BuildOrderBy and ValidateOrderByElements read
        /// them through OrderElements.
        /// </summary>
        internal List<OrderByElement> _OrderByElements = new List<OrderByElement>();

        public List<OrderByElement> OrderElements => _OrderByElements;

		internal override bool NeedsSourcePath => true;

		public override RecordType RecordType => RecordType.Query;

		public override BaseLayout CreateLayout()
		{
			return new QueryLayout();
		}

		public override BaseField CreateField()
		{
			return new QueryLayoutField();
		}

		/// <summary>
		/// The object initializer runs after the constructor, so setting DataModelSource here
		/// reaches the reader options the constructor created.
		/// </summary>
		public static QueryLayout Build(DatabaseInfo dbInfo)
		{
			return new QueryLayout
			{
				DbInfo = dbInfo,
				DataModelSource = DataModelSource.AutoBuild
			};
		}

		internal override DatabaseInfo[] GetSourceDbInfo()
		{
			// A source connection is reported only when the reader overrides the data model's one;
			// otherwise an empty array is returned.
			if (ReaderOptions.OverrideDataModelDbInfo)
				return new DatabaseInfo[] { ReaderOptions.DbInfo };

			return Array.Empty<DatabaseInfo>();
		}

		internal override void ReplaceSourceDbInfos(DatabaseInfoMapCollection maps)
		{
			// With an override or an auto-built model, the reader's DbInfo is replaced. Otherwise
			// a database data model gets its own DbInfo replaced, and any other model is left
			// unchanged.
			if (ReaderOptions.OverrideDataModelDbInfo || DataModelSource == DataModelSource.AutoBuild)
				ReaderOptions.DbInfo = maps.GetReplacement(ReaderOptions.DbInfo);

			else if (DataModel is IDbDataModel idm)
				idm.DbInfo = maps.GetReplacement(idm.DbInfo);
		}

        public override BaseLayout Clone()
        {
            return new QueryLayout(this);
        }

        public override DataModelSource DataModelSource
        {
            get => ReaderOptions.DataModelSource;
            set => ReaderOptions.DataModelSource = value;
        }

        public override SharedResourceFilePath DataModelPathResolved
        {
            get => ReaderOptions.DataModelPathResolved;
            set => ReaderOptions.DataModelPathResolved = value;
        }

        public override void ProcessSourcePaths(IEnumerable<ObjectPath> paths)
        {
            _SourcePaths = ProcessPaths(paths).ToList();
        }

		protected override ObjectPath AddObjectNode(ObjectPath sourcePath)
		{
			// When the second node belongs to another meta object, the path is rebuilt under a
			// node named after this layout's Meta, keeping copies of the nodes from index 1 on.
			// For example, [X, Orders, Total] becomes [MetaName, Orders, Total]. One-node paths,
			// and paths whose second node already uses Meta, are returned unchanged.
			if (sourcePath.Nodes.Count > 1 && sourcePath.Nodes[1].Meta != Meta)
			{
				ObjectPath newPath = new ObjectPath();
				ObjectPathNode baseNode = new ObjectPathNode(Meta.Name);
				newPath.Nodes.Add(baseNode);
				for (int i = 1; i < sourcePath.Nodes.Count; i++)
				{
					var currentNode = new ObjectPathNode(sourcePath.Nodes[i]);
					newPath.Nodes.Add(currentNode);
				}
				return newPath;
			}
			return sourcePath;
		}
        /// <summary>
        /// Any failure while building, including one from the context or from the path lookup, is
        /// rethrown as a TransferException with the same message.
        /// </summary>
        internal string GetAQL()
        {
            try
            {
                OqlContext oqlContext = GetCOqlContext();
                ObjectPath[] sourcePaths = GetSourcePaths();

                StringBuilder aql = new StringBuilder();
                aql.Append("SELECT ");

                // Paths are joined with bare commas; three paths give SELECT p1,p2,p3.
                for (var index = 0; index < sourcePaths.Length; index++)
                {
                    if (index > 0)
                        aql.Append(",");
                    aql.Append(sourcePaths[index]);
                }

                aql.Append($"\nFROM [{oqlContext.BaseObjectName}] ");
                // A blank combined clause adds no WHERE line at all.
                aql.Append(string.IsNullOrWhiteSpace(oqlContext.SqlWhereClause) ?
                    string.Empty : "\nWHERE " + oqlContext.SqlWhereClause);
                // OrderBy is either empty or already starts with its own newline and ORDER BY.
                aql.Append(oqlContext.OrderBy);

                return aql.ToString();
            }
            catch (Exception ex)
            {
                throw new TransferException(ex.Message, ex);
            }
        }

        internal ObjectPath[] GetSourcePaths()
        {
            if ((_SourcePaths == null || _SourcePaths.Count == 0))
            {
                return BuildSourcePathsForBaseObject();
            }

            // Stored paths are renamed in place, so after every call their first node carries
            // BaseObjectName.
            foreach (var path in _SourcePaths)
            {
                path[0].Name = BaseObjectName;
            }

            return _SourcePaths.ToArray();
        }

        private ObjectPath[] BuildSourcePathsForBaseObject()
        {
            var paths = new List<ObjectPath>();
            // One node object is shared by all the paths, so renaming it to BaseObjectName renames
            // the root of every path at once.
            ObjectPathNode baseNode = new ObjectPathNode(Name);
            foreach (IMetaElement field in Meta.Elements)
            {
                var path = new ObjectPath();
                path.Nodes.Add(baseNode);

                var element = new ObjectPathNode(field.Name);
                path.Nodes.Add(element);
                path[0].Name = BaseObjectName;
                paths.Add(path);
            }

            return paths.ToArray();
        }

        public List<BaseField> BuildFieldsForSourceObject()
        {
            var fields = new List<BaseField>();
            // Returns an empty list, not null, when no source meta is available.
            if (SourceMeta == null)
                return fields;

            fields.AddRange(SourceMeta.Elements.Cast<IMetaElement>().Select(element => BuildField(element)));

            return fields;
        }

        private BaseField BuildField(IMetaElement element)
        {
            var field = new QueryLayoutField
            {
                DataType = element.DataType
            };

            // A non-empty base object name becomes a prefix: base Orders and element Total give
            // the path Orders.Total, and with no base name the path is just Total.
            var baseObjectName = BaseObjectName;
            var storedProceduresPrefix = string.Empty;
            if (!string.IsNullOrEmpty(baseObjectName))
                storedProceduresPrefix = baseObjectName + ".";

            field.Path = storedProceduresPrefix + element.Name;
            field.Name = Common.MakeValidName(element.Name);

            // Length is copied only from database meta elements; other elements keep the field's
            // default length.
            if (element is IDbMetaElement dbMetaObject)
                field.Length = dbMetaObject.Length;

            return field;
        }


        /// <summary>
        /// Reads DbInfo.DataProvider and resolves BaseObjectName in the model, so DbInfo and
        /// DataModel must be set first.
        /// </summary>
        internal OqlContext GetCOqlContext()
        {
            var context = new OqlContext { Filter = Filter };
            context.Model = DataModel;
            context.DbInfo = DbInfo;
            context.DataProviderType = DbInfo.DataProvider;
            context.BaseObjectName = BaseObjectName;
            context.BaseObjectAlias = Name;
            context.BaseMeta = context.Model.GetMetaObjectTree(BaseObjectName);
            var orderByClause = new StringBuilder();
            BuildOrderBy(orderByClause);

            context.OrderBy = orderByClause.ToString();

            string filter = Filter.GetOql(DbInfo);
            // Every occurrence of where, Where or WHERE is removed, since GetAQL adds its own
            // WHERE keyword. With filter A = 1 and clause B = 2 the result is A = 1 AND B = 2;
            // when only one is present, that one is used as it is.
            string whereClause = WhereClause?.Replace("where", "")
                .Replace("Where", "")
                .Replace("WHERE", "");
            // Combine Filter and WhereClause if both exist
            context.SqlWhereClause = string.IsNullOrWhiteSpace(filter)
                ? whereClause
                : (string.IsNullOrWhiteSpace(whereClause)
                    ? filter
                    : $"{filter} AND {whereClause}");
            return context;
        }

        public string GetRuleQuerySql()
        {
            // Public entry to the query text built by GetAQL; failures come back as
            // TransferException.
            try
            {
                return GetAQL();
            }
            catch (Exception ex)
            {
                throw new TransferException(ex.Message, ex);
            }
        }

        internal void BuildOrderBy(StringBuilder builder)
        {
            // An empty list appends nothing. Two entries, Name ascending and Date descending, give
            // a newline followed by ORDER BY Name ASCENDING, Date DESCENDING. Any value other than
            // Ascending prints DESCENDING.
            for (int i = 0; i < OrderElements.Count; i++)
            {
                builder.Append(i == 0 ? "\nORDER BY " : ", ");
                builder.Append(OrderElements[i].Path);
                builder.Append(" ");
                builder.Append(OrderElements[i].SortOrder == SortOrder.Ascending ? "ASCENDING" : "DESCENDING");
            }
        }

        #region Verification Logic
        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            base.Verify(context, contextIndex, contextType);

            // Stops after the base checks if they already produced errors, so path checks never
            // run against a layout that failed them.
            if (context.Errors.Count > 0)
                return;

            // Filter messages are gathered in a separate context so they can be re-added with this
            // layout's index and type.
            var tempContext = new VerificationContext();

            // Verify all filter elements.
            if (Filter.Elements.Count > 0)
                Filter.Verify(tempContext);

            FillContextWithTempContextErrors(tempContext, context, contextIndex, contextType);

            ValidateResultElements(context, contextType);

            ValidateOrderByElements(context, contextType);

            base.Verify(context, contextIndex, contextType);
        }

        private void FillContextWithTempContextErrors(VerificationContext tempContext, VerificationContext context, int contextIndex, object contextType)
        {
            // Every message is cast to VerificationError; each copy keeps the text but gets an
            // empty element name.
            foreach (VerificationMessage message in tempContext.Messages)
            {
                var error = (VerificationError)message;
                var errMsg = new VerificationMessage(error.Message, "", contextIndex, contextType);
                context.Errors.Add(errMsg);
            }
        }

        internal void ValidateResultElements(VerificationContext context, object contextType)
        {
            var dataModelContext = Context;

            // Each field is cast to QueryLayoutField, so any other field type throws
            // InvalidCastException. A valid path also updates the field: its data type and length
            // come from the resolved meta element, with Boolean fixed at length 1.
            for (int i = 0; i < Fields.Count; i++)
            {
                var queryField = (QueryLayoutField)Fields[i];
                string path = queryField.Path;

                if (String.IsNullOrWhiteSpace(path))
                {
	                context.Errors.Add(new VerificationMessage(
		                string.Format(Localizable.Messages.FieldP0AtIndexP1IsMissingPath.Text, queryField.Name, i), queryField.Name, i, contextType));
                }

                try
                {
                    Oql.Oql.ValidateResultPath(dataModelContext, queryField.Path);
                    var element = (IDbMetaElement)Oql.Oql.GetMetaElement(dataModelContext, queryField.Path);
                    queryField.DataType = element.DataType;
                    queryField.Length = queryField.DataType == DataType.Boolean ? 1 : element.Length;
                }
                catch (CPException ex)
                {
                    context.Errors.Add(new VerificationMessage(
	                    string.Format(Localizable.Messages.PathP0IsInvalidForFieldP1_P2.Text, queryField.Path, queryField.Name, ex.Message), queryField.Name, i, contextType) 
                    { 
                        ErrorInfo = new ErrorInfo(ex)
                    });
                }
            }
        }

        private void ValidateOrderByElements(VerificationContext context, object contextType)
        {
            var dataModelContext = Context;

            for (int i = 0; i < OrderElements.Count; i++)
            {
                var orderByElement = OrderElements[i];

                // Order entries with no path are skipped rather than reported.
                if (string.IsNullOrEmpty(orderByElement.Path))
                    continue;

                try
                {
                    Oql.Oql.ValidateResultPath(dataModelContext, orderByElement.Path);
                }
                catch (CPException ex)
                {
                    context.Errors.Add(new VerificationMessage(
	                    string.Format(Localizable.Messages.InvalidPathP0InOrderByElement_P1.Text, orderByElement.Path, ex.Message), orderByElement.Path, i, contextType)
                    {
                        ErrorInfo = new ErrorInfo(ex)
                    });
                }
            }
        }
        #endregion
    }
}
