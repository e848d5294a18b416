/*
 * Builds and runs an INSERT for a new object, then completes the object from the database.
 * Construction records the insert tree and, when the metadata has a system-generated element, its
 * index. Execute runs the insert and obtains the generated key from the provider or from a
 * sequence. It then reads back date and lock-number columns and marks current values as database
 * values. Parent keys are copied into the children's foreign-key elements, and only then are child
 * write statements built, so the children carry the new key.
 */
using System;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Persistence
{
    [Serializable]
    public class InsertStatement : SaveStatement
    {
        public InsertStatement()
        {
        }

        public InsertStatement(CPObject obj, DatabaseInfo databaseInfo)
            : base(databaseInfo)
        {
            StatementDom          = GetInsertDom(obj);
            HasSystemGeneratedKey = ObjectHasSystemGeneratedKey(obj);
            if (HasSystemGeneratedKey)
                SystemGeneratedKeyIndex = GetSystemGeneratedKeyIndex(obj);
            Instance = obj;
        }

        /// <summary>
        /// The flag and index are serialized as XML attributes; the fetched key value is not.
        /// </summary>
        [XmlAttribute] public bool HasSystemGeneratedKey;
        [XmlIgnore] public long    SystemGeneratedKey;

        [XmlAttribute] public int SystemGeneratedKeyIndex;

        private int GetSystemGeneratedKeyIndex(CPObject obj)
        {
            // Returns the index of the first system-generated element, or -1 when there is none.
            foreach (var element in obj.Meta.Elements.Cast<CPMetaElement>().Where(metaElement => metaElement
                     .IsSystemGenerated))
                return element.Index;

            return -1;
        }

        private void UpdateKeyValues(CPTopObject topObject)
        {
            if (HasSystemGeneratedKey)
                Instance.Elements[SystemGeneratedKeyIndex].Value = SystemGeneratedKey;
        }

        protected override void UpdateObjectValues(CPTopObject topObject)
        {
            // Base copies read-back values first, then the generated key overwrites its element.
            base.UpdateObjectValues(topObject);
            UpdateKeyValues(topObject);
        }

        public override int Execute(IDbTransaction transaction)
        {
            if (transaction == null)
                throw new CPException("Transaction is null");

            var rowsAffected = ExecuteWriteStatement(GetSql(StatementDom), transaction);

            if (HasSystemGeneratedKey)
            {
                // The provider's own key support wins over sequences. The sequence name is the
                // first element's SequenceObjectName, or else the metadata name plus "_Seq", e.g.
                // "Order_Seq" for an object named Order. If neither is supported,
                // SystemGeneratedKey keeps its current value, which is still written to the
                // element.
                if (Provider.SupportsSystemGeneratedKeys)
                {
                    SystemGeneratedKey = (long)Provider.GetSystemGeneratedKey(transaction.Connection, transaction);
                }
                else if (Provider.SupportsSequenceObjects)
                {
                    SystemGeneratedKey = (long)Provider.GetSystemGeneratedKeyFromSequence(transaction.Connection,
                        transaction,
                        GetSequeceElement()?.SequenceObjectName ?? Instance.Meta.Name + "_Seq");
                }

                Instance.SetValue(SystemGeneratedKeyIndex, SystemGeneratedKey);
            }

            if (ReadBackQueryDom != null)
                ExecuteReadBackStatement(transaction);

            // Runs after the key and read-back values are set, so the stored database values
            // include them.
            Instance.SetDBValueToCurrentValue();

            // Keys must reach the children before their statements are built, since those
            // statements read the children's element values.
            SetPrimaryKeysForChildren(Instance);
            BuildChlidWriteStatements(this, Instance, transaction);

            return rowsAffected;
        }

        private CPMetaElement GetSequeceElement()
        {
            return Instance.Meta.Elements.Cast<CPMetaElement>()
                           .FirstOrDefault(element =>
                                               !string.IsNullOrWhiteSpace(element.SequenceObjectName));
        }

        /// <summary>
        /// Recurses through grandchildren, filling each foreign-key-from-parent element from its
        /// parent's related value.
        /// </summary>
        private void SetPrimaryKeysForChildren(CPObject obj)
        {
            foreach (CPMetaObject metaObject in obj.Meta.Children)
            {
                foreach (CPObject child in obj.GetChild(metaObject.Name))
                {
                    foreach (var childElement in child.Meta.Elements.Cast<CPMetaElement>()
                                                      .Where(element => element.IsForeignKeyFromParent))
                        child.SetValue(childElement.Name, child.GetRelatedParentElementValue(childElement.Name));
                    SetPrimaryKeysForChildren(child);
                }
            }
        }

        private SqlBase GetInsertDom(CPObject obj)
        {
            var insert = new SqlInsert { Table = new SqlTable(obj.Meta.TableName, null) };

            foreach (var metaElement in obj.Meta.Elements.Cast<CPMetaElement>()
                                           .Where(metaElement => !metaElement.IsLogical && !metaElement.IsSystemDefined)
                    )
            {
                // A generated column is sent only when the provider lacks identity support,
                // supports sequences, and the element names a sequence; GetValueDom then emits
                // that sequence's next-value call.
                if (metaElement.IsSystemGenerated &&
                    (Provider.SupportsSystemGeneratedKeys || !Provider.SupportsSequenceObjects ||
                     string.IsNullOrWhiteSpace(metaElement.SequenceObjectName)))
                    continue;

                insert.AddSet(metaElement.ColumnName, GetValueDom(obj, metaElement));
            }

            return insert;
        }

        private SqlExpression GetValueDom(CPObject obj, CPMetaElement metaElement)
        {
            // Checks run in order: dates use the database's current UTC function, the lock number
            // starts at 1, and streams insert a "0x0" constant. Only ordinary values are validated
            // against null rules.
            if (metaElement.IsCreateDate || metaElement.IsLastUpdateDate)
                return new SqlSnippetExpression(Provider.CurrentUtcDateFunction);

            if (metaElement.IsLockNum)
                return new SqlConstant(1);

            if (metaElement.DataType == DataType.Stream)
                return new SqlConstant("0x0");

            if (metaElement.IsSystemGenerated && !string.IsNullOrEmpty(metaElement.SequenceObjectName))
                return new SqlSnippetExpression(metaElement.SequenceObjectName + "." +
                                                Provider.SequenceNextFunction);

            var val = obj.Elements[metaElement.Index].Value;
            ValidateElement(obj.Meta, metaElement, val);
            var constant = new SqlConstant(val);
            // Only the element named XmlData is emitted as a literal constant.
            if (metaElement.Name == "XmlData")
            {
                constant.IsLiteral = true;
            }
            return constant;
        }

        private static bool ObjectHasSystemGeneratedKey(CPObject obj)
        {
            return obj.Meta.Elements.Cast<CPMetaElement>()
                      .Any(metaElement => metaElement.IsSystemGenerated);
        }
    }
}
