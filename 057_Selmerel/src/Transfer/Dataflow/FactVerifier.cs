/*
 * Checks a fact entity's transaction-date and CDC audit fields and reports each problem as a
 * warning through Verifier.AddMessage. Verify runs three independent checks. One covers the count,
 * data type and nullability of the transaction-date field. One requires each transaction-date
 * field to be covered by a relationship to the document's date dimension. The last limits the fact
 * to one CDC audit field and requires a transaction date whenever one is present.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
    public class FactVerifier : DimensionalModelEntityVerifier
    {
        public FactVerifier(FlowDocumentVerifier verifier, string name, DatabaseInfo dbInfo, BaseLayout layout)
            : base(verifier, name, dbInfo, layout)
        {
        }

        public void Verify()
        {
            VerifyTxnDates();
            VerifyTxnDateHaveDateRelationship();
            VerifyCdcAuditRequiresTransactionDate();
        }

        /// <summary>
        /// Warns on more than one transaction-date field, then checks only the first one: it must
        /// be an integer key and must not allow nulls.
        /// </summary>
        private void VerifyTxnDates()
        {
            if (GetCountWithFactFieldType(FactFieldType.TransactionDate) > 1)
            {
                Verifier.AddMessage(Name, string.Format(Localizable.Messages.MoreThanOneFieldIsMarkedAsP0_OnlyOneFieldIsAllowed.Text, FactFieldType.TransactionDate.GetDescription(FactFieldType.TransactionDate)), MessageType.Warning);
            }

            var txnDate = GetFieldsWithFactFieldType(FactFieldType.TransactionDate).FirstOrDefault();

            if (txnDate != null)
            {
                if (txnDate.DataType != DataType.Integer)
                {
                    Verifier.AddMessage(Name, string.Format(Localizable.Messages.DimKeyFieldP0MustBeInteger.Text, FactFieldType.TransactionDate.GetDescription(FactFieldType.TransactionDate), txnDate.Name), MessageType.Warning);
                }

                if (txnDate.AllowsNull)
                {
                    Verifier.AddMessage(Name, string.Format(Localizable.Messages.FactTransactionDateP0IsMarkedAsAllowNull.Text, txnDate.Name), MessageType.Warning);
                }
            }
        }

        /// <summary>
        /// Each transaction-date field name is removed once any relationship from this fact to the
        /// date dimension covers it. With fields [OrderDate, ShipDate] and a relationship covering
        /// only OrderDate, the warning names ShipDate.
        /// </summary>
        private void VerifyTxnDateHaveDateRelationship()
        {
            var txnDateFields = GetFieldsWithFactFieldType(FactFieldType.TransactionDate).Select(dt => dt.Name).ToList();

            if (txnDateFields.Count <= 0)
            {
                return;
            }

            // Only the first action recognised as a date dimension is checked; if there is none, a
            // warning names the first transaction-date field.
            var dateDimension = Verifier.Document.Actions
                .Where(act => act.IsDateDimension())
                .Select(act => act.Name)
                .FirstOrDefault();

            if (string.IsNullOrEmpty(dateDimension))
            {
                Verifier.AddMessage(Name, string.Format(Localizable.Messages.FactP0MarkAsTransactionDateButNoDateDimension.Text, txnDateFields[0]), MessageType.Warning);
                return;
            }

            var dimRelationships = Verifier.Document.Relationships.Where(rel => rel.ChildActionName == Name && rel.ParentActionName == dateDimension);

            foreach (var relationship in dimRelationships)
            {
                foreach (var element in relationship.Elements)
                {
                    txnDateFields.Remove(element.ChildElement);
                }

                // Stops scanning relationships once every field has been matched.
                if (txnDateFields.Count == 0)
                {
                    break;
                }
            }

            if (txnDateFields.Count > 0)
            {
                Verifier.AddMessage(Name, string.Format(Localizable.Messages.FactTransactionDateP0MustHaveDateRelationship.Text, txnDateFields[0]), MessageType.Warning);
            }
        }

        /// <summary>
        /// Two separate warnings: more than one CDC audit field, and an audit field with no
        /// transaction-date field.
        /// </summary>
        private void VerifyCdcAuditRequiresTransactionDate()
        {
            var auditFields = GetFieldsWithFactFieldType(FactFieldType.CdcAudit);

            if (auditFields.Count() > 1)
            {
                Verifier.AddMessage(Name, $"Fact entity '{Name}' has more than one CDC audit field. Only one CDC audit field is allowed.", MessageType.Warning);
            }

            if (auditFields.Any())
            {
                var txnFields = GetFieldsWithFactFieldType(FactFieldType.TransactionDate);

                if (!txnFields.Any())
                {
                    Verifier.AddMessage(Name, $"Fact entity '{Name}' has CDC audit field but is missing Transaction date key field", MessageType.Warning);
                }
            }
        }
    }
}
