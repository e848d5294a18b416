/*
 * Builds rules-engine expressions that turn one entity's business-key columns into an MD5 hash
 * key. BuildExpression sorts the columns by name and converts each non-string or NTEXT column to
 * text and trims it. It replaces a null value by a marker constant and joins the values with a
 * separator constant. ToMd5 normalizes that whole expression, hashes it and upper-cases the
 * result. An instance holds the business keys and table details of one entity, and BusinessKeys
 * must be filled before BuildPrimaryKeyExpressionMd5 is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.RulesEngine;
using Selmerel.Transfer;


namespace Selmerel.DataTransfer.DataVault
{
    public class DvEntityInsertInfo
    {
        /// <summary>
        /// Used in place of a null value, so that a null key part still yields a fixed piece of
        /// hash input.
        /// </summary>
        private const string NullReplacement = "\"^^\"";
        /// <summary>
        /// Placed between consecutive values so that values cannot merge: without it, "ab" followed
        /// by "c" and "a" followed by "bc" would both give "abc".
        /// </summary>
        private const string Separator       = "\"||\"";

        public List<IColumn> BusinessKeys { get; } = new List<IColumn>();

        public DbRelationshipList RawVaultRelationships { get; } = new DbRelationshipList();
        public DbRelationshipList BusinessVaultRelationships { get; } = new DbRelationshipList();

        public DvEntityInsertInfo(IDbMetaObject entity, DatabaseInfo dbInfo)
        {
            Entity = entity;
            TableInfo = new TableInfo(entity.TableName, entity.TableSchema);
            DbInfo = dbInfo;
        }

        public IDbMetaObject Entity { get; }
        public TableInfo TableInfo { get; }
        public string EntityName => Entity.Name;
        public DatabaseInfo DbInfo { get; }
        public string TempTableSchema { get; set; }
        public string TempTableName { get; set; }
        public DbLayout TempTableLayout { get; set; }

        public DvEntityInsertInfo Prev { get; init; }

        private AeExpression BuildPrimaryKeyExpression()
        {
            return BuildExpression(BusinessKeys);
        }

        /// <summary>
        /// Returns null when fields is empty. Sorting by name makes the hash independent of the
        /// order the keys were added. For keys B and A the result is Concatenate(Concatenate(partA,
        /// Separator), partB). addPrefix changes only the identifier name, not the sort order.
        /// </summary>
        public static AeExpression BuildExpression(IEnumerable<IColumn> fields, Func<string, string> addPrefix = null)
        {
            AeExpression aeCondition = null;
            foreach (var dbMetaElement in fields.OrderBy(item => item.Name))
            {
                var nameExpression = addPrefix == null
                    ? dbMetaElement.Name
                    : addPrefix(dbMetaElement.Name);

                AeExpression val = new AeIdentifier(nameExpression);

                // NOTE: Null is replaced sa format that is not possible to type via keyboard
                if (dbMetaElement.DataType != DataType.String || dbMetaElement.DbDataTypeName == "NTEXT")
                {
                    // Non-string columns and NTEXT become trimmed text. Other string columns are
                    // taken unchanged, so their surrounding spaces still change the hash.
                    val = Normalize(val);
                }

                var isNull = new AeFunction("IsNull", val);
                // The null test runs on the value after any normalization.
                var ifNull = new AeFunction("If", isNull, new AeConstant(NullReplacement, DataType.String), val);

                // Each new part is appended to the right, which gives a left-nested chain of
                // Concatenate calls.
                aeCondition = aeCondition == null ? ifNull : ConcatenateWithSeparator(aeCondition, ifNull);
            }

            return aeCondition;
        }

        private static AeExpression Normalize(AeExpression value)
        {
            return Trim(ToString(value));
        }

        private static AeExpression ToString(AeExpression value)
        {
            return new AeFunction("ToString", value);
        }

        private static AeExpression Trim(AeExpression value)
        {
            return new AeFunction("Trim", value);
        }

        private static AeExpression ConcatenateWithSeparator(AeExpression left, AeExpression right)
        {
            var innerFunction = new AeFunction("Concatenate", left, new AeConstant(Separator, DataType.String));
            return new AeFunction("Concatenate", innerFunction, right);
        }

        /// <summary>
        /// The input is converted to text and trimmed once more before hashing, and the hash is
        /// upper-cased so that its case is fixed.
        /// </summary>
        public static AeExpression ToMd5(AeExpression exp)
        {
            exp = Normalize(exp);

            var md5Hash = new AeFunction("ToMd5Hash", exp);
            var uppercase = new AeFunction("ToUpper", md5Hash);

            return uppercase;
        }

        public AeExpression BuildPrimaryKeyExpressionMd5()
        {
            return ToMd5(BuildPrimaryKeyExpression());
        }

        public string EntityAlias { get; set; }
    }
}
