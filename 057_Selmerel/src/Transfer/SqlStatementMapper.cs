/*
 * Fills a destination field with the single value returned by a SQL statement whose text contains
 * bracketed parameters that the interpreter resolves. Verify compiles the statement, counts its
 * parameters and records whether any parameter refers to destination data. Initialize then
 * prepares the parameters after paths have been made relative, and Process resolves the text and
 * values for each record. Results are read from and added to a cache keyed by the parameter
 * values, and a query that returns nothing goes through the unmapped-value handling.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    public class SqlStatementMapper : CachedLookupMapperBase
    {
        /// <summary>
        /// Serves both as the mapper type name and as the label in Detail.
        /// </summary>
        private const string STR_SqlStatement = "SqlStatement";
        /// <summary>
        /// Set by verification when parameter paths start in the destination metadata; stays false
        /// until a verification that ends with no errors sets it.
        /// </summary>
        private bool _HasDestinationPaths;
        /// <summary>
        /// Parameter count of the compiled statement; zero turns off cache lookups in
        /// RetrieveValue.
        /// </summary>
        private int _NumberOfFields;
        private BracketedParameteredString _ParamStatement;
        private string _Statement;

        public SqlStatementMapper()
        {
        }

        /// <summary>
        /// The Statement setter runs first and creates a parameter string from the text, which is
        /// then replaced by a copy of the source's parameter string when there is one.
        /// </summary>
        public SqlStatementMapper(SqlStatementMapper source)
            : base(source)
        {
            Statement = source.Statement;
            if (source._ParamStatement != null)
                _ParamStatement = new BracketedParameteredString(source._ParamStatement);
            _NumberOfFields = source._NumberOfFields;
            _HasDestinationPaths = source._HasDestinationPaths;
        }

        public string Statement
        {
            get { return _Statement; }
            // Setting the text replaces the parameter string with a new one that this class has
            // not compiled or initialized, so Verify and Initialize are needed again before
            // Process.
            set
            {
                _Statement = value;
                _ParamStatement = new BracketedParameteredString(value);
            }
        }

        /// <summary>
        /// The interpolated part yields the format "SqlStatement : {0}", so the statement "select
        /// 1" gives "SqlStatement : select 1".
        /// </summary>
        public override string Detail => string.Format($"{STR_SqlStatement} : {{0}}", Statement);

        public override string MapperType => STR_SqlStatement;

        public override bool HasDestinationPaths => _HasDestinationPaths;

        internal override int NumberOfFields => _NumberOfFields;

        /// <summary>
        /// A null result leaves the destination field as it is, so whatever the unmapped-value
        /// handling wrote stays in place.
        /// </summary>
        public override void Process(IDataflowTask args, IDataObject obj = null)
        {
            var resolvedStatement = _ParamStatement.GetResolved(args.Interpreter);
            var vals = _ParamStatement.GetValues(args.Interpreter);
            var value = RetrieveValue(vals, resolvedStatement, args);

            if (value == null)
                return;

            args.Destination[DestinationFieldIndex] = ChangeType(args.Source, value, args.Destination);
        }

        internal override IDbCommand InitCommand()
        {
            var provider = GetProvider();
            return provider.CreateCommand();
        }

        /// <summary>
        /// Rewrites paths inside the parameters, then copies the text back into the field directly,
        /// bypassing the setter so the adjusted parameter string is kept.
        /// </summary>
        public override void MakePathsRelativeTo(NetInterpreter interpreter, ObjectPath[] relativePaths)
        {
            base.MakePathsRelativeTo(interpreter, relativePaths);
            if (_ParamStatement != null)
            {
                _ParamStatement.MakeRelativeTo(interpreter, relativePaths);
                _Statement = _ParamStatement.Statement;
            }
        }

        /// <summary>
        /// The cache is read only when caching is on and the statement has parameter values and
        /// compiled parameters; a null from the cache counts as a miss. A database result is added
        /// whenever it is non-null and there are parameter values. Null results are never cached,
        /// so a value with no row queries the database each time.
        /// </summary>
        internal object RetrieveValue(object[] paramValues, string resolvedStatement, IDataflowTask args)
        {
            object value = null;
            if (CacheLookupItems && paramValues.Length > 0 && NumberOfFields > 0)
                value = LookupCache.Retrieve(paramValues);

            if (value == null)
            {
                value = RetrieveValueFromDb(paramValues, resolvedStatement, args);

                if (value != null && paramValues.Length > 0)
                    LookupCache.Add(paramValues, value);
            }
            return value;
        }

        /// <summary>
        /// Only the command text is set, to the resolved statement; the provider is returned for
        /// running it.
        /// </summary>
        private IDbProvider SetParameterValues(object[] paramValues, IDbCommand command, string resolvedStatement)
        {
            var provider = GetProvider();
            command.CommandText = resolvedStatement;
            return provider;
        }

        /// <summary>
        /// Each call takes a pooled command and opens its own connection for the query, and the
        /// finally block returns the command to the pool in every case. A TransferException passes
        /// through unchanged; any other failure becomes a MapperException that names the
        /// destination field.
        /// </summary>
        internal virtual object RetrieveValueFromDb(object[] paramValues, string resolvedStatement, IDataflowTask args)
        {
            var command = CommandPool.Acquire();
            try
            {
                var provider = SetParameterValues(paramValues, command, resolvedStatement);

                using (var cnn = DbInfo.CreateAndOpenConnection(HostConnectionUsage.DataTransferTask))
                {
                    command.Connection = cnn;
                    var value = provider.ExecuteScalar(command);

                    if (value == null)
                    {
                        // When no row comes back, the unmapped-value option decides the outcome;
                        // null is returned so the field keeps whatever that handling put there.
                        HandleUnmappedValue(GetString(paramValues), args);
                        return null;
                    }
                    
                    return value;
                }
            }
            catch (TransferException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new MapperException(string.Format(Localizable.Messages.ErrorExecutingSQLStatementMapForFieldP0_P1.Text, DestinationFieldPath, ex.Message), ex);
            }
            finally
            {
                if (command != null)
                    CommandPool.Return(command);
            }
        }

        /// <summary>
        /// A LangException from base initialization or from preparing the parameters is rethrown as
        /// a MapperException.
        /// </summary>
        public override void Initialize(NetInterpreter interpreter)
        {
            try
            {
                base.Initialize(interpreter);
                // Parameters are built here, after MakePathsRelativeTo, so Process can run them.
                if (!string.IsNullOrEmpty(_Statement))
                    _ParamStatement?.Initialize(interpreter);
            }
            catch (Parser.LangException le)
            {
                throw new MapperException(le.Message, le);
            }
        }

        public override object Clone()
        {
            return new SqlStatementMapper(this);
        }

        private object[] GetValues(NetInterpreter interpreter)
        {
            try
            {
                return _ParamStatement.GetValues(interpreter);
            }
            catch (Parser.LangException le)
            {
                throw new TransferException(le.Message, le);
            }
        }

        /// <summary>
        /// Reports only the parameter paths whose first node belongs to the source metadata.
        /// </summary>
        public override ObjectPath[] GetSourcePaths(IMapContext context, NetInterpreter interpreter)
        {
            return GetPaths(interpreter, context.SourceMeta);
        }

        /// <summary>
        /// Appends the parameter paths that point into the destination metadata to the base class's
        /// destination paths.
        /// </summary>
        public override ObjectPath[] GetDestinationPaths(IMapContext context, NetInterpreter interpreter)
        {
            var destinationPaths = base.GetDestinationPaths(context, interpreter);
            var paramPaths = GetPaths(interpreter, context.DestinationMeta);

            var paths = new List<ObjectPath>();
            paths.AddRange(destinationPaths);
            paths.AddRange(paramPaths);
            return paths.ToArray();
        }

        /// <summary>
        /// Keeps paths whose first node's metadata is the given object, compared by reference, and
        /// renames that node to the metadata's own name; paths with no nodes are skipped. The kept
        /// path objects are changed in place.
        /// </summary>
        private ObjectPath[] GetPaths(NetInterpreter interpreter, IMetaObject topMeta)
        {
            var parameterPaths = new List<ObjectPath>();

            if (_ParamStatement != null)
            {
                var pathsInParameters = _ParamStatement.GetPaths(interpreter);
                foreach (var path in pathsInParameters)
                {
                    if (path.Nodes.Count != 0 && path.Nodes[0].Meta == topMeta)
                    {
                        path.Nodes.SetName(0, path.FirstNode.Meta.Name);
                        parameterPaths.Add(path);
                    }
                }
            }

            return parameterPaths.ToArray();
        }

        /// <summary>
        /// The context is cast to MapperVerificationContext, so any other context type throws. A
        /// missing database or an empty statement is reported and ends verification.
        /// _HasDestinationPaths is updated only when the context holds no errors at all, including
        /// errors from other checks that share it.
        /// </summary>
        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            var svc = (MapperVerificationContext) context;

            base.Verify(context, contextIndex, contextType);

            if (DbInfo == null)
            {
                context.Errors.Add(new VerificationMessage(string.Format(Localizable.Messages.DatabaseInfoIsNotProvidedForTheSQLStatement.Text), DestinationFieldPath, contextIndex, contextType));
                return;
            }
            if (string.IsNullOrEmpty(Statement))
            {
                context.Errors.Add(new VerificationMessage(string.Format(Localizable.Messages.SQLStatementIsNullForFieldP0.Text, DestinationFieldPath), DestinationFieldPath, contextIndex, contextType));
                return;
            }

            VerifyStatement(context, contextIndex, contextType);

            if (context.Errors.Count == 0)
            {
                _HasDestinationPaths = GetPaths(svc.Interpreter, svc.MapContext.DestinationMeta).Length > 0;
            }
        }

        /// <summary>
        /// Reparses the stored text and compiles it with the verification interpreter. A parse
        /// error becomes a message carrying the exception details, and the field count then keeps
        /// its earlier value.
        /// </summary>
        private void VerifyStatement(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            var svc = context as MapperVerificationContext;
            try
            {
                _ParamStatement = new BracketedParameteredString(_Statement);
                _ParamStatement.Compile(svc.Interpreter);
                _NumberOfFields = _ParamStatement.Parameters.Count;
            }
            catch (Parser.LangException le)
            {
                context.Errors.Add(new VerificationMessage(string.Format(Localizable.Messages.ErrorInSQLStatementForFieldMapperP0_P1.Text,
                            DestinationFieldPath, le.Message), DestinationFieldPath, contextIndex, contextType)
                { ErrorInfo = new ErrorInfo(le) });
            }
        }
    }
}
