/*
 * Base for mappers that fill one destination field. The destination is held twice: as the string
 * DestinationFieldPath, which XML serialization stores, and as the parsed ObjectPath
 * DestinationPath. The string setter rebuilds the path, while internal code sets both directly so
 * that a normalized path is kept. VerifyMapper runs Verify, which reparses, normalizes and
 * validates the path against the destination layout, and then asks the subclass for its source
 * paths. Initialize caches the field index, data type and CLR type from the verified path, and
 * ChangeType uses them at runtime to convert values, logging failures on the destination record.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    [Serializable]
    [DebuggerDisplay("{GetType().Name} {DestinationFieldPath}")]
    [XmlInclude(typeof(DirectFieldMapper))]
    [XmlInclude(typeof(CodeLookupMapper))]
    [XmlInclude(typeof(TableLookupMapper))]
    [XmlInclude(typeof(MultiColumnLookupMapper))]
    [XmlInclude(typeof(SqlStatementMapper))]
    [XmlInclude(typeof(ExpressionMapper))]
    [XmlInclude(typeof(ValueMapper))]
    [XmlInclude(typeof(NullMapper))]
    [XmlInclude(typeof(Anchor))]
    public abstract class FieldMapperBase :
        IFieldMap,
        IVerifiable,
        ICloneable
    {
        public string Description;

        [XmlIgnore]
        public VerificationMessageList Errors { get; } = new VerificationMessageList();

        private string _DestinationFieldPath;

        private ObjectPath _DestinationPath;

        private bool _IsValidated;

        private string _Name;

        private ObjectPath[] _SourcePaths;

        public FieldMapperBase()
        {
        }

        /// <summary>
        /// Setting DestinationFieldPath first parses the string, and the path is then replaced by a
        /// copy of the source's path, so any normalization already done on the source is kept. Only
        /// the path, the string and Description are copied here.
        /// </summary>
        internal FieldMapperBase(FieldMapperBase source)
        {
            DestinationFieldPath = source.DestinationFieldPath;

            if (source.DestinationPath != null)
            {
                DestinationPath = new ObjectPath(source.DestinationPath);
            }

            Description = source.Description;
        }

        public FieldMapperBase(ObjectPath destination)
        {
            DestinationFieldPath = destination.ToString();
        }

        public AggregateMapFunctionType AggregateFunction { get; set; }

        /// <summary>
        /// Sets the path and the string through SetDestinationPath rather than through the string
        /// setter, which would reparse the string and replace the relative path object.
        /// </summary>
        public virtual void MakePathsRelativeTo(NetInterpreter interpreter, ObjectPath[] referencePaths)
        {
            var relativePath = ObjectPath.BuildRelativeTo(DestinationPath, referencePaths);
            SetDestinationPath(relativePath, relativePath.ToString());
        }

        [XmlIgnore]
        public string Name
        {
            // Falls back to the destination path when no name was set, so an unnamed mapper is
            // shown by its target field.
            get => !string.IsNullOrEmpty(_Name) ? _Name : DestinationFieldPath;
            set => _Name = value;
        }

        [XmlAttribute("DestinationFieldName")]
        public string DestinationFieldPath
        {
            get => _DestinationFieldPath;
            set
            {
                _DestinationFieldPath = value;
                // Clearing first means a null or empty value leaves DestinationPath null instead
                // of keeping the previous path.
                DestinationPath = null;

                if (string.IsNullOrEmpty(_DestinationFieldPath))
                {
                    return;
                }

                DestinationPath = new ObjectPath(DestinationFieldPath, true);
            }
        }

        [XmlIgnore]
        public int DestinationFieldIndex { get; private set; }

        [XmlIgnore]
        [JsonIgnore]
        public Type FieldType { get; private set; }

        [XmlIgnore]
        public DataType DataType { get; private set; }

        [XmlIgnore]
        public ObjectPath DestinationPath
        {
            get => _DestinationPath;
            set => _DestinationPath = value;
        }

        public ObjectPath SourceObjectPath { get; set; }

        public virtual bool HasDestinationPaths => false;

        [XmlIgnore]
        public virtual ObjectPath[] SourcePaths
        {
            // Never returns null: an unset value reads as an empty array.
            get => _SourcePaths ?? [];
            internal set => _SourcePaths = value;
        }

        public abstract void Process(IDataflowTask args, IDataObject obj = null);

        /// <summary>
        /// The context must be a MapperVerificationContext, or the cast throws. Once the path has
        /// parsed, the checks form an else-if chain, so only the first one that fails is reported.
        /// </summary>
        public virtual void Verify(VerificationContext context, int contextIndex, object contextType = null)
        {
            var mvc = (MapperVerificationContext)context;
            
            if (string.IsNullOrEmpty(DestinationFieldPath))
            {
                var error = string.Format(Localization.Localizable.Messages.DestinationFieldInMapperCannotBeNull.Text, DestinationFieldPath);
                mvc.Errors.Add(new VerificationMessage(error, Detail, contextIndex, ContextType.Mapper));
            }
            else
            {
                try
                {
                    // Reparses from the string, so any earlier path object is discarded before
                    // normalization and validation.
                    DestinationPath = new ObjectPath(DestinationFieldPath);
                    CorrectPre40DestinationPath(mvc);
                    DestinationPath.Validate(mvc.MapContext.DestinationMeta);
                    DestinationFieldIndex = DestinationPath.ElementIndex;
                }
                catch (CPException ex)
                {
                    var error = string.Format(Localization.Localizable.Messages.ErrorValidatingDestinationPathP0_P1.Text, DestinationFieldPath,
                        ex.Message);
                    context.Errors.Add(new VerificationMessage(error, DestinationFieldPath, contextIndex, ContextType.Mapper)
                    {
                        ErrorInfo = new ErrorInfo(ex)
                    });

                    // A path that fails to parse or validate stops verification here, because the
                    // later checks need a usable path.
                    return;
                }

                if (DestinationPath == null || !DestinationPath.IsValid(mvc.MapContext.DestinationMeta))
                {
                    var error = string.Format(Localization.Localizable.Messages.FieldP0DoesNotExistInDestinationLayout.Text, DestinationFieldPath);
                    mvc.Errors.Add(new VerificationMessage(error, Detail, contextIndex, ContextType.Mapper));
                }
                else if (DestinationPath.DataType == DataType.Binary && mvc.Mapper.DestinationLayout is FileLayout)
                {
                    var error = string.Format(Localization.Localizable.Messages.MappingToAFieldWithBinaryDataIsNotSupportedForAFileDestination_YouCanCreateABase64TypeFieldInstead.Text);
                    mvc.Errors.Add(new VerificationMessage(error, Detail, contextIndex, ContextType.Mapper));
                }
                else if (this is IDirectMapper && SourceType == null)
                {
                    var error = string.Format(Localization.Localizable.Messages.DestinationFieldP0IsMappedToASourceWithNoValidDataType_PleaseSpecifySourceFieldDataType.Text, DestinationFieldPath);
                    mvc.Errors.Add(new VerificationMessage(error, Detail, contextIndex, ContextType.Mapper));
                }
                
                else if (DestinationPath == null || DestinationPath.Type == null)
                {
                    var error = string.Format(Localization.Localizable.Messages.DestinationFieldP0HasNoValidDataType.Text, DestinationFieldPath);
                    mvc.Errors.Add(new VerificationMessage(error, Detail, contextIndex, ContextType.Mapper));
                }
                else
                {
                    IMetaElement metaElement = DestinationPath.MetaElement;
                    if (metaElement is IColumn column)
                    {
                        bool isDatabaseLayout = mvc.Mapper.DestinationLayout is DbLayout;
                        var provider = (mvc.Mapper.DestinationLayout as DbLayout)?.WriterOptions.DbInfo.DataProvider;
                        // The `is ... or ...` pattern binds tighter than &&, so this is true only
                        // for a DbLayout destination whose provider is Oledb, Sqlnc or SqlServer.
                        var createableRestricted = isDatabaseLayout && provider is DataProviderType.Oledb or DataProviderType.Sqlnc or DataProviderType.SqlServer;
                        // On those providers a column is refused when it is calculated, or when it
                        // is not createable, not updateable and not a primary key. For example, a
                        // read-only non-key column fails, while a read-only primary key passes.
                        if (createableRestricted && (column.IsCalculated || !column.IsCreateable && !column.IsUpdateable && !column.IsPrimaryKey))
                        {
                            var error = string.Format(Localization.Localizable.Messages.ThisFieldCannotBeMapped_DatabaseDoesNotAllowInsertupdateOnThisFieldP0.Text, metaElement.Name);
                            mvc.Errors.Add(new VerificationMessage(error, Detail, contextIndex, ContextType.Mapper));
                        }
                        
                    }
                }
            }

        }

        /// <summary>
        /// Normalizes the first node to the destination layout's name. A one-node path such as
        /// Amount gains the layout name in front, and a longer path starting with Destination has
        /// that node renamed. With a layout named Orders, both Amount and Destination.Amount become
        /// Orders.Amount.
        /// </summary>
        private void CorrectPre40DestinationPath(MapperVerificationContext svc)
        {
            if (DestinationPath.Count == 1)
            {
                DestinationPath.Nodes.Insert(0, new ObjectPathNode(svc.MapContext.DestinationMeta.Name));
            }
            else if (DestinationPath[0].Name == "Destination") // backwards compatibility
            {
                DestinationPath.Nodes.SetName(0, svc.MapContext.DestinationMeta.Name);
            }

            // Written to the field, not the property, because the setter would reparse the string
            // and replace the normalized path that is about to be validated.
            _DestinationFieldPath = DestinationPath.ToString();
        }

        internal void SetDestinationPath(ObjectPath path, string pathString)
        {
            DestinationPath = path;
            _DestinationFieldPath = pathString;
        }

        /// <summary>
        /// On the first call, parses the path and validates it against the destination layout;
        /// later calls return the cached path without validating again.
        /// </summary>
        public virtual ObjectPath[] GetDestinationPaths(IMapContext context, NetInterpreter interpreter)
        {
            if (DestinationPath != null)
            {
                return new[] { DestinationPath };
            }

            DestinationPath = new ObjectPath(DestinationFieldPath);
            DestinationPath.Validate(context.DestinationMeta);

            return new[] { DestinationPath };
        }

        public abstract ObjectPath[] GetSourcePaths(IMapContext context, NetInterpreter interpreter);

        /// <summary>
        /// Rewrites the container (first) segment of a dotted path. With containerName Source and
        /// newContainerName Src, Amount becomes Src.Amount and Source.Amount becomes Src.Amount.
        /// Other.Amount and Source. are returned unchanged, and null or empty input is returned as
        /// is.
        /// </summary>
        protected string ProcessPath(string path, string containerName, string newContainerName)
        {
            string result = path;
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }

            if (path.IndexOf(".", StringComparison.Ordinal) < 0)
            {
                result = newContainerName + "." + path;
            }
            else
            {
                int p = path.IndexOf(".", StringComparison.Ordinal);
                if (p + 1 < path.Length)
                {
                    string top = path.Substring(0, path.IndexOf(".", StringComparison.Ordinal));
                    if (top == containerName)
                    {
                        result = newContainerName + "." + path.Substring(p + 1);
                    }
                }
            }

            return result;
        }

        [XmlIgnore]
        [JsonIgnore]
        public abstract Type SourceType { get; }

        public IDataObject Processed { get; set; }

        public abstract string Detail { get; }

        /// <summary>
        /// Asks the dependency generator for the paths an expression reads, renames each first node
        /// to its meta object's name, and keeps only distinct paths that start at topMeta. Language
        /// errors are rethrown as a TransferException whose message names the destination field.
        /// </summary>
        protected ObjectPath[] GetExpressionPaths(NetInterpreter interpreter, string expressionText, IMetaObject topMeta)
        {
            if (string.IsNullOrEmpty(expressionText))
            {
                return [];
            }

            try
            {
                var dependencies = DependencyGenerator.GetDependencies(expressionText, interpreter);
                var paths        = new List<ObjectPath>();
                foreach (var path in dependencies)
                {
                    path.Nodes.SetName(0, path.FirstNode.Meta.Name);
                    if (path.StartMeta == topMeta && !paths.Contains(path))
                    {
                        paths.Add(path);
                    }
                }

                return paths.ToArray();
            }
            catch (LangException ex)
            {
                var mapping = string.Format(Localization.Localizable.Messages.MappingForP0P1.Text, DestinationFieldPath, ex.Message);
                throw new TransferException(mapping, ex);
            }
        }

        /// <summary>
        /// Converts a value to the destination field's type using the DataType and FieldType cached
        /// by SetRuntimeProperties; an Unknown data type passes the value through. On failure, the
        /// destination record gets a mapping message with the field index and name, its status
        /// becomes Error, and null is returned.
        /// </summary>
        public object ChangeType(IDataObject record, object value, RecordObject destinationRecord)
        {
            var dataType = DataType;
            if (dataType == DataType.Unknown)
            {
                return value;
            }

            // Destination type comes from the destination model. But the context type comes from the expression.
            // If they don't match, the expression is wrong.
            var type = FieldType ?? typeof(object);
            if (TryChangeType(value, dataType, type, out var result))
            {
                return result;
            }

            var error = string.Format(Localization.Localizable.Messages.CannotConvertValueP0ToDataTypeP1.Text, value, DataType);
            destinationRecord.Messages.Add(
                new LogMessageInfo(DestinationFieldIndex, DestinationPath.MetaElement.Name,
                    error, ProcessingStep.Mapping) { Value = value?.ToString() });
            destinationRecord.RecordStatus = RecordStatus.Error;
            return null;
        }

        /// <summary>
        /// A null value succeeds with a null result. The target type goes through
        /// GetUnderlyingNullableType before the exact-type check. For Blob or Base64 targets, byte
        /// arrays become Base64 text (for example, bytes 1, 2, 3 become AQID), and for Image or
        /// Binary targets, Base64 strings are decoded to bytes. Everything else goes to
        /// ValueConverter, and any exception, such as a malformed Base64 string, yields false.
        /// </summary>
        public static bool TryChangeType(object value, DataType dataType, Type type, out object result)
        {
            result = null;
            if (value == null)
            {
                return true;
            }

            type = type.GetUnderlyingNullableType();

            // if types match, there's nothing to do
            if (value.GetType() == type)
            {
                result = value;
                return true;
            }

            try
            {
                if (dataType == DataType.Blob && value is byte[] byteArray)
                {
                    result = Convert.ToBase64String(byteArray);
                    return true;
                }
                if (dataType is DataType.Image or DataType.Binary && value is string base64String)
                {
                    result = Convert.FromBase64String(base64String);
                    return true;
                }
                if (dataType == DataType.Base64 && value is byte[] imageByteArray)
                {
                    result = Convert.ToBase64String(imageByteArray);
                    return true;
                }

                return ValueConverter.TryConvertIncomingData(value, type, out result);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Runs Verify and copies into the mapper only the errors this call added: with 3 errors
        /// already in the context and 2 added, entries 3 and 4 are copied. Source paths are
        /// computed only when there were no new errors, so GetSourcePaths works with a verified
        /// destination.
        /// </summary>
        public static void VerifyMapper(MapperVerificationContext mvc, FieldMapperBase mapper, int index,
            object contextType)
        {
            var errorCount = mvc.Errors.Count;
            mapper.Verify(mvc, index, contextType);
            mapper.Errors.Clear();
            for (int i = errorCount; i < mvc.Errors.Count; ++i)
            {
                mapper.Errors.Add(mvc.Errors[i]);
            }

            mapper.VerificationStatus = mapper.Errors.Count == 0 ? VerificationStatus.VerifiedSuccessfully : VerificationStatus.ErrorsInVerification;

            if (mapper.Errors.Count == 0)
            {
                mapper.SourcePaths = mapper.GetSourcePaths(mvc.MapContext, mvc.Interpreter);
            }
        }

        [XmlIgnore]
        public VerificationStatus VerificationStatus { get; set; }

        [XmlIgnore]
        internal virtual bool IsValidated
        {
            get => _IsValidated;
            set => _IsValidated = value;
        }

        public virtual void Initialize(NetInterpreter interpreter)
        {
            SetRuntimeProperties();
        }

        /// <summary>
        /// Needs the destination path to be set, normally by verification. With no path, the index
        /// is -1, the data type takes its default and FieldType is null.
        /// </summary>
        protected void SetRuntimeProperties()
        {
            DestinationFieldIndex = DestinationPath?.ElementIndex ?? -1;
            DataType = DestinationPath?.DataType ?? default;
            FieldType = DestinationPath?.Type;
        }

        public virtual void Close()
        {
        }

        /// <summary>
        /// Mappers without database lookups report none and ignore replacements; lookup mappers
        /// override both.
        /// </summary>
        internal virtual IEnumerable<DatabaseInfo> GetDbInfos() => [];

        internal virtual void ReplaceDbInfos(DatabaseInfoMapCollection maps)
        {
        }

        public abstract object Clone();

        public abstract string MapperType { get; }
    }
}
