using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using NJsonSchema;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Represents the state of the DataCleanse action.
    /// </summary>
    public class DataCleanseActionState
    {
        /// <summary>
        /// Gets or sets a value indicating whether empty string fields should have blank values inserted in them.
        /// As opposed to having no value.
        /// </summary>
        [JsonProperty("ReplaceNullStringsWithBlanks")]
        public bool ReplaceNullStringsWithBlanks { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether empty numeric fields should have a default value of 0 inserted in them,
        /// as opposed to having no value.
        /// </summary>
        [JsonProperty("ReplaceNullNumericsWithZeros")]
        public bool ReplaceNullNumericsWithZeros { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether leading and trailing whitespaces should be removed from the fields.
        /// </summary>
        [JsonProperty("RemoveLeadingAndTrailingWhitespaces")]
        public bool RemoveLeadingAndTrailingWhitespaces { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether leading whitespaces should be removed from the fields.
        /// </summary>
        [JsonProperty("RemoveLeadingWhitespaces")]
        public bool RemoveLeadingWhitespaces { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether trailing whitespaces should be removed from the fields.
        /// </summary>
        [JsonProperty("RemoveTrailingWhitespaces")]
        public bool RemoveTrailingWhitespaces { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether tabs and line breaks should be replaced with empty space in a field.
        /// </summary>
        [JsonProperty("RemoveTabsAndLineBreaks")]
        public bool RemoveTabsAndLineBreaks { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether tabs should be removed from fields.
        /// </summary>
        [JsonProperty("RemoveTabs")]
        public bool RemoveTabs { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether line breaks should be removed from fields.
        /// </summary>
        [JsonProperty("RemoveLineBreaks")]
        public bool RemoveLineBreaks { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether duplicate whitespaces should be removed from fields,
        /// so that only a single whitespace remains.
        /// </summary>
        [JsonProperty("RemoveDuplicateWhitespaces")]
        public bool RemoveDuplicateWhitespaces { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether all whitespaces should be removed from fields,
        /// leaving a string without any whitespaces.
        /// </summary>
        [JsonProperty("RemoveAllWhitespaces")]
        public bool RemoveAllWhitespaces { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether all letters should be removed from fields.
        /// </summary>
        [JsonProperty("RemoveLetters")]
        public bool RemoveLetters { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether digits should be removed from fields.
        /// </summary>
        [JsonProperty("RemoveDigits")]
        public bool RemoveDigits { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether punctuation characters should be removed from fields.
        /// </summary>
        [JsonProperty("RemovePunctuationCharacters")]
        public bool RemovePunctuationCharacters { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether specific characters should be removed from fields.
        /// </summary>
        [JsonProperty("RemoveSpecifiedCharacters")]
        public bool RemoveSpecifiedCharacters { get; set; }

        /// <summary>
        /// Gets or sets the characters to remove from fields.
        /// </summary>
        [JsonProperty("CharactersToRemove")]
        public List<string> CharactersToRemove { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether the expression should be run on all fields.
        /// </summary>
        [JsonProperty("RunExpressionOnAllFields")]
        public bool RunExpressionOnAllFields { get; set; }

        /// <summary>
        /// Gets or sets the expression to be run on the fields.
        /// </summary>
        [JsonProperty("Expression")]
        public string Expression { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether the find and replace string should be performed.
        /// </summary>
        [JsonProperty("FindReplaceString")]
        public bool FindReplaceString { get; set; }

        /// <summary>
        /// Gets or sets the string to find.
        /// </summary>
        [JsonProperty("FindString")]
        public string FindString { get; set; }

        /// <summary>
        /// Gets or sets the string to replace.
        /// </summary>
        [JsonProperty("ReplaceString")]
        public string ReplaceString { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether the find string is case sensitive.
        /// </summary>
        [JsonProperty("IsFindCaseSensitive")]
        public bool IsFindCaseSensitive { get; set; }

        /// <summary>
        /// Gets or sets the mode for modifying the case of the string.
        /// </summary>
        [JsonProperty("ModifyAlphaCase")]
        public string ModifyAlphaCase { get; set; } = "None";
        
        /// <summary>
        /// Gets or sets the mode for the search (normal or regex).
        /// </summary>
        [JsonProperty("FindAndReplaceSearchMode")]
        public string FindAndReplaceSearchMode { get; set; } = "Normal";
    }
}
