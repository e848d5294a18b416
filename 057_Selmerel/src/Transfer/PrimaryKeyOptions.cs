/*
 * Holds settable options with default values for choosing primary keys, extending KeyOptions, and
 * contains no logic of its own. Most properties carry the Parameterize attribute, while
 * IsPrefixEnabled, IsSuffixEnabled, MultipleCandidateKeyResolutions and KeyTypes do not.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class PrimaryKeyOptions : KeyOptions
    {
        [Parameterize]
        public int MaxKeyLength { get; set; } = 50;

        [Parameterize]
        public string SeparatorWhenMultipleKeys { get; set; } = "||";

        [Parameterize]
        public bool AllowNullableFields { get; set; }

        [Parameterize]
        public int PrimaryKeyUniquenessThreshold { get; set; } = 100;

        public bool IsPrefixEnabled { get; set; }

        public bool IsSuffixEnabled { get; set; }

        [Parameterize]
        public bool LookForCompositeKeys { get; set; } = true;

        [Parameterize]
        public int MaxNumberOfCompositeKeyFields { get; set; } = 2;

        /// <summary>
        /// Get-only, so callers can add, remove or toggle entries but cannot replace the list. All
        /// three defaults start active, in the order shown.
        /// </summary>
        public List<MultipleCandidateKeyResolution> MultipleCandidateKeyResolutions { get; } = new()
        {
            new MultipleCandidateKeyResolution { ResolutionType = MultipleCandidateKeyResolutionType.HighestUniqueness, Description = "Select key with highest uniqueness", isActive = true },
            new MultipleCandidateKeyResolution { ResolutionType = MultipleCandidateKeyResolutionType.NonNullable, Description = "Prefer non-nullable fields", isActive = true },
            new MultipleCandidateKeyResolution { ResolutionType = MultipleCandidateKeyResolutionType.HasSpecifiedDataType, Description = "Match specific data type", isActive = true }
        };

        /// <summary>
        /// Settable, unlike the resolution list, and starts as a new list holding Integer then
        /// String.
        /// </summary>
        public List<DataType> KeyTypes { get; set; } = [DataType.Integer, DataType.String];

        [Parameterize]
        public string PrefixSuffix { get; set; } = string.Empty;
    }
}
