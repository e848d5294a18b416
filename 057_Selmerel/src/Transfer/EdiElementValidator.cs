/*
 * Checks one EDI element value at a time and reports the result as an element, component or
 * sub-component error object. ProcessElementValue reads the raw value from the segment and builds
 * the matching error type. It then copies in any message already attached to the underlying data
 * object. Only when there is no such message does it run the rule checks, each switched on or off
 * by the options' validation settings. Later checks assign ErrorCode directly, so when several
 * checks fail, the last one to run decides the reported code.
 */
using Selmerel.Core;
using Selmerel.Edi;
using System.Text.RegularExpressions;
using System.Collections;
using System.Linq;
using System;


namespace Selmerel.Transfer
{
    internal class EdiElementValidator
    {
        /// <summary>
        /// Supplies both the dialect provider used for conversions and the validation switches; the
        /// two properties below read it again on every call.
        /// </summary>
        private readonly EdiReaderWriterOptions Options;

        public EdiElementValidator(EdiReaderWriterOptions options)
        {
            Options = options;
        }

        private IEdiDialectProvider Provider => Options.DialectProvider;

        private EdiValidationSettings Validations => Options.Validation;

        #region Element validation

        /// <summary>
        /// Processes an element value, validating EDI standards compliance.
        /// </summary>
        public EdiElementErrorBase ProcessElementValue(EdiSegmentObject segment, EdiElementRef elementRef, EdiCompositeElementRef compositeElement = null, int repetition = -1, EdiCompositeElementRef subCompositeElementRef = null)
        {
            var value = segment.GetRawValue(elementRef.Index, compositeElement, repetition, subCompositeElementRef);
            var error = CreateElementError(elementRef, value, repetition, compositeElement, subCompositeElementRef);
            GetExistingError(segment,elementRef, error, compositeElement, repetition, subCompositeElementRef);

            // A message already stored on the data object takes priority over every rule check
            // below, so the caller receives that message instead of a newly computed code.
            if (!error.IsErrorEmpty())
                return error;

            // The required and not-used checks return at once, so an empty required element is
            // never also tested for codes, length or pattern.
            if (elementRef.IsRequired && string.IsNullOrEmpty(value) && Validations.ValidateRequired)
            {
                error.SetError(EdiElementSyntaxErrorCode.MissingRequiredDataElement);
                return error;
            }

            if (!string.IsNullOrEmpty(value) && elementRef.NotUsed && Validations.ValidateNotUsedElements)
            {
                error.SetError(EdiElementSyntaxErrorCode.DataElementNotUsed);
                return error;
            }

            // A null value is treated as empty and skips conversion. Any other value must convert
            // through the dialect provider for the element's definition, or the element is
            // reported as having invalid characters.
            if (value == null)
                value = string.Empty;
            else if (!Provider.TryConvert(elementRef.Element, value, out var result))
            {
                error.SetError(EdiElementSyntaxErrorCode.InvalidCharactersInDataElement);
                return error;
            }

            // These three checks run in sequence and each may overwrite ErrorCode. For example, a
            // value that is not in the code list and also fails the pattern ends up reported as
            // DataElementFailsPatternTest.
            ValidateCodeValue(elementRef, value, error);
            ValidateMinMaxLength(elementRef, value, error);
            ValidatePattern(elementRef, value, error);

            // Dates and times get their own conversion check so a failure carries a date- or
            // time-specific code, replacing any code set above.
            if (elementRef.DataType == DataType.Date)
            {
                ValidateDate(elementRef, value, error);
            }
            else if (elementRef.DataType == DataType.Time)
            {
                ValidateTime(elementRef, value, error);
            }

            return error;
        }

        private void GetExistingError(EdiSegmentObject segment, EdiElementRef elementRef, EdiElementErrorBase error, EdiCompositeElementRef compElementRef, int repetition, EdiCompositeElementRef subCompElementRef = null)
        {
            // The composite's position is used when there is one, to find the composite on the
            // segment before looking up messages by the element's own field.
            var index = compElementRef?.IndexInOwnCollection ?? elementRef.IndexInOwnCollection;
            var isElementCollection = compElementRef?.IsCollection ?? elementRef.IsCollection;

            // Walks down to the data object that holds the element: the given repetition of a
            // collection child, otherwise the referenced composite, otherwise the segment itself,
            // then one level further for a sub-component. A missing object anywhere on the way
            // ends the search and leaves the error untouched.
            CDataObject obj = segment;

            if (isElementCollection)
            {
                if (segment.Children[index] == null)
                    return;
                obj = (CDataObject)segment.Children[index][repetition];
            }
            else if (compElementRef!= null)
            {
                if (segment.IsReferencedNull(index))
                    return;
                obj = (CDataObject)segment.Referenced[index];
            }

            if (subCompElementRef != null)
            {
                if (obj.IsReferencedNull(subCompElementRef.IndexInOwnCollection))
                    return;
                obj = (CDataObject)obj.GetReferenced(subCompElementRef.IndexInOwnCollection);
            }

            if (!obj.HasMessages)
                return;

            // Messages are filtered by the element's own position within the object found above.
            // Only the first match is copied, and it is reported under the invalid-characters
            // code.
            var errors = obj.Messages.ForField(elementRef.IndexInOwnCollection, true).ToArray();

            if(errors.Length == 0)
                return;

            error.ErrorCode = EdiElementSyntaxErrorCode.InvalidCharactersInDataElement;
            error.ErrorOrConditionDetail = errors[0].Message;
        }

