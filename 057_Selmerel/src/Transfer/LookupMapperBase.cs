/*
 * Adds to direct mappers a database connection description and a policy for lookups that find no
 * match. RaiseErrorForUnmappedValue and UnmappedValueOption together decide the outcome:
 * HandleUnmappedValue either logs an error, or applies the chosen replacement and optionally logs
 * a warning, and the two IsRaising properties report which branch applies. Verify extends the base
 * checks by testing that a SetToDefault value converts to the field type, and marks the mapper
 * validated when the call added no errors. GetDbInfos and ReplaceDbInfos expose the connection so
 * that it can be swapped.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    [Serializable]
    public abstract class LookupMapperBase :
        DirectMapperBase
    {
        [XmlAttribute]
        public string UnmappedValueDefault;

        [XmlAttribute]
        public UnmappedValueOption UnmappedValueOption;

        [XmlAttribute]
        public bool RaiseErrorForUnmappedValue = true;

        private object _ConvertedUnmappedValueDefault;

        private DatabaseInfo _DbInfo;


        protected LookupMapperBase() { }

        protected LookupMapperBase(ObjectPath source, ObjectPath destination) : base(source, destination) { }

        /// <summary>
        /// A new DatabaseInfo is built from the source's, so the clone holds its own object.
        /// </summary>
        public LookupMapperBase(LookupMapperBase source) : base(source)
        {
            if (source.DbInfo != null)
            {
                DbInfo = new DatabaseInfo(source.DbInfo);
            }

            UnmappedValueOption = source.UnmappedValueOption;
            RaiseErrorForUnmappedValue = source.RaiseErrorForUnmappedValue;
            UnmappedValueDefault = source.UnmappedValueDefault;
        }

        public DatabaseInfo DbInfo
        {
            get => _DbInfo;
            set => _DbInfo = value;
        }

        [XmlIgnore]
        public bool IsRaisingWarningForUnmappedValue
        {
            get => RaiseErrorForUnmappedValue && UnmappedValueOption != UnmappedValueOption.None;
        }

        [XmlIgnore]
        public bool IsRaisingErrorForUnmappedValue
        {
            get => RaiseErrorForUnmappedValue && UnmappedValueOption == UnmappedValueOption.None;
        }

        [XmlIgnore]
        private object ConvertedUnmappedValueDefault
        {
            get
            {
                // Converted once and cached; a null conversion result is recomputed on every read.
                if (_ConvertedUnmappedValueDefault == null)
                {
                    _ConvertedUnmappedValueDefault =
                        ValueConverter.ChangeType(UnmappedValueDefault, FieldType);
                }

                return _ConvertedUnmappedValueDefault;
            }
        }
        internal override IEnumerable<DatabaseInfo> GetDbInfos()
        {
            if (_DbInfo != null)
            {
                return [_DbInfo];
            }

            return [];
        }
        internal override void ReplaceDbInfos(DatabaseInfoMapCollection maps)
        {
            if (DbInfo != null)
            {
                // Replaces the connection with the one the map gives for it; a null DbInfo is left
                // alone.
                _DbInfo = maps.GetReplacement(_DbInfo);
            }
        }

        /// <summary>
        /// DbInfo must be set, or this throws.
        /// </summary>
        internal IDbProvider GetProvider() => DbInfo.GetProvider();

        /// <summary>
        /// With raise on and option None, the record gets an error. Otherwise the option is
        /// applied, and if raise is on a warning is logged and the record is still marked Error.
        /// For example, raise on with SetToNull nulls the field, warns and sets Error, while raise
        /// off with None changes nothing. The value argument appears only in the error text.
        /// </summary>
        internal void HandleUnmappedValue(object value, IDataflowTask args)
        {
            if (RaiseErrorForUnmappedValue && UnmappedValueOption == UnmappedValueOption.None)
            {
                var message = GetErrorMessageForUnmappedValue(value, args);

                args.Destination.Messages.Add(new LogMessageInfo(DestinationFieldIndex,
                    DestinationFieldPath, message, ProcessingStep.Mapping));
                args.Destination.RecordStatus = RecordStatus.Error;
            }
            else
            {
                // set this because we use _ResultObject["+FieldName]._Value in the script
                switch (UnmappedValueOption)
                {
                    case UnmappedValueOption.SetToDefault:
                        // The default string is converted again for every unmapped value, using
                        // the FieldType cached at initialization.
                        var defaultValue = ValueConverter.ConvertIncomingData(UnmappedValueDefault, FieldType);
                        args.Destination[DestinationFieldIndex] = defaultValue;
                        break;
                    case UnmappedValueOption.SetToNull:
                        args.Destination[DestinationFieldIndex] = null;
                        break;
                    case UnmappedValueOption.SetToOriginal:
                        args.Destination[DestinationFieldIndex] = GetSourceValue(args);
                        break;
                    case UnmappedValueOption.None:
                        break;
                }
                if (RaiseErrorForUnmappedValue)
                {
                    var message = string.Format(Localization.Localizable.Messages.NoValueCouldBeRetrievedFromLookupList_UnmappedValueOptionForTheFieldWasUsed.Text);
                    var log = new LogMessageInfo(DestinationFieldIndex, DestinationFieldPath, message, ProcessingStep.Mapping)
                    {
                        MessageType = LogMessageType.Warning
                    };

                    args.Destination.Messages.Add(log);
                    args.Destination.RecordStatus = RecordStatus.Error;
                }
            }
        }

        private string GetErrorMessageForUnmappedValue(object value, IDataflowTask args)
        {
            return string.Format(Localization.Localizable.Strings.LookupListDoesNotContainValueP0ForFieldP1, value, DestinationFieldPath);
        }
        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            // Counts errors before the base checks, so IsValidated reflects only what this call,
            // base included, added.
            var errorCount = context.Errors.Count;

            base.Verify(context, contextIndex, contextType);

            if (UnmappedValueOption == UnmappedValueOption.SetToDefault)
            {
                if (string.IsNullOrEmpty(UnmappedValueDefault))
                {
                    var error = string.Format(Localization.Localizable.Messages.ANullOrMissingUnmappedValueIsNotAllowedForTheDestinationFieldP0_PleaseEnterAValidValueInTheAssignThisValueInputInCodeLookupMappingForTheField.Text, DestinationFieldPath);
                    context.Errors.Add(new VerificationMessage(error, DestinationFieldPath, contextIndex, ContextType.UnmappedValueDefault));
                }

                try
                {
                    // Trimmed before conversion, so spaces around the default do not fail
                    // verification.
                    ValueConverter.ConvertIncomingData(UnmappedValueDefault.Trim(), FieldType);
                }
                catch (Exception ex)
                {
                    var error = string.Format(Localization.Localizable.Messages.TheUnmappedValueP0IsNotValidForTheDestinationFieldP1.Text, UnmappedValueDefault, DestinationFieldPath);
                    context.Errors.Add(new VerificationMessage(error, DestinationFieldPath, contextIndex, ContextType.UnmappedValueDefault)
                    {
                        ErrorInfo = new ErrorInfo(ex)
                    });
                }
            }

            if (errorCount == context.Errors.Count)
            {
                // Only ever set to true here; a later failing verification does not clear an
                // earlier true.
                IsValidated = true;
            }
        }
    }
}
