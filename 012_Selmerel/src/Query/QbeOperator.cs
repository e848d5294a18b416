/*
 * Turns one QBE operator and the user's from and to values into an OQL condition. It fills the
 * operator's composite format OqlStatement, with {0} as the element path, {1} as the from value
 * and {2} as the to value. BuildOqlStatement picks a branch first by Operator (null tests,
 * relative dates, like patterns) and then by data type. It converts values through
 * Core.Common.GetDatabaseString or the date formatting of the DatabaseInfo provider. An empty
 * string return means no condition was built. GetDetail renders the same values with DetailFormat
 * for display.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Oql;
using Common = Selmerel.Core.Common;

namespace Selmerel.Query
{
    /// <summary>
    /// Describes the properties and methods of an operator, including
    /// creation of the Oql that must be passed down from the operator.
    /// </summary>
    [Serializable]
    public class QbeOperator
    {
        /// <summary>
        /// Flag set of the data types this operator applies to. QbeOperatorList.GetQbeOperatorList
        /// keeps the operator only when every bit of the requested type is in this set.
        /// </summary>
        [XmlAttribute]
        public DataType ApplicableTypes;

        [XmlAttribute]
        public string Description;

        /// <summary>
        /// Display format, with {0} for the from value and {1} for the to value; for example
        /// "Range({0}-{1})" with 1 and 5 gives "Range(1-5)".
        /// </summary>
        [XmlAttribute]
        public string DetailFormat;

        /// <summary>
        /// For dates and strings, List makes BuildOqlStatement read the from value as
        /// comma-separated items, and Range makes it also convert the to value.
        /// </summary>
        [XmlAttribute]
        public InputType InputType;

        [XmlAttribute]
        public Operator Operator;

        /// <summary>
        /// Composite format filled by BuildOqlStatement. Some branches rewrite it or bypass it for
        /// Salesforce providers.
        /// </summary>
        [XmlAttribute]
        public string OqlStatement;

        /// <summary>
        /// Creates a new operator object.
        /// </summary>
        /// <param name="oper">The relational operator.</param>
        /// <param name="description">The description of the relational operator.</param>
        /// <param name="oqlStatement">The oql representation of the operator.</param>
        /// <param name="detailFormat">The format in which the detail should be displayed.</param>
        /// <param name="inputType">How the user will fill in the from and to fields.</param>
        /// <param name="applicableTypes">The applicable types.</param>
        public QbeOperator(Operator oper, string description, string oqlStatement, string detailFormat,
                           InputType inputType, DataType applicableTypes)
        {
            Operator = oper;
            Description = description;
            OqlStatement = oqlStatement;
            DetailFormat = detailFormat;
            InputType = inputType;
            ApplicableTypes = applicableTypes;
        }

        /// <summary>
        /// OqlStatement and DetailFormat stay null here, so they must be set before
        /// BuildOqlStatement or GetDetail passes them to string.Format, which throws on a null
        /// format.
        /// </summary>
        public QbeOperator(Operator oper, string description)
        {
            Operator = oper;
            Description = description;
        }
        
        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Returns string.Empty when the inputs give no condition, for example an empty like
        /// pattern, a null date, an empty relative period or a list with no items.
        /// </summary>
        public string BuildOqlStatement(IMetaElement element, DatabaseInfo dbInfo, string elementPath, DataType dataType,
                                        object fromValue, object toValue)
        {
            var fromString = string.Empty;
            var toString = string.Empty;

            if (Operator == Operator.IsNull)
            {
                // Example: "{0} is null" becomes "{0} IS NULL" and then "{0} = NULL"; the
                // placeholder survives ToUpper because it holds only a digit, and every "IS" in
                // the uppercased text is replaced.
                return string.Format(OqlStatement.ToUpper().Replace("IS", "="), elementPath);
            }

            if (Operator == Operator.IsNotNull)
            {
                // Example: "{0} is not null" becomes "{0} IS NOT NULL" and then "{0} <> NULL".
                return string.Format(OqlStatement.ToUpper().Replace("IS NOT", "<>"), elementPath);
            }

            if (Operator == Operator.RelativeRange)
            {
                // The from value is the key of a named period in QbeDateFilterList; a non-string
                // or empty value yields no condition.
                if (fromValue is string && !string.IsNullOrEmpty(fromValue as string))
                {
                    var filter = QbeDateFilterList.Instance[fromValue as string];

                    // Salesforce providers compare the path directly with the period's Salesforce
                    // statement instead of using the "during" format.
                    if (dbInfo.DataProvider == DataProviderType.Salesforce || dbInfo.DataProvider == DataProviderType.SalesforceLegacy)
                    {
                        return elementPath + " = " + filter.SalesforceDuringStatement;
                    }

                    return string.Format(OqlStatement, elementPath, filter.OqlDuringStatement);
                }
                
                return string.Empty;
            }
		 
            if (Operator == Operator.BeginsWith)
            {
                if (fromValue is string && !string.IsNullOrEmpty(fromValue as string))
                {
                    fromString = (string) fromValue;

                    // Example: "abc" becomes "abc%", while "a%c" already holds a wildcard and is
                    // left as typed.
                    if (fromString.IndexOf("%") == -1)
                    {
                        fromString = fromString + "%";
                    }

                    fromString = Common.GetDatabaseString(fromString);
                }
                else
                {
                    // An empty or non-string value produces no condition.
                    return string.Empty;
                }

                return string.Format(OqlStatement, elementPath, fromString, toString);
            }

            if (Operator == Operator.PartialMatch)
            {
                if (fromValue is string && !string.IsNullOrEmpty(fromValue as string))
                {
                    fromString = (string) fromValue;

                    // Example: "abc" becomes "%abc" and then "%abc%". For "abc%" the leading % is
                    // added, and the existing % after index 0 means no trailing one is added.
                    if (!fromString.StartsWith("%"))
                    {
                        fromString = "%" + fromString;
                    }

                    // The search starts at index 1 so that the leading % added above is not
                    // counted as the trailing wildcard.
                    if (fromString.IndexOf("%", 1) == -1)
                    {
                        fromString = fromString + "%";
                    }

                    fromString = Common.GetDatabaseString(fromString);
                }
                else
                {
                    // As for BeginsWith, an empty or non-string value produces no condition.
                    return string.Empty;
                }

                return string.Format(OqlStatement, elementPath, fromString, toString);
            }
		 
            // Dates and strings share this path: first the from text is built from a list, a date
            // or a database string, then the to text for ranges, then the format is filled.
            if (dataType == DataType.Date || dataType == DataType.String)
            {
                if (InputType == InputType.List)
                {
                    // An empty result, for a null value or one with only empty items, means no
                    // condition.
                    fromString = CreateQuotedValueList(fromValue);

                    if (string.IsNullOrEmpty(fromString))
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    if (dataType == DataType.Date)
                    {
                        if (fromValue == null)
                        {
                            return string.Empty;
                        }

					 
				    // Convert.ChangeType also accepts a string and parses it as a DateTime; a
				    // value that cannot be converted throws.
				    var from = (DateTime) Convert.ChangeType(fromValue, typeof(DateTime));
                        
                        // Columns whose database type is Date get a date-only literal from the
                        // provider; every other element gets a date-time literal.
                        if (element is IColumn && ((element as IColumn).CoreDbType) == CoreDbType.Date)
                        {
                            fromString = dbInfo.GetProvider().GetDateString(from);
                        }
                        else
                        {
                            fromString = dbInfo.GetProvider().GetDateTimeString(from, null);
                        }
                    }
                    else
                    {
                        fromString = Common.GetDatabaseString(fromValue);
                    }
                }

                // Only Range operators use the to value. For single and list inputs toString stays
                // empty, and the formats shown use only {0} and {1}.
                if (InputType == InputType.Range)
                {
                    if (dataType == DataType.Date)
                    {
                        if (toValue == null)
                        {
                            return string.Empty;
                        }

                        var to = (DateTime)Convert.ChangeType(toValue, (typeof(DateTime)));

                        if (element is IColumn && ((element as IColumn).CoreDbType) == CoreDbType.Date)
                        {
                            toString = dbInfo.GetProvider().GetDateString(to);
                        }
                        else
                        {
                            toString = dbInfo.GetProvider().GetDateTimeString(to, null);
                        }
                    }
                    else
                    {
                        toString = Common.GetDatabaseString(toValue);
                    }
                }

                if (dbInfo.DataProvider == DataProviderType.Salesforce || dbInfo.DataProvider == DataProviderType.SalesforceLegacy)
                {
                    if (Operator == Operator.Between || Operator == Operator.NotBetween)
					{
						// Example: path X with from A and to B gives "X >= A and X <= B", and
						// NotBetween wraps it as "not (X >= A and X <= B)".
						var oql = elementPath + " >= " + fromString + " and " + elementPath + " <= " + toString;
						if (Operator == Operator.NotBetween)
							oql = "not (" + oql + ")";

						return oql;
					}
                }

                return string.Format(OqlStatement, elementPath, fromString, toString);
                
             }
   
            if (dataType == DataType.Integer || dataType == DataType.Real)
            {
                if (InputType == InputType.List)
                {
                    if (fromValue == null)
                    {
                        return string.Empty;
                    }

                    fromString = fromValue.ToString();
				}
                else
                {
                    fromString = fromValue == null ? string.Empty : fromValue.ToString();
                }

                // The raw values are formatted here, so fromString is not used. A null fromValue
                // in List mode yields no condition.
                return string.Format(OqlStatement, elementPath, fromValue, toValue);
            }
            
			// A null or empty value turns the boolean condition into a null test on the path,
			// whatever the operator.
			if (dataType == DataType.Boolean)
		    {
			    if (fromValue == null || (fromValue is string && ((string)fromValue).Length == 0))
				    return $"{elementPath} is null";
			    
                // The need separate handling for booleans is that in SF its just True/False, while for 
                // MS SQL we need 1/0.
                if (dbInfo.DataProvider == DataProviderType.Salesforce || dbInfo.DataProvider == DataProviderType.SalesforceLegacy || dbInfo.DataProvider == DataProviderType.Sybase)
			    {
				    return string.Format(OqlStatement, element, fromValue);
			    }
			    
			    // The value is converted to a bool, so a string such as "true" is also accepted.
			    var boolean = Convert.ToBoolean(fromValue) ? 1 : 0;
				// Example: with "{0} = {1}" and the value "true", the result is "X = 1".
				return string.Format(OqlStatement, elementPath, boolean);
		    }
                
			// Any other data type formats the path and the raw from value with no conversion.
			return string.Format(OqlStatement, elementPath, fromValue);
        }

        /// <summary>
        /// Example: "a, b,,c" splits into "a", " b", "" and "c"; the empty item is skipped, the
        /// others are trimmed, converted and joined with commas. A whitespace-only item is not
        /// skipped and is trimmed to an empty string.
        /// </summary>
        private string CreateQuotedValueList(object value)
        {
            if (value == null) return string.Empty;
            
            string list = value.ToString();
            string result = string.Empty;

            if (string.IsNullOrEmpty(list))
            {
                return result;
            }

            var items = list.Split(new[] {','});

            foreach (string s in items) 
            {
                if (!string.IsNullOrEmpty(s))
                {
                    if (result != string.Empty)
                    {
                        result = result + ",";
                    }

                    result = result + Common.GetDatabaseString(s.Trim());
                }
            }
        
            return result;
        }

        /// <summary>
        /// Formats the values with DetailFormat for display; no OQL conversion is applied.
        /// </summary>
        public string GetDetail(object fromValue, object toValue)
        {
            return string.Format(DetailFormat, fromValue, toValue);
        }
    }
}