        private void ValidatePattern(EdiElementRef elementRef, object value, EdiElementErrorBase error)
        {
            if (!Validations.ValidateElementPattern)
                return;

            if (string.IsNullOrWhiteSpace(elementRef.Element.Pattern))
                return;

            // Regex.IsMatch searches for a match anywhere in the text, so a pattern without its
            // own anchors passes if any part of the value matches.
            if (!Regex.IsMatch(value.ToString(), elementRef.Element.Pattern, RegexOptions.Compiled))
            {
                error.ErrorCode = EdiElementSyntaxErrorCode.DataElementFailsPatternTest;
            }
        }

        internal static EdiElementErrorBase CreateElementError(EdiElementRef elementRef, string value, int repetitionIndex = -1, EdiCompositeElementRef compositeElementRef = null, EdiCompositeElementRef subComponentElementRef = null)
        {
            // A sub-component reference takes precedence over a composite one, and the repetition
            // index is kept only for plain element errors.
            if (subComponentElementRef != null)
            {
                return new EdiSubComponentElementError(elementRef, value);
            }
            if (compositeElementRef != null)
            {
                return new EdiComponentElementError(elementRef, value);
            }

            return BuildElementError(elementRef, value, null, repetitionIndex);
        }

        internal static EdiElementError BuildElementError(EdiElementRef elementRef, string value, EdiCompositeElementRef compositeElement = null, int repetition = -1)
        {
            return new EdiElementError(elementRef, repetition, value);
        }

        private void ValidateTime(EdiElementRef elementRef, string value, EdiElementErrorBase error)
        {
            // Whether the text is a valid time is decided entirely by the dialect provider's
            // conversion of the element's definition.
            if (!Provider.TryConvert(elementRef.Element, value, out var result))
                error.ErrorCode = EdiElementSyntaxErrorCode.InvalidTimeInDataElement;
        }

        private void ValidateDate(EdiElementRef elementRef, string value, EdiElementErrorBase error)
        {
            // Whether the text is a valid date is decided entirely by the dialect provider's
            // conversion of the element's definition.
            if (!Provider.TryConvert(elementRef.Element, value, out var result))
                error.ErrorCode =  EdiElementSyntaxErrorCode.InvalidDate;
        }

        private void ValidateMinMaxLength(EdiElementRef node, object value, EdiElementErrorBase error)
        {
            if (!Validations.ValidateLength)
                return;

            if (value == null)
                return;

            var element = node.Element;

            // A bound of zero means no limit on that side, and both bounds at zero turn the check
            // off.
            if (element.MinLength == 0 && element.MaxLength == 0)
                return;

            var strValue = value.ToString();

            // Empty values are left to the required check and are never reported as too short.
            if (string.IsNullOrEmpty(strValue))
                return;

            // Example: with MinLength 3 and MaxLength 5, "AB" is too short, "ABCDEF" is too long
            // and "ABCD" passes. The minimum is checked first.
            if (element.MinLength != 0)
            {
                if (strValue.Length < element.MinLength)
                {
                    error.ErrorCode = EdiElementSyntaxErrorCode.DataElementIsTooShort;
                    return;
                }
            }

            if (element.MaxLength != 0)
            {
                if (strValue.Length > element.MaxLength)
                {
                    error.ErrorCode =  EdiElementSyntaxErrorCode.DataElementIsTooLong;
                    return;
                }
            }
        }

        private void ValidateCodeValue(EdiElementRef node, object value, EdiElementErrorBase error)
        {
            if (!Validations.ValidateCodes)
                return;

            if (value == null)
                return;

            var strValue = value.ToString();

            if (string.IsNullOrWhiteSpace(strValue))
                return;

            // An element without a code list accepts any value.
            if (node.Element.Codes.Count == 0)
                return;

            // A value absent from the list is an invalid code. A listed code marked as not used is
            // reported only when its separate setting is on.
            if (!node.Element.Codes.TryGet(strValue, out var code))
            {
                error.ErrorCode = EdiElementSyntaxErrorCode.InvalidCodeValue;
                return;
            }

            if (code.NotUsed && Validations.ValidateNotUsedCodeItems)
            {
                error.ErrorCode = EdiElementSyntaxErrorCode.CodeValueNotUsed;
            }
        }
        #endregion
    }
}
