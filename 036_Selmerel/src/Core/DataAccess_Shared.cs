/*
 * Classifies provider types and aggregate functions by fixed lists of enum values, and gives
 * connection-string builders typed reads over their string-keyed entries. The classifiers hold no
 * state. The builder keeps its values in the dictionary it inherits from
 * DbConnectionStringBuilder, writes them as strings, and parses them to int or bool only when they
 * are read.
 */
using System;
using System.Data.Common;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Selmerel.Core
{
    public static class DataProviderExtensionMethods
    {
        /// <summary>
        /// Returns true only for the five listed provider types; any other enum value falls to
        /// default and returns false.
        /// </summary>
        public static bool IsAqlProvider(this DataProviderType type)
        {
            switch (type)
            {
                case DataProviderType.Salesforce:
                case DataProviderType.DynamicsCrm:
                case DataProviderType.Adm:
                case DataProviderType.OData:
                case DataProviderType.SalesforceRestV1:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only PostgreSql and Pinecone report vector support here; every other provider type
        /// returns false.
        /// </summary>
        public static bool IsVectorSupport(this DataProviderType type)
        {
            switch (type)
            {
                case DataProviderType.PostgreSql:
                case DataProviderType.Pinecone:
                    return true;
                default:
                    return false;
            }
        }
    }

    public class DbConnectionStringBuilderBase : DbConnectionStringBuilder
    {
        protected void SetString(string propName, object value)
        {
            // The value goes through Convert.ToString, which turns a null object into an empty
            // string, so the stored entry is always a string.
            this[propName] = !string.IsNullOrEmpty(propName) ? Convert.ToString(value) : string.Empty;
        }

        protected string GetString(string propName)
        {
            // A missing key yields an empty string rather than an exception, and GetInt and
            // GetBool then read that as 0 and false.
            if (!ContainsKey(propName))
                return string.Empty;

            return Convert.ToString(this[propName]);
        }

        public int GetInt(string propName)
        {
            var value = GetString(propName);
            // Absent or blank values give 0; otherwise Convert.ToInt32 parses the text, so "30"
            // gives 30, "abc" throws FormatException and "3000000000" throws OverflowException.
            if (!string.IsNullOrWhiteSpace(value))
                return Convert.ToInt32(value);

            return 0;
        }

        public bool GetBool(string propName)
        {
            var value = GetString(propName);
            // Short-circuits to false for absent or blank values; otherwise Convert.ToBoolean
            // accepts only true or false text in any letter case, so "1" throws FormatException.
            return !string.IsNullOrWhiteSpace(value) && Convert.ToBoolean(value);
        }
    }

    public static class AggregateMapFunctionTypeExtensions
    {
        public static bool IsMeasure(this AggregateMapFunctionType function)
        {
            // Nine functions count as measures; Count, First and Last are measures here but return
            // false from IsNumeric below.
            return function == AggregateMapFunctionType.Sum ||
                   function == AggregateMapFunctionType.Count ||
                   function == AggregateMapFunctionType.Average ||
                   function == AggregateMapFunctionType.Min ||
                   function == AggregateMapFunctionType.Max ||
                   function == AggregateMapFunctionType.Variance ||
                   function == AggregateMapFunctionType.StandardDeviation ||
                   function == AggregateMapFunctionType.First ||
                   function == AggregateMapFunctionType.Last;
        }

        public static bool IsNumeric(this AggregateMapFunctionType function)
        {
            // This is the measure list minus Count, First and Last, so the six remaining functions
            // are the only numeric ones.
            return function == AggregateMapFunctionType.Sum ||
                   function == AggregateMapFunctionType.Average ||
                   function == AggregateMapFunctionType.Min ||
                   function == AggregateMapFunctionType.Max ||
                   function == AggregateMapFunctionType.Variance ||
                   function == AggregateMapFunctionType.StandardDeviation;
        }
    }
}
