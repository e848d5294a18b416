/*
 * Checks a dimension's database layout for rules about slowly changing dimension field roles, and
 * reports each problem as an error or warning through Verifier.AddMessage under the entity Name.
 * Verify runs a fixed sequence of private checks. Most of them count fields per role with
 * GetCountWithScdFieldType or fetch them with GetFieldsWithScdFieldType, then compare counts, data
 * types, nullability and paired-field settings. The checks return nothing and add messages, so one
 * failing rule does not stop later ones. The pairing checks for SCD3 and SCD6 run only when the
 * layout, cast to DbLayout, allows those roles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Verifies a single dimension entity; the verifier, name, database info and layout passed to
    /// the constructor go straight to the base class, which the checks read through Verifier, Name,
    /// DbInfo and Layout.
    /// </summary>
    public class DimensionVerifier : DimensionalModelEntityVerifier
    {
        /// <summary>
        /// Roles that must never allow nulls; a nullable field with one of these roles produces an
        /// error per field in VerifyNonNullableScdFields.
        /// </summary>
        private readonly ScdFieldType[] NonNullableScdFieldTypes =
        [
            ScdFieldType.EffectiveDate,
            ScdFieldType.EffectiveDateWithDefault,
            ScdFieldType.ExpirationDate,
            ScdFieldType.VersionNumber,
            ScdFieldType.WhetherActive
        ];

        /// <summary>
        /// Roles whose nullable fields produce only a warning, and only one warning for the whole
        /// layout however many fields break the rule.
        /// </summary>
        private readonly ScdFieldType[] NonNullableScdFieldTypesWarning =
        [
            ScdFieldType.Scd2,
            ScdFieldType.Scd2Change,
            ScdFieldType.Scd3Current,
            ScdFieldType.Scd3Original,
            ScdFieldType.Scd6Current,
            ScdFieldType.Scd6Previous
        ];

        public DimensionVerifier(FlowDocumentVerifier verifier, string name, DatabaseInfo dbInfo, BaseLayout layout)
            : base(verifier, name, dbInfo, layout)
        {
        }

        /// <summary>
        /// True when the layout has any way to tell the active row apart: an effective or expiry
        /// date, an active flag or a version number. SCD1 current and SCD2/SCD6 checks require it.
        /// </summary>
        private bool HasActiveRecordIdentifier =>
            HasEffectiveOrExpiryDate() ||
            GetCountWithScdFieldType(ScdFieldType.WhetherActive) != 0 ||
            GetCountWithScdFieldType(ScdFieldType.VersionNumber) != 0;
   
        
        /// <summary>
        /// Casts Layout to DbLayout, so reading this with any other layout type throws
        /// InvalidCastException; it also picks between the two wordings of several messages.
        /// </summary>
        private bool IncludeSCD3AndSCD6 => ((DbLayout)Layout).AllowsScd3AndScd6FieldRoles;

        /// <summary>
        /// Runs every check in turn and collects their messages. Each check reads the layout
        /// itself, so the sequence only decides the order in which messages appear.
        /// </summary>
        public void Verify()
        {
            VerifyBusinessKeys();
            VerifySurrogateKey();
            VerifySCD1Fields();
            VerifySCD2And6CurrentRecordRequirement();
            VerifyDataTypes();
            VerifyNonNullableScdFields();
            VerifySCD1AndSCD3WithEffectiveExpirationDate();
            VerifyEffectiveAndExpirationDateFields();
            VerifyWhetherActive();
            VerifyVersionNumber();
            VerifyAuditSCD1();
            VerifyAuditSCD2();
            VerifyPlaceHolderDimension();
            VerifyPreviousSurrogateKey();
            VerifyDefaultValues();
            VerifyDateTimeDimension();
            // The current/previous pairing rules apply only when the layout allows SCD3 and SCD6
            // roles.
            if (IncludeSCD3AndSCD6)
            {
                VerifyScd3AndScd6Fields();
            }
        }
        private void VerifyDateTimeDimension()
        {
        }

        /// <summary>
        /// Warns when an SCD2 change-date field exists without any SCD2 field; for example, one
        /// Scd2Change field and zero Scd2 fields gives one warning.
        /// </summary>
        private void VerifyAuditSCD2()
        {
            if (GetCountWithScdFieldType(ScdFieldType.Scd2Change) >= 1 &&
                GetCountWithScdFieldType(ScdFieldType.Scd2) == 0)
            {
                Verifier.AddMessage(
                    Name,
                    Messages.IfLayoutContainsAuditSCD2ItMustAlsoHaveSCD2.Text,
                    MessageType.Warning);
            }
        }

        /// <summary>
        /// An SCD1 change-date field needs either a plain SCD1 field or an SCD1 current-record
        /// field; either one is enough to avoid the warning.
        /// </summary>
        private void VerifyAuditSCD1()
        {
            if (GetCountWithScdFieldType(ScdFieldType.Scd1Change) >= 1 &&
                GetCountWithScdFieldType(ScdFieldType.Scd1Current) == 0 &&
                GetCountWithScdFieldType(ScdFieldType.Scd1) == 0)
            {
                Verifier.AddMessage(
                    Name,
                    Messages.IfLayoutContainsAuditSCD1ItMustAlsoHaveSCD1.Text,
                    MessageType.Warning);
            }
        }

        /// <summary>
        /// Three independent rules for previous surrogate keys: at most one, a surrogate key must
        /// exist, and the field must be nullable. A layout with two non-nullable previous keys and
        /// no surrogate key gets all three errors.
        /// </summary>
        private void VerifyPreviousSurrogateKey()
        {
            if (GetCountWithScdFieldType(ScdFieldType.PreviousSurrogateKey) > 1)
            {
                Verifier.AddMessage(
                    Name,
                    string.Format(Messages.MoreThanOneFieldIsMarkedAsP0_OnlyOneFieldIsAllowed.Text,
                        ScdFieldType.PreviousSurrogateKey.GetDescription()),
                    MessageType.Error);
            }

            // A previous surrogate key refers back to the surrogate key, so the latter must be
            // present.
            if (GetCountWithScdFieldType(ScdFieldType.PreviousSurrogateKey) >= 1 &&
                GetCountWithScdFieldType(ScdFieldType.SurrogateKey) == 0)
            {
                Verifier.AddMessage(
                    Name,
                    Messages.IfLayoutContainsPreviousSurrogateKeyItMustAlsoHaveSurrogateKey.Text,
                    MessageType.Error);
            }

            if (GetCountWithScdFieldType(ScdFieldType.PreviousSurrogateKey) >= 1)
            {
                // One error covers all previous surrogate key fields; it is raised if any of them
                // is declared not nullable.
                if (GetFieldsWithScdFieldType(ScdFieldType.PreviousSurrogateKey).Any(field => !field.AllowsNull))
                {
                    Verifier.AddMessage(
                        Name,
                        Messages.ForFieldsMarkedAsPreviousSurrogateKey_AllowNullShouldBeTrue.Text,
                        MessageType.Error);
                }
            }
        }

        /// <summary>
        /// Only a count check is made; zero or one placeholder-dimension field passes.
        /// </summary>
        private void VerifyPlaceHolderDimension()
        {
            if (GetCountWithScdFieldType(ScdFieldType.PlaceHolderDimension) > 1)
            {
                Verifier.AddMessage(
                    Name,
                    string.Format(Messages.MoreThanOneFieldIsMarkedAsP0_OnlyOneFieldIsAllowed.Text,
                        ScdFieldType.PlaceHolderDimension.GetDescription()),
                    MessageType.Error);
            }
        }

        /// <summary>
        /// Allows at most one version-number field, requires it to be an integer, and warns when no
        /// field changes the current record.
        /// </summary>
        private void VerifyVersionNumber()
        {
            if (GetCountWithScdFieldType(ScdFieldType.VersionNumber) > 1)
            {
                Verifier.AddMessage(
                    Name,
                    string.Format(Messages.MoreThanOneFieldIsMarkedAsP0_OnlyOneFieldIsAllowed.Text,
                        ScdFieldType.VersionNumber.GetDescription()),
                    MessageType.Error);
            }
            else if (GetCountWithScdFieldType(ScdFieldType.VersionNumber) == 1)
            {
                // Reached only with exactly one version-number field, so this loop runs once.
                IEnumerable<DbLayoutField> requiredFields = GetFieldsWithScdFieldType(ScdFieldType.VersionNumber);
                
                foreach (var field in requiredFields)
                {
                    // Any data type other than DataType.Integer is rejected.
                    if (field.DataType != DataType.Integer &&
                        field.DataType != DataType.Integer &&
                        field.DataType != DataType.Integer)
                    {
                        Verifier.AddMessage(
                            Name,
                            string.Format(Messages.ForFieldP0MarkedAsP1InvalidForItsDataType.Text,
                                field.Name,
                                ScdFieldType.VersionNumber.GetDescription()),
                            MessageType.Error);
                    }
                }
            }
            // Only Scd1Current, Scd2, Scd6Current and Scd6Previous count here; a layout with only
            // plain Scd1 fields and a version number still gets the warning.
            if (GetCountWithScdFieldType(ScdFieldType.VersionNumber) >= 1 &&
                !(GetCountWithScdFieldType(ScdFieldType.Scd1Current) != 0 ||
                  GetCountWithScdFieldType(ScdFieldType.Scd2) != 0 ||
                  GetCountWithScdFieldType(ScdFieldType.Scd6Current) != 0 ||
                  GetCountWithScdFieldType(ScdFieldType.Scd6Previous) != 0))
            {
                Verifier.AddMessage(
                    Name,
                    IncludeSCD3AndSCD6
                        ? Messages.VersionNumberIsSelectedButNoSCD1SCD2SCD6FieldIsSpecified_.Text
                        : Messages.VersionNumberIsSelectedButNoSCD1SCD2SCD6FieldIsSpecified.Text,
                    MessageType.Warning);
            }
        }

        /// <summary>
        /// Each audit and date role allows at most one field, typed as Date or DateTimeWithOffset;
        /// see VerifyOneItemAndDataType.
        /// </summary>
        private void VerifyDataTypes()
        {
            VerifyDate(ScdFieldType.CreateDtTm);
            VerifyDate(ScdFieldType.UpdateDtTm);
            VerifyDate(ScdFieldType.Scd1Change);
            VerifyDate(ScdFieldType.Scd2Change);
            VerifyDate(ScdFieldType.EffectiveDate);
            VerifyDate(ScdFieldType.ExpirationDate);
            VerifyDate(ScdFieldType.EffectiveDateWithDefault);
        }

        /// <summary>
        /// Two rules: SCD2 and SCD6 fields need an active-row identifier, and the layout may use
        /// only one kind of identifier.
        /// </summary>
        private void VerifySCD2And6CurrentRecordRequirement()
        {
            if (GetCountWithScdFieldType(ScdFieldType.Scd2) > 0 ||
                GetCountWithScdFieldType(ScdFieldType.Scd6Current) > 0 ||
                GetCountWithScdFieldType(ScdFieldType.Scd6Previous) > 0)
            {
                // For example, an Scd2 field with no effective date, expiry date, active flag or
                // version number is an error.
                if (!HasActiveRecordIdentifier)
                {
                    Verifier.AddMessage(
                        Name,
                        IncludeSCD3AndSCD6
                            ? Messages.TransformationHasSCD2OrSCD6FieldsButHasNotSelectedAnyFieldsToIdentifyActiveRows_.Text
                            : Messages.TransformationHasSCD2OrSCD6FieldsButHasNotSelectedAnyFieldsToIdentifyActiveRows.Text,
                        MessageType.Error);
                }
            }

            // The three kinds of identifier counted separately; the two date roles together count
            // as one kind.
            var hasEffectiveOrExpiryDate = HasEffectiveOrExpiryDate();
            var hasActiveRecordDesignator = GetCountWithScdFieldType(ScdFieldType.WhetherActive) != 0;
            var hasVersionMarker = GetCountWithScdFieldType(ScdFieldType.VersionNumber) != 0;

            // True when any two kinds are present. Effective date plus active flag fails, and
            // effective plus expiry date alone passes because both are the date kind.
            if ((hasEffectiveOrExpiryDate && hasActiveRecordDesignator) ||
                (hasEffectiveOrExpiryDate && hasVersionMarker) ||
                (hasActiveRecordDesignator && hasVersionMarker))
            {
                // The affected field names come from the base helper and are listed in the error
                // text.
                var designatedFields = GetFieldsMarkedAsRowIdentifiers();

                // Joins the names with ", ", giving for example "ValidFrom, IsCurrent"; the
                // separator is empty before the first name.
                var stringBuilder = new StringBuilder();
                var separator = "";
                foreach (var field in designatedFields)
                {
                    stringBuilder.Append(separator);
                    stringBuilder.Append(field.Name);
                    separator = ", ";
                }

                // string.Format calls ToString on the StringBuilder to fill the placeholder.
                Verifier.AddMessage(
                    Name,
                    string.Format(Messages.SCDLayoutCannotContainMoreThanOneRowIdentifierP0FieldsAffected.Text,
                        stringBuilder),
                    MessageType.Error);
            }
        }

        /// <summary>
        /// The plain and the defaulted effective-date roles are mutually exclusive; one field of
        /// each is an error.
        /// </summary>
        private void VerifyEffectiveAndExpirationDateFields()
        {
            if (GetCountWithScdFieldType(ScdFieldType.EffectiveDate) > 0 &&
                GetCountWithScdFieldType(ScdFieldType.EffectiveDateWithDefault) > 0)
            {
                Verifier.AddMessage(
                    Name,
                    Messages.SCD2EffectiveDateAndSCD2EffectiveDateWithInitialValueCannotBeUsedAtTheSameTime.Text,
                    MessageType.Error);
            }
        }

        /// <summary>
        /// SCD1 fields that update the current record need an active-row identifier to find that
        /// record.
        /// </summary>
        private void VerifySCD1Fields()
        {
            if (GetCountWithScdFieldType(ScdFieldType.Scd1Current) > 0 && !HasActiveRecordIdentifier)
            {
                Verifier.AddMessage(
                    Name,
                    Messages.TransformationHasSCD1UpdateCurrentRecordFieldsButHasNotSelectedAnyFieldsToIdentifyActiveRows
                        .Text,
                    MessageType.Error);
            }
        }

        /// <summary>
        /// Requires exactly one surrogate key and then checks the first one found for type,
        /// uniqueness, nullability and key generation.
        /// </summary>
        private void VerifySurrogateKey()
        {
            if (GetCountWithScdFieldType(ScdFieldType.SurrogateKey) < 1)
            {
                Verifier.AddMessage(
                    Name,
                    Messages.SCDLayoutMustContainAtLeastOneSurrogateKey.Text,
                    MessageType.Error);
            }

            if (GetCountWithScdFieldType(ScdFieldType.SurrogateKey) > 1)
            {
                Verifier.AddMessage(
                    Name,
                    string.Format(Messages.MoreThanOneFieldIsMarkedAsP0_OnlyOneFieldIsAllowed.Text,
                        ScdFieldType.SurrogateKey.GetDescription()),
                    MessageType.Error);
            }

            // FirstOrDefault gives null when no surrogate key exists. The attribute checks are
            // then skipped, leaving only the error above.
            var surrogateKey = GetFieldsWithScdFieldType(ScdFieldType.SurrogateKey).FirstOrDefault();

            if (surrogateKey != null)
            {
                if (surrogateKey.DataType != DataType.Integer)
                {
                    Verifier.AddMessage(
                        Name,
                        string.Format(Messages.SurrogateKeyFieldP0MustBeInteger.Text, surrogateKey.Name),
                        MessageType.Error);
                }

                // Uniqueness is judged by the field being part of the primary key.
                if (!surrogateKey.IsPrimaryKey)
                {
                    Verifier.AddMessage(
                        Name,
                        string.Format(Messages.SurrogateKeyFieldP0mustbeUnique.Text, surrogateKey.Name),
                        MessageType.Error);
                }

                if (surrogateKey.AllowsNull)
                {
                    Verifier.AddMessage(
                        Name,
                        string.Format(Messages.SurrogateKeyFieldP0CannotAllowNulls.Text, surrogateKey.Name),
                        MessageType.Error);
                }

                // With no DbInfo the sequence rule is skipped. When the provider cannot generate
                // keys itself, the key must name a sequence object, and a blank or whitespace name
                // fails.
                if (DbInfo != null && !DbInfo.GetProvider().SupportsSystemGeneratedKeys &&
                    string.IsNullOrWhiteSpace(surrogateKey.SequenceObjectName))
                {
                    Verifier.AddMessage(Name,
                        string.Format(Messages.SurrogateKeyFieldP0MustHaveAnAssociatedSequenceObject.Text,
                            surrogateKey.Name),
                        MessageType.Error);
                }
            }
        }

        /// <summary>
        /// At least one business key is required; with none, the per-field checks are skipped
        /// through the early return.
        /// </summary>
        private void VerifyBusinessKeys()
        {
            if (GetCountWithScdFieldType(ScdFieldType.BusinessKey) < 1)
            {
                Verifier.AddMessage(Name, Messages.SCDLayoutMustContainAtLeastOneBusinessKey.Text, MessageType.Error);
                // Returning here avoids running the loops below over an empty set of business
                // keys.
                return;
            }

            // Each nullable business key gets its own error. A field that is both nullable and
            // system generated gets one error from each loop.
            foreach (var field in Layout.Fields.Cast<DbLayoutField>()
                         .Where(field => field.ScdFieldType == ScdFieldType.BusinessKey && field.AllowsNull))
            {
                Verifier.AddMessage(Name, string.Format(Messages.NullableFieldP0CannotBeSpecifiedAsBusinessKey.Text, field.Name), MessageType.Error);
            }
            
            // System-generated values cannot identify a source row, so such fields are rejected as
            // business keys.
            foreach (var field in Layout.Fields.Cast<DbLayoutField>()
                         .Where(field => field.ScdFieldType == ScdFieldType.BusinessKey && field.IsSystemGenerated))
            {
                Verifier.AddMessage(Name, string.Format(Messages.SystemGeneratedFieldP0CannotBeSpecifiedAsBusinessKey.Text, field.Name), MessageType.Error);
            }
        }

        /// <summary>
        /// Errors when no SCD1, SCD1 current, SCD2, SCD3 or SCD6 field exists; the message wording
        /// depends on IncludeSCD3AndSCD6.
        /// </summary>
        private void VerifySCDFieldsRequirement()
        {
            if (GetCountWithScdFieldType(ScdFieldType.Scd1) == 0 &&
                GetCountWithScdFieldType(ScdFieldType.Scd1Current) == 0 &&
                GetCountWithScdFieldType(ScdFieldType.Scd2) == 0 &&
                GetCountWithScdFieldType(ScdFieldType.Scd3Current) == 0 &&
                GetCountWithScdFieldType(ScdFieldType.Scd3Original) == 0 &&
                GetCountWithScdFieldType(ScdFieldType.Scd6Previous) == 0 &&
                GetCountWithScdFieldType(ScdFieldType.Scd6Current) == 0)
            {
                Verifier.AddMessage(
                    Name,
                    IncludeSCD3AndSCD6
                        ? Messages.SCDLayoutMustContainAtLeastOneSCD1OrSCD2Element_.Text
                        : Messages.SCDLayoutMustContainAtLeastOneSCD1OrSCD2Element.Text,
                    MessageType.Error);
            }
        }

        /// <summary>
        /// Checks default values per field: required defaults when a placeholder dimension exists,
        /// and parseable defaults in every case.
        /// </summary>
        private void VerifyDefaultValues()
        {
            foreach (var field in Layout.Fields.Cast<DbLayoutField>())
            {
                // A default is required only if the layout has a placeholder-dimension field, the
                // field is not nullable and its role is one ScdFieldTypeHelper says needs a
                // default. The placeholder count is recomputed for each field.
                if (GetCountWithScdFieldType(ScdFieldType.PlaceHolderDimension) > 0 &&
                    !field.AllowsNull &&
                    ScdFieldTypeHelper.RequiresDefaultValue(field.ScdFieldType) &&
                    string.IsNullOrWhiteSpace(field.DefaultValue))
                {
                    Verifier.AddMessage(Name,
                        string.Format(Messages.ForFieldP0MarkedAsP1ADefaultValueIsRequired.Text, field.Name),
                        MessageType.Warning);
                }

                // Any non-blank default must be valid for the field's data type, whatever its
                // role; failures are warnings.
                if (!string.IsNullOrWhiteSpace(field.DefaultValue) &&
                    !ValueConverter.IsValueValidForType(field.DefaultValue, field.FieldDataType, false))
                {
                    Verifier.AddMessage(Name,
                        string.Format(Messages.ForFieldP0DefaultValueP1IsNotValid.Text, field.Name,
                            field.DefaultValue),
                        MessageType.Warning);
                }
            }
        }

        /// <summary>
        /// First loop: one error per nullable field in the strict roles. Second loop: a single
        /// warning for nullable SCD2/3/6 fields.
        /// </summary>
        private void VerifyNonNullableScdFields()
        {
            foreach (var field in Layout.Fields.Cast<DbLayoutField>())
            {
                if (NonNullableScdFieldTypes.Contains(field.ScdFieldType) && field.AllowsNull)
                {
                    Verifier.AddMessage(
                        Name,
                        string.Format(
                            Messages.AP0FieldP1CannotBeMarkedAsNull.Text,
                            EnumProcessor.GetDescription(typeof(ScdFieldType), field.ScdFieldType),
                            field.Name
                        ),
                        MessageType.Error);
                }
            }

            // Separate pass so that every strict-role error is reported before the warning loop
            // can stop.
            foreach (var field in Layout.Fields.Cast<DbLayoutField>())
            {
                if (NonNullableScdFieldTypesWarning.Contains(field.ScdFieldType) && field.AllowsNull)
                {
                    Verifier.AddMessage(Name,
                        string.Format(Messages.ForFieldsMarkedAsSCD2Or3Or6AllowNullPropertyCannotBeTrue.Text),
                        MessageType.Warning);
                    // Stops after the first offending field, so three nullable SCD2 fields still
                    // give one warning.
                    return;
                }
            }
        }

        /// <summary>
        /// Warns when effective or expiry dates are present but nothing would create history rows
        /// for them.
        /// </summary>
        private void VerifySCD1AndSCD3WithEffectiveExpirationDate()
        {
            // Unlike the active-row checks, an SCD2 change-date field also counts as an SCD2 field
            // here.
            bool HasSCD2AndSCD6Fields() =>
                GetCountWithScdFieldType(ScdFieldType.Scd2) > 0 ||
                GetCountWithScdFieldType(ScdFieldType.Scd2Change) > 0 ||
                GetCountWithScdFieldType(ScdFieldType.Scd6Current) > 0 ||
                GetCountWithScdFieldType(ScdFieldType.Scd6Previous) > 0;

            // For example, an ExpirationDate field with only SCD1 fields gives the warning.
            if (HasEffectiveOrExpiryDate() && !HasSCD2AndSCD6Fields())
            {
                Verifier.AddMessage(Name,
                    string.Format(Messages.AnEntityHasEffectiveExpiryButNoSCD2Or6Fields.Text),
                    MessageType.Warning);
            }
        }

        /// <summary>
        /// Checks each SCD3/SCD6 current field against the field it names, then checks each
        /// original/previous field from the other side, so broken links can be reported from both
        /// ends.
        /// </summary>
        private void VerifyScd3AndScd6Fields()
        {
            // A deferred query, evaluated again each time it is enumerated, including once per
            // related field below.
            var currentFields =
                DbLayout.DbFields.Where(item =>
                    item.ScdFieldType == ScdFieldType.Scd3Current || item.ScdFieldType == ScdFieldType.Scd6Current);

            currentFields.ForEach(current =>
            {
                BaseField relatedScdField = null;
                // Scd3Current pairs with Scd3Original, and Scd6Current pairs with Scd6Previous;
                // the labels below follow the same split.
                var relatedScdFieldType = current.ScdFieldType == ScdFieldType.Scd3Current
                    ? ScdFieldType.Scd3Original
                    : ScdFieldType.Scd6Previous;

                var theCurrentScd = current.ScdFieldType == ScdFieldType.Scd3Current
                    ? Strings.SCD3Current
                    : Strings.SCD6Current;
                var theRelatedScd = current.ScdFieldType == ScdFieldType.Scd3Current
                    ? Strings.SCD3Previous
                    : Strings.SCD6Historical;

                // Three outcomes: no related name, a name that matches no field, or an existing
                // field that is then checked for role, size and sharing.
                if (string.IsNullOrWhiteSpace(current.RelatedScdFieldName))
                {
                    Verifier.AddMessage(
                        Name,
                        string.Format(Messages.Field1DoesntConsistRelatedField.Text, theCurrentScd, current.Name,
                            theRelatedScd),
                        MessageType.Error);
                }
                else if (!DbLayout.Fields.TryGet(current.RelatedScdFieldName, out relatedScdField))
                {
                    Verifier.AddMessage(
                        Name,
                        string.Format(Messages.FieldSpecifiedDoesntExist.Text, theRelatedScd,
                            current.RelatedScdFieldName, current.Name),
                        MessageType.Error);
                }
                else
                {
                    // Fields in a DbLayout are taken to be DbLayoutField, so the cast relies on
                    // that.
                    var related = (DbLayoutField)relatedScdField;
                    // The size check runs only when the role matches; a wrong role reports only
                    // the role error.
                    if (related.ScdFieldType != relatedScdFieldType)
                        Verifier.AddMessage(
                            Name,
                            string.Format(Messages.FieldSpecifiedNotMarkedCorrect.Text,
                                current.RelatedScdFieldName, current.Name, theRelatedScd),
                            MessageType.Error);

                    else if (!IsValidSizeCombination(related, current))
                    {
                        Verifier.AddMessage(
                            Name,
                            string.Format(Messages.FieldSpecifiedHasIncorrectSize.Text,
                                theCurrentScd, current.Name, theRelatedScd, related.Name),
                            MessageType.Error);
                    }

                    // Counts fields that name the same related field, using exact string equality.
                    // Two current fields naming one previous field each produce this error.
                    if (DbLayout.DbFields.Count(item =>
                            item.RelatedScdFieldName == current.RelatedScdFieldName) > 1)
                    {
                        Verifier.AddMessage(
                            Name,
                            string.Format(Messages.FieldReferencedByMoreThanOneFields.Text, theRelatedScd, related.Name),
                            MessageType.Error);
                    }
                }
            });

            // Original and previous fields are checked against the array of current fields, so a
            // previous field that nothing points to is caught.
            var relatedFields =
                DbLayout.DbFields.Where(item =>
                    item.ScdFieldType == ScdFieldType.Scd3Original ||
                    item.ScdFieldType == ScdFieldType.Scd6Previous);

            relatedFields.ForEach(rF =>
            {
                // ToArray is called for each related field, so the current-field query runs again
                // each time.
                VerifyScdRelatedField(rF, currentFields.ToArray());
            });
        }

        /// <summary>
        /// Mirror of the current-field check, seen from an original/previous field: a current field
        /// must name it, carry the matching role, match its size and not be shared.
        /// </summary>
        private void VerifyScdRelatedField(DbLayoutField related, DbLayoutField[] currentSCDs)
        {
            var currentScdFieldType = related.ScdFieldType == ScdFieldType.Scd3Original
                ? ScdFieldType.Scd3Current
                : ScdFieldType.Scd6Current;
            var theRelatedScd = related.ScdFieldType == ScdFieldType.Scd3Original
                ? Strings.SCD3Previous
                : Strings.SCD6Historical;
            var theCurrentScd = related.ScdFieldType == ScdFieldType.Scd3Original
                ? Strings.SCD3Current
                : Strings.SCD6Current;

            // Current fields are matched to this field by comparing RelatedScdFieldName with its
            // name using EqualsCi.
            if (!currentSCDs.Any(crnt => crnt.RelatedScdFieldName.EqualsCi(related.Name)))
            {
                Verifier.AddMessage(Name,
                    string.Format(Messages.Field1DoesntConsistRelatedField.Text, theRelatedScd,
                        related.Name, theCurrentScd),
                    MessageType.Error);
            }
            else
            {
                // When several current fields name this one, only the first is checked for role
                // and size.
                var current =
                    currentSCDs.FirstOrDefault(crnt => crnt.RelatedScdFieldName.EqualsCi(related.Name));
                // For example, an Scd3Original field named by an Scd6Current field fails because
                // Scd3Current is expected.
                if (current.ScdFieldType != currentScdFieldType)
                {
                    Verifier.AddMessage(Name,
                        string.Format(Messages.FieldSpecifiedNotMarkedCorrect.Text,
                            related.RelatedScdFieldName, related.Name, theCurrentScd),
                        MessageType.Error);
                }
                else if (!IsValidSizeCombination(current, related))
                {
                    Verifier.AddMessage(Name,
                        string.Format(Messages.FieldSpecifiedHasIncorrectSize.Text,
                            theRelatedScd, related.Name, theCurrentScd, current.Name),
                        MessageType.Error);
                }

                // Counts current fields whose related name equals this field's own
                // RelatedScdFieldName, using exact string equality.
                if (currentSCDs.Count(item => item.RelatedScdFieldName == related.RelatedScdFieldName) > 1)
                {
                    Verifier.AddMessage(Name,
                        string.Format(Messages.FieldReferencedByMoreThanOneFields.Text, theCurrentScd, current.Name),
                        MessageType.Error);
                }
            }
        }

        /// <summary>
        /// True if any effective date, expiry date or defaulted effective date field exists; shared
        /// by the active-row and history checks.
        /// </summary>
        private bool HasEffectiveOrExpiryDate()
        {
            return GetCountWithScdFieldType(ScdFieldType.EffectiveDate) > 0 ||
                   GetCountWithScdFieldType(ScdFieldType.ExpirationDate) > 0 ||
                   GetCountWithScdFieldType(ScdFieldType.EffectiveDateWithDefault) > 0;
        }

        /// <summary>
        /// Allows one active-flag field, checks its type and its active and inactive values, and
        /// warns when no field changes the current record.
        /// </summary>
        private void VerifyWhetherActive()
        {
            bool AnyScdFieldsExist() =>
                GetCountWithScdFieldType(ScdFieldType.Scd1Current) > 0 ||
                GetCountWithScdFieldType(ScdFieldType.Scd2) > 0 ||
                GetCountWithScdFieldType(ScdFieldType.Scd6Current) > 0 ||
                GetCountWithScdFieldType(ScdFieldType.Scd6Previous) > 0;

            // Accepts Boolean, Integer or String flags; other types such as Date are errors.
            bool IsValidActiveFlagDataType(DbLayoutField field) =>
                field.DataType == DataType.Boolean ||
                field.DataType == DataType.Integer ||
                field.DataType == DataType.Integer ||
                field.DataType == DataType.Integer ||
                field.DataType == DataType.String;

            // With more than one active flag, only the count error is reported and the per-field
            // value checks are skipped.
            if (GetCountWithScdFieldType(ScdFieldType.WhetherActive) > 1)
            {
                Verifier.AddMessage(Name,
                    string.Format(Messages.MoreThanOneFieldIsMarkedAsP0_OnlyOneFieldIsAllowed.Text,
                        ScdFieldType.WhetherActive.GetDescription()),
                    MessageType.Error);
            }
            else if (GetCountWithScdFieldType(ScdFieldType.WhetherActive) == 1)
            {
                // Only reached with exactly one active-flag field, so the loop runs once.
                IEnumerable<DbLayoutField> requiredFields =
                    GetFieldsWithScdFieldType(ScdFieldType.WhetherActive);

                foreach (var field in requiredFields)
                {
                    if (!IsValidActiveFlagDataType(field))
                    {
                        Verifier.AddMessage(
                            Name,
                            string.Format(Messages.ForFieldP0MarkedAsP1InvalidForItsDataType.Text,
                                field.Name,
                                ScdFieldType.WhetherActive.GetDescription()),
                            MessageType.Error);
                    }

                    //### Verify whether active value is not null or empty
                    if (string.IsNullOrWhiteSpace(field.ActiveValue) ||
                        !Common.IsValueValidForType(field.ActiveValue, field.FieldDataType))
                    {
                        // A blank active value and an unparseable one share a single error.
                        Verifier.AddMessage(
                            Name,
                            string.Format(
                                Messages.ForFieldP0MarkedAsP1ActiveValueIsNullOrIsNotValidForItsDataType.Text,
                                field.Name,
                                ScdFieldType.WhetherActive.GetDescription()),
                            MessageType.Error);
                    }

                    //### Verify whether inActive value is not null or empty
                    if (string.IsNullOrWhiteSpace(field.InactiveValue))
                    {
                        // A missing inactive value is only a warning, but one that cannot be
                        // parsed for the type is an error.
                        Verifier.AddMessage(
                            Name,
                            string.Format(
                                Messages.ForFieldP0MarkedAsP1InactiveValueIsNull.Text,
                                field.Name,
                                ScdFieldType.WhetherActive.GetDescription()),
                            MessageType.Warning);
                    }
                    else if (!Common.IsValueValidForType(field.InactiveValue, field.FieldDataType))
                    {
                        // Reached only when an inactive value is present, so blank and invalid are
                        // never both reported.
                        Verifier.AddMessage(
                            Name,
                            string.Format(
                                Messages.ForFieldP0MarkedAsP1InactiveValueIsNotValidForItsDataType.Text,
                                field.Name,
                                ScdFieldType.WhetherActive.GetDescription()),
                            MessageType.Error);
                    }

                    // Compared with exact ordinal equality when both are set, so "Y" and "Y" is an
                    // error but "Y" and "y" passes here.
                    if (!string.IsNullOrWhiteSpace(field.InactiveValue) &&
                        !string.IsNullOrWhiteSpace(field.ActiveValue) &&
                        field.ActiveValue == field.InactiveValue)
                    {
                        Verifier.AddMessage(
                            Name,
                            string.Format(
                                Messages.ForFieldP0MarkedAsP1ActiveValueCannotBeEqualToInactiveValue.Text,
                                field.Name,
                                ScdFieldType.WhetherActive.GetDescription()),
                            MessageType.Error);
                    }
                }
            }

            // The same current-record roles as the version-number rule. Plain SCD1 fields do not
            // count.
            if (GetCountWithScdFieldType(ScdFieldType.WhetherActive) >= 1 && !AnyScdFieldsExist())
            {
                Verifier.AddMessage(
                    Name,
                    IncludeSCD3AndSCD6
                        ? Messages.CurrentRecordDesignatorIsSelectedButNoSCD1SCD2SCD6FieldIsSpecified_.Text
                        : Messages.CurrentRecordDesignatorIsSelectedButNoSCD1SCD2SCD6FieldIsSpecified.Text,
                    MessageType.Warning);
            }
        }

        /// <summary>
        /// Date and audit roles accept Date or DateTimeWithOffset.
        /// </summary>
        private void VerifyDate(ScdFieldType scdFieldTpe)
        {
            VerifyOneItemAndDataType(scdFieldTpe,
                DataType.Date,
                DataType.DateTimeWithOffset);
        }

        /// <summary>
        /// True only when both fields have the same DataType, the same DbDataTypeName ignoring case
        /// under the current culture, and the same Length. For example, varchar/50 and VARCHAR/50
        /// match, but varchar/50 and varchar/100 do not.
        /// </summary>
        internal static bool IsValidSizeCombination(DbLayoutField previousDbField, DbLayoutField current)
        {
            return !(previousDbField.DataType != current.DataType ||
                     StringComparer.CurrentCultureIgnoreCase.Compare(previousDbField.DbDataTypeName, current.DbDataTypeName) !=
                     0 ||
                     previousDbField.Length != current.Length);
        }

        /// <summary>
        /// Shared check: at most one field may carry the role, and that field's data type must be
        /// one of those given.
        /// </summary>
        void VerifyOneItemAndDataType
        (
            ScdFieldType scdFieldType,
            params DataType[] dataTypes
        )
        {
            var description = scdFieldType.GetDescription();

            string typeDescription;

            // Any date type in the list gives the generic date-or-timestamp label; otherwise the
            // first type's description is used, or the default DataType when the list is empty.
            if (dataTypes.Contains(DataType.Date) ||
                dataTypes.Contains(DataType.DateTimeWithOffset))
            {
                typeDescription = Strings.dateOrTimestamp;
            }
            else
            {
                typeDescription = EnumProcessor.GetDescription(dataTypes.FirstOrDefault());
            }

            // More than one field is reported once, and the early return skips the data type
            // errors for those fields.
            if (GetCountWithScdFieldType(scdFieldType) > 1)
            {
                Verifier.AddMessage(
                    Name,
                    string.Format(Messages.MoreThanOneFieldIsMarkedAsP0_OnlyOneFieldIsAllowed.Text, description),
                    MessageType.Error);
                return;
            }

            // At most one field remains here, because of the count check above.
            IEnumerable<DbLayoutField> descriptionWithScdFieldType = GetFieldsWithScdFieldType(scdFieldType);

            // Each field whose data type is not in the list gets an error naming the field, the
            // role and the allowed type.
            foreach (var field in descriptionWithScdFieldType.Where(field =>
                         field.ScdFieldType == scdFieldType && !dataTypes.Contains(field.DataType)))
            {
                Verifier.AddMessage(
                    Name,
                    string.Format(Messages.FieldP0CannotBeSpecifiedAsP1_OnlyP2CanBeSpecifiedAsCreatedDate.Text,
                        field.Name,
                        description, typeDescription, EnumProcessor.GetDescription(scdFieldType)),
                    MessageType.Error);
            }
        }
    }
}
