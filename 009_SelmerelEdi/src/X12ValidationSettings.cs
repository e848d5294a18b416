/*
 * Editable X12 validation flags that SetOptions copies into the Validation settings of an
 * EdiReaderWriterOptions. Length, codes, max loop count, required and conditions start true, and
 * the other five start false. The constructor turns ValidateAll on.
 */
using System.ComponentModel;
namespace Selmerel.Edi
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class X12ValidationSettings
    {
        public X12ValidationSettings()
        {
            ValidateAll = true;
        }

        public bool ValidateLength { get; set; } = true;
        public bool ValidateCodes { get; set; } = true;
        public bool ValidateMaxLoopCount { get; set; } = true;
        public bool ValidateRequired { get; set; } = true;
        public bool ValidateConditions { get; set; } = true;
        public bool ValidateMinLoopCount { get; set; }
        public bool ValidateNotUsedSegments { get; set; }
        public bool ValidateNotUsedElements { get; set; }
        public bool ValidateElementPattern { get; set; }
        public bool ValidateNotUsedCodeItems { get; set; }
        public bool ValidateAll { get; set; }

        internal void SetOptions(EdiReaderWriterOptions options)
        {
            // A missing Validation object is created first so the copies below have a target.
            if (options.Validation == null)
            {
                options.Validation = new EdiValidationSettings();
            }

            var settings = options.Validation;

            // Each flag is ORed with ValidateAll, so with ValidateAll on, every check ends up on.
            // For example, ValidateAll false, ValidateLength true and ValidateMinLoopCount false
            // give Length on and MinLoopCount off. IgnoreLeadingZerosAndSpaces is not touched.
            settings.ValidateAll = ValidateAll;
            settings.ValidateLength = ValidateLength || ValidateAll;
            settings.ValidateCodes = ValidateCodes || ValidateAll;
            settings.ValidateMaxLoopCount = ValidateMaxLoopCount || ValidateAll;
            settings.ValidateRequired = ValidateRequired || ValidateAll;
            settings.ValidateConditions = ValidateConditions || ValidateAll;
            
            settings.ValidateMinLoopCount = ValidateMinLoopCount || ValidateAll;
            settings.ValidateNotUsedSegments = ValidateNotUsedSegments || ValidateAll;
            settings.ValidateNotUsedElements = ValidateNotUsedElements  || ValidateAll;
            settings.ValidateElementPattern = ValidateElementPattern || ValidateAll;
            settings.ValidateNotUsedCodeItems = ValidateNotUsedCodeItems || ValidateAll;
        }
        
        public override string ToString()
        {
            // Returns empty text instead of the type name.
            return "";
        }
    }
}
