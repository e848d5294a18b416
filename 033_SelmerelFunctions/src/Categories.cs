/*
 * Holds a fixed set of category labels as public string constants, each pairing a short identifier
 * with its display text.
 */
using System;

namespace Selmerel.Functions
{
    /// <summary>
    /// Being const, these values are copied into referencing assemblies at compile time, so
    /// changing a label requires rebuilding them.
    /// </summary>
    public class Categories
    {
        public const string Variable = "Flow Variables";
        public const string Encoding = "Encoding";
        public const string Process = "Processes";
        public const string Matching = "Matching";
        public const string Files = "Files";
        /// <summary>
        /// Inside this class, DateTime and TimeSpan name these strings and hide the System types.
        /// </summary>
        public const string DateTime = "Date Time";
        public const string DateTimeWithOffset = "Date Time With Offset";
        public const string TimeSpan = "TimeSpan";
        public const string Math = "Math";
        public const string Conversion = "Conversion";
        public const string Financial = "Financial";
        public const string RegularExpressions = "Regular Expressions";
        public const string Logical = "Logical";
        public const string String = "String";
        public const string SqlPushdown = "SQL Pushdown";
        public const string Test = "Test";
        public const string NameAndAddress = "Name and Address";
        public const string ActionSpecific = "Action Specific";
        public const string Collection = "Collection";
        public const string QA = "QA";
    }
}
