/*
 * Holds the model's JSON reply in FixedLengthFieldMarker.BuildLayout: the column names and whether
 * a header row exists.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Microsoft.Extensions.Logging; 

namespace Selmerel.DataTransfer.AIFeatures.Features
{
    public class FieldNames
    {
        public string[] field_names { get; set; }
        public bool has_headers { get; set; }
    }
}
