/*
 * Base for statements that write one persistent object. It chooses delete, insert or update from
 * the object's state and builds SQL trees in StatementDom, which the provider's code generator
 * turns into text. Statements for child collections are gathered into ChildWriteStatements.
 * Subclasses implement Execute against an open transaction. The where-clause helpers read key,
 * lock-number and last-update-date elements from the object's metadata. Provider falls back to the
 * metamodel's data provider when none was taken from a DatabaseInfo, as after the parameterless
 * constructor.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Persistence
{
    [Serializable]
    public abstract class DMLStatement
    {
        [XmlElement(typeof(ChildWriteStatement))]
        public ArrayList ChildWriteStatements { get; } = new ArrayList();

        [XmlIgnore] public CPObject Instance;
        private IDbProvider _Provider;

        protected DMLStatement()
        {
        }

        protected DMLStatement(DatabaseInfo dbInfo)
        {
            DbInfo = dbInfo;
            // The provider is fixed once here from the DatabaseInfo, and the Provider getter then
            // uses it instead of the metamodel default.
            Provider = dbInfo.GetProvider();
        }

        public SqlBase StatementDom { get; set; }

        public abstract int Execute(IDbTransaction transaction);

        protected DatabaseInfo DbInfo { get; }

        /// <summary>
        /// AutoLoad is held false while the statement and its nested child statements are built,
        /// then set to true.
        /// </summary>
        public DMLStatement BuildDML(CPTopObject obj, IDbTransaction transaction)
        {
            obj.AutoLoad = false;
            var statement = BuildDMLStatement(obj, transaction);
            obj.AutoLoad = true;
            return statement;
        }

        /// <summary>
        /// Order matters: a loaded, deleted object gives a delete; otherwise a new object gives an
        /// insert; otherwise a loaded object gives an update. An object that is neither new nor
        /// loaded yields null.
        /// </summary>
        protected DMLStatement BuildDMLStatement(CPObject obj, IDbTransaction transaction)
        {
            if (obj.IsLoaded && obj.IsDeleted)
                return new DeleteStatement(obj, transaction, DbInfo);
            if (obj.IsNew)
                return new InsertStatement(obj, DbInfo);
            if (obj.IsLoaded && !obj.IsDeleted)
                return new UpdateStatement(obj, transaction, DbInfo);
            return null;
        }

        protected string GetSql(SqlBase sql)
        {
            return Provider.CreateSqlCodeGenerator(sql, DbInfo).GenerateSql();
        }

        /// <summary>
        /// Runs the select inside the caller's transaction and returns true when it yields at least
        /// one row; any failure is rethrown as CPPersistenceException with the cascade-check
        /// message.
        /// </summary>
        protected bool AreAnyRecords(string selectStatement, IDbTransaction transaction)
        {
            try
            {
                var provider = Provider;
                using (var cmd = provider.CreateCommand(selectStatement))
                {
                    cmd.Connection = transaction.Connection;
                    cmd.Transaction = transaction;
                    using (IDataReader reader = provider.ExecuteReader(cmd))
                        return reader.Read();
                }
            }
            catch (Exception ex)
            {
                throw new CPPersistenceException(
                    string.Format(Messages.ErrorInSelectStatementForCascadeCheck_P0.Text, ex.Message), ex);
            }
        }

        /// <summary>
        /// Adds one ChildWriteStatement per child collection in the metadata, skipping collections
        /// that produced nothing to write.
        /// </summary>
        protected void BuildChlidWriteStatements(DMLStatement statement, CPObject obj, IDbTransaction transaction)
        {
            foreach (CPMetaObject child in obj.Meta.Children)
            {
                var collection = obj.Children[child.Name];
                var collectionWriteStatement = BuildCollectionWriteStatements(collection, transaction);
                if (collectionWriteStatement != null)
                    statement.ChildWriteStatements.Add(collectionWriteStatement);
            }
        }

        /// <summary>
        /// Live children that yield no statement are filtered out, then every object in Deleted
        /// adds its statement. The result stays null when neither loop adds anything, so callers
        /// can skip empty collections.
        /// </summary>
        public ChildWriteStatement BuildCollectionWriteStatements(CPChildObjectList collection, IDbTransaction transaction)
        {
            ChildWriteStatement childWriteStatement = null;

            foreach (var childStatement in collection.Cast<CPObject>()
                                                     .Select(child => BuildDMLStatement(child, transaction))
                                                     .Where(childStatement => childStatement != null))
            {
                if (childWriteStatement == null)
                    childWriteStatement = new ChildWriteStatement();

                childWriteStatement.Statements.Add(childStatement);
            }

            foreach (CPObject child in collection.Deleted)
            {
                if (childWriteStatement == null)
                    childWriteStatement = new ChildWriteStatement();

                var childStatement = BuildDMLStatement(child, transaction);
                childWriteStatement.Statements.Add(childStatement);
            }

            return childWriteStatement;
        }

        public bool NeedsWriteStatement(CPObject obj)
        {
            // True for a deleted object or one with unsaved changes.
            return obj.IsDeleted || obj.IsDirty;
        }

        protected void ValidateElement(CPMetaObject meta, CPMetaElement metaElement, object val)
        {
            // The key check runs first, so a null key element reports the key-specific message
            // even when it also disallows nulls.
            if (metaElement.IsPrimaryKey && val == null)
                throw new CPException(string.Format(Messages.PrimaryKeyElementP0_P1CannotBeNull.Text, meta.Name,
                                                    metaElement.Name));

            if (!metaElement.AllowsNull && val == null)
                throw new CPException(string.Format(Messages.ElementP0_P1CannotBeNull.Text, meta.Name, metaElement.Name));
        }

        /// <summary>
        /// Builds one equality per key element, with columns qualified by the table name; it throws
        /// when the object has no element entry for a key.
        /// </summary>
        protected SqlWhere GetPrimaryKeyWhereDom(CPObject obj)
        {
            var where = new SqlWhere();

            foreach (var element in obj.Meta.Elements.Cast<CPMetaElement>().Where(element => element.IsPrimaryKey))
            {
                if (obj.Elements[element.Name] == null)
                    throw new CPPersistenceException(
                        string.Format(Messages.NoValueProvidedForPrimaryKeyFieldP0.Text, element.Name));

                where.AddBinaryExpression(new SqlColumn(element.ColumnName, obj.Meta.TableName),
                                          obj.Elements[element.Name].Value, SqlBinaryOperatorType.Equal);
            }

            return where;
        }

        protected string GetPrimaryKeyWhere(CPObject obj)
        {
            return GetSql(GetPrimaryKeyWhereDom(obj));
        }

        /// <summary>
        /// Meta.Elements and Elements are parallel by index. Matches on key, lock-number and
        /// last-update-date columns using DBValue, the value as last read from the database, so the
        /// row must still hold those values. A last update date equal to DateTime.MinValue is left
        /// out, and that cast requires DBValue to be a DateTime.
        /// </summary>
        protected SqlWhere GetDmlKeyWhereDom(CPObject obj)
        {
            var where = new SqlWhere();

            for (var elementIndex = 0; elementIndex < obj.Meta.Elements.Count; elementIndex++)
            {
                var metaElement = obj.Meta.Elements[elementIndex];
                var element = obj.Elements[elementIndex];

                if (!(metaElement.IsPrimaryKey || metaElement.IsLockNum || metaElement.IsLastUpdateDate))
                    continue;

                if (metaElement.IsLastUpdateDate && ((DateTime)element.DBValue == DateTime.MinValue))
                    continue;

                where.AddBinaryExpression(metaElement.ColumnName,
                                          metaElement.IsLastUpdateDate ? (DateTime)element.DBValue : element.DBValue,
                                          SqlBinaryOperatorType.Equal,
                                          "");
            }

            return where;
        }

        /// <summary>
        /// Same as the object overload but reads values from a CPPrimaryKey, throws on a null value
        /// and leaves column names unqualified.
        /// </summary>
        protected SqlWhere GetPrimaryKeyWhereDom(CPPrimaryKey pk)
        {
            var where = new SqlWhere();

            foreach (var element in pk.Meta.Elements.Cast<CPMetaElement>().Where(element => element.IsPrimaryKey))
            {
                if (pk.GetValue(element.Name) == null)
                    throw new CPPersistenceException(
                        string.Format(Messages.NoValueProvidedForPrimaryKeyFieldP0.Text, element.Name));

                where.AddBinaryExpression(element.ColumnName, pk.GetValue(element.Name), SqlBinaryOperatorType.Equal, "");
            }

            return where;
        }

        [XmlIgnore]
        protected IDbProvider Provider
        {
            // Falls back to the metamodel's provider when none was set, for example after the
            // parameterless constructor.
            get => _Provider ?? CPMetaModel.Instance.DataProvider;
            private set => _Provider = value;
        }
    }
}
