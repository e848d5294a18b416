/*
 * Describes what each database provider can turn into SQL: a per-name table of function overloads,
 * allowed explicit type conversions, aggregate function names, cast type names and feature flags.
 * The base constructor fills a default conversion table and registers a variable-length
 * PushdownSql map, and derived providers extend this through the virtual methods and the protected
 * dictionaries. Function lookups go through FunctionMapDictionary, which strips Nullable wrappers
 * from argument types and returns the first registered overload whose parameters match. Convert
 * emits CAST only where the conversion table permits it, and BuildIf fills a provider's If format
 * string with SQL produced by DatabaseInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Core
{
    public class DbProviderPushdownInfo
    {
        /// <summary>
        /// Function names used as keys into SqlFunctionMap; they are protected so derived providers
        /// register and look up maps under the same strings, and the base class itself reads If in
        /// BuildIf and Coalesce in BuildCoalesce.
        /// </summary>
        protected const string Concat = "Concat";
        protected const string IndexOf = "IndexOf";
        protected const string TrimStart = "TrimStart";
        protected const string Trim = "Trim";
        protected const string Substring = "Substring";
        protected const string TrimEnd = "TrimEnd";
        protected const string Length = "Length";
        protected const string ToLower = "ToLower";
        protected const string ToUpper = "ToUpper";
        protected const string Left = "Left";
        protected const string Right = "Right";
        protected const string Reverse = "Reverse";
        protected const string ReplaceAll = "ReplaceAll";
        protected const string Floor = "Floor";
        protected const string Ceiling = "Ceiling";
        protected const string Now = "Now";
        protected const string UtcNow = "UtcNow";
        protected const string Day = "Day";
        protected const string Month = "Month";
        protected const string Year = "Year";
        protected const string Hour = "Hour";
        protected const string Minute = "Minute";
        protected const string Second = "Second";
        protected const string If = "If";
        protected const string IsNull = "IsNull";
        protected const string IsNotNull = "IsNotNull";
        protected const string IsNullOrEmpty = "IsNullOrEmpty";
        protected const string Choose = "Choose";
        protected const string Coalesce = "Coalesce";
        protected const string Concatenate = "Concatenate";
        protected const string Find = "Find";
        protected const string STR_ToString = "ToString1";
        protected const string ToInteger = "ToInteger";
        protected const string ToDecimal = "ToDecimal";
        protected const string ToReal = "ToReal";
        protected const string ToDate = "ToDate";
        protected const string IsNumeric = "IsNumeric";
        protected const string Round = "Round";
        protected const string Max = "Max";
        protected const string Min = "Min";
        protected const string Abs = "Abs";
        protected const string Pow = "Pow";
        protected const string RandomInt = "RandomInt";
        protected const string Mid = "Mid";
        protected const string LeftOf = "LeftOf";
        protected const string LeftAlign = "LeftAlign";
        protected const string RightAlign = "RightAlign";
        protected const string PadRight = "PadRight";
        protected const string PadLeft = "PadLeft";
        protected const string FindLast = "FindLast";
        protected const string ContainsAnyChar = "ContainsAnyChar";
        protected const string RightOf = "RightOf";
        protected const string RemoveAt = "RemoveAt";
        protected const string Compact = "Compact";
        protected const string Age = "Age";
        protected const string ToString1 = "ToString";
        protected const string IsInteger = "IsInteger";
        protected const string StartsWith = "StartsWith";
        protected const string EndsWith = "EndsWith";
        protected const string IsUpper = "IsUpper";
        protected const string IsLower = "IsLower";
        protected const string IsAlpha = "IsAlpha";
        protected const string IsBlank = "IsBlank";
        protected const string Extract = "Extract";
        protected const string Today = "Today";
        protected const string AddDays = "AddDays";
        protected const string AddMonths = "AddMonths";
        protected const string AddYears = "AddYears";
        protected const string AddHours = "AddHours";
        protected const string AddMinutes = "AddMinutes";
        protected const string AddSeconds = "AddSeconds";
        protected const string HOUR = "HOUR";
        protected const string MINUTE = "MINUTE";
        protected const string SECOND = "SECOND";
        protected const string DateDifferenceYears = "DateDifferenceYears";
        protected const string ToUtc = "ToUtc";
        protected const string Repeat = "Repeat";
        protected const string TextLine = "TextLine";
        protected const string Asc = "Asc";
        protected const string LSplit = "LSplit";
        protected const string RSPLIT = "RSPLIT";
        protected const string ReplaceFirst = "ReplaceFirst";
        protected const string GetFindCount = "GetFindCount";
        protected const string GetToken = "GetToken";
        protected const string GetDigits = "GetDigits";
        protected const string Chr = "Chr";
        protected const string ReplaceLast = "ReplaceLast";
        protected const string Center = "Center";
        protected const string CharToSeconds = "CharToSeconds";
        protected const string Contains = "Contains";
        protected const string Insert = "Insert";
        protected const string RemoveChars = "RemoveChars";
        protected const string ToProper = "ToProper";
        protected const string RemoveChar = "RemoveChar";
        protected const string DateDifferenceDays = "DateDifferenceDays";
        protected const string DateDifferenceHours = "DateDifferenceHours";
        protected const string DateDifferenceMonths = "DateDifferenceMonths";
        protected const string DateDifferenceMinutes = "DateDifferenceMinutes";
        protected const string DatePart = "DatePart";
        protected const string DateToIntegerYYYYMMDD = "DateToIntegerYYYYMMDD";
        protected const string DateToIntegerHHMMSS = "DateToIntegerHHMMSS";
        protected const string TimeToIntegerHHMMSS = "TimeToIntegerHHMMSS";
        protected const string DayOfWeek = "DayOfWeek";
        protected const string DayOfWeekStr = "DayOfWeekStr";
        protected const string DayOfYear = "DayOfYear";
        protected const string Quarter = "Quarter";
        protected const string StartWith = "StartWith";
        protected const string CharToSecond = "CharToSecond";
        protected const string Week = "Week";
        protected const string MD5Hash = "MD5Hash";
        protected const string GetMatchRegEx = "GetMatchRegEx";
        protected const string ReplaceRegEx = "ReplaceRegEx";
        protected const string IsMatchRegEx = "IsMatchRegEx";
        protected const string ToMd5Hash = "ToMd5Hash";

        /// <summary>
        /// Shared instance of the base class: it has the default conversions and the PushdownSql
        /// map, but no aggregate functions and no cast type names.
        /// </summary>
        public static readonly DbProviderPushdownInfo Null = new DbProviderPushdownInfo();

        /// <summary>
        /// These four flags default to true, while the five declared after the constructor default
        /// to false.
        /// </summary>
        public bool UseJoinInSyncUpdate { get; set; } = true;
        public bool RequiresAliasInDerivedTable { get; set; } = true;
        public bool AllowsBooleanInSelect { get; set; } = true;
        public bool ChangeBooleanConstantsToInteger { get; set; } = true;

        /// <summary>
        /// DefineExplicitConversions is virtual, so a derived override runs before the derived
        /// constructor body. ExplicitConversions.Add throws on a repeated From, so an override that
        /// calls the base and then adds Integer, String, Decimal, Date or Boolean again throws
        /// ArgumentException.
        /// </summary>
        public DbProviderPushdownInfo()
        {
            DefineExplicitConversions();

            // The map is variable length, so after the count checks in ParametersMatch, calls
            // whose leading arguments fit string then object match, and later arguments are
            // accepted without a type check.
            SqlFunctionMap.Add("PushdownSql", new FunctionMap(true, new Type[] {typeof(string), typeof(object)}, "", 0)
            {
                IsVariableLength = true
            });
        }

        public bool UseMergeForUpsert { get; set; }
        public bool UseMergeForUpdate { get; set; }
        public bool UseUsingForDeletes { get; set; }
        public bool BuildsCustomSingleColumnDistinct { get; set; }
        public bool SupportsPartialRecordDistinct { get; set; }

        /// <summary>
        /// AggregateFunctions stays empty until PopulateAggregateFunctions runs, and
        /// TypeNameForCast starts empty, so GetTypeNameForCast returns null for any type not added
        /// to it.
        /// </summary>
        protected readonly Dictionary<AggregateMapFunctionType, string> AggregateFunctions = new Dictionary<AggregateMapFunctionType, string>();
        protected readonly Dictionary<DataType, ExplicitConversion> ExplicitConversions = new Dictionary<DataType, ExplicitConversion>();
        protected readonly FunctionMapDictionary SqlFunctionMap = new FunctionMapDictionary();
        protected readonly Dictionary<DataType, string> TypeNameForCast = new Dictionary<DataType, string>();

        /// <summary>
        /// Each entry is keyed by its From type, so a source type has exactly one list of targets.
        /// Real has no entry, so no conversion from Real is allowed by default.
        /// </summary>
        protected virtual void DefineExplicitConversions()
        {
            var integerToStringConversion = new ExplicitConversion
            {
                From = DataType.Integer,
                To = [DataType.String]
            };

            var stringToNumberConversion = new ExplicitConversion
            {
                From = DataType.String,
                To = [DataType.Integer, DataType.Real, DataType.Decimal]
            };

            var decimalToStringConversion = new ExplicitConversion
            {
                From = DataType.Decimal,
                To = [DataType.String]
            };

            var dateToStringConversion = new ExplicitConversion()
            {
                From = DataType.Date,
                To = [DataType.String]
            };

            var booleanToNumberConversion = new ExplicitConversion()
            {
                From = DataType.Boolean,
                To = [DataType.Integer, DataType.String]
            };

            ExplicitConversions.Add(integerToStringConversion.From, integerToStringConversion);
            ExplicitConversions.Add(stringToNumberConversion.From, stringToNumberConversion);
            ExplicitConversions.Add(decimalToStringConversion.From, decimalToStringConversion);
            ExplicitConversions.Add(dateToStringConversion.From, dateToStringConversion);
            ExplicitConversions.Add(booleanToNumberConversion.From, booleanToNumberConversion);
        }

        /// <summary>
        /// Parameters keep the order given. An empty call yields a function with no parameters.
        /// </summary>
        public SqlExpression BuildCoalesce(params SqlExpression[] expressions)
        {
            var coalesceFunc = new SqlFunction()
            {
                Name = Coalesce
            };
            
            coalesceFunc.Parameters.AddRange(expressions);
            return coalesceFunc;
        }

        /// <summary>
        /// Throws NotImplementedException with a localized message naming the concrete provider
        /// type, so each provider must override this before date arithmetic can be pushed down;
        /// DateDiff behaves the same way.
        /// </summary>
        public virtual SqlExpression AddDate(SqlExpression date, SqlExpression n, TimeInterval interval)
        {
            throw new NotImplementedException(
                string.Format(Selmerel.Localization.Localizable.Messages.MethodMustBeOverridedInP0.Text, 
                    GetType().Name));
        }

        public virtual SqlExpression DateDiff(SqlExpression date1, SqlExpression date2, TimeInterval interval)
        {
            throw new NotImplementedException(
                string.Format(Selmerel.Localization.Localizable.Messages.MethodMustBeOverridedInP0.Text,
                    GetType().Name));
        }

        public virtual SqlExpression DateToyyyymmdd(SqlExpression expression)
        {
            throw new NotImplementedException();
        }

        public virtual SqlExpression TimeTohhmmss(SqlExpression time)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The out message is set to null before the throw.
        /// </summary>
        public virtual void AddSingleColumnDistinct(SqlQuery query, string[] columnName, out string message)
        {
            message = null;
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns null for an aggregate that is not registered, which is every aggregate on an
        /// instance where PopulateAggregateFunctions has not run.
        /// </summary>
        public string GetAggregateFunction(AggregateMapFunctionType function)
        {
            string func;
            return AggregateFunctions.TryGetValue(function, out func) ? func : null;
        }

        public FunctionMap GetFunctionMap(string functionName, Type[] parameters)
        {
            return SqlFunctionMap[functionName, parameters];
        }

        /// <summary>
        /// Uses indexer assignment, so a second call overwrites the entries instead of throwing on
        /// duplicate keys.
        /// </summary>
        protected void PopulateAggregateFunctions()
        {
            AggregateFunctions[AggregateMapFunctionType.Average] = "AVG";
            AggregateFunctions[AggregateMapFunctionType.Sum] = "SUM";
            AggregateFunctions[AggregateMapFunctionType.Count] = "COUNT";
            AggregateFunctions[AggregateMapFunctionType.Min] = "MIN";
            AggregateFunctions[AggregateMapFunctionType.Max] = "MAX";
            AggregateFunctions[AggregateMapFunctionType.StandardDeviation] = "STDEV";
            AggregateFunctions[AggregateMapFunctionType.Variance] = "VAR";
        }

        /// <summary>
        /// CAST is emitted when the table allows current to target, or when the two types are
        /// equal. Integer to String gives CAST(expr AS name of String); Real to String finds no
        /// Real entry and returns the expression unchanged; Integer to Integer has no table entry
        /// but the types are equal, so it still casts.
        /// </summary>
        public virtual SqlExpression Convert(SqlExpression expression, DataType current, DataType target)
        {
            var hasConversion = ExplicitConversionExists(current, target);
            if (!hasConversion && current != target)
            {
                return expression;
            }

            // The target name comes from GetTypeNameForCast, which is null when the target has no
            // entry in TypeNameForCast.
            return new SqlFunction("CAST",
                new SqlBinaryOperator(expression, new SqlSnippetExpression(GetTypeNameForCast(target)),
                    SqlBinaryOperatorType.As));
        }

        public string GetTypeNameForCast(DataType dataType)
        {
            string typeName;
            TypeNameForCast.TryGetValue(dataType, out typeName);

            return typeName;
        }

        /// <summary>
        /// The argument types are taken from the function's parameters, so nullable types are
        /// normalized by the FunctionMapDictionary indexer before matching.
        /// </summary>
        public bool IsSupported(IMetaFunction func)
        {
            var funcMap = SqlFunctionMap[func.Name, func.Parameters.Select(item => item.Type).ToArray()];

            return funcMap != null;
        }

        
        /// <summary>
        /// Checks if an explicit conversion exists for two given data types
        /// </summary>
        /// <param name="from">Type of data to convert from</param>
        /// <param name="to">Type to convert to</param>
        /// <returns>True if conversion is defined, false if is not</returns>
        public bool ExplicitConversionExists(DataType from, DataType to)
        {
            // Both lookups must succeed: for example String to Real is true, while Real to String
            // is false because Real has no entry.
            return ExplicitConversions.TryGetValue(from, out var typeConversion) && typeConversion.To.Contains(to);
        }

        public SqlExpression BuildIf(DatabaseInfo dbInfo, SqlExpression condition, SqlExpression thenExpr, SqlExpression elseExpr)
        {
            
                // The lookup uses the fixed signature (bool, object, object), so a provider must
                // register If with arguments that match those types.
                var funcMap = GetFunctionMap(If, [typeof(bool), typeof(object), typeof(object)]);
                if (funcMap == null)
                    {
                        // A provider with no matching If map fails here with DbProviderException
                        // naming dbInfo.DataProvider.
                        throw new DbProviderException(string.Format("Function IF is not mapped for provider {0}",
                            dbInfo.DataProvider));
                    }
                    var thenPart = dbInfo.GenerateSql(thenExpr);
                    var elsePart = dbInfo.GenerateSql(elseExpr);
                    // The format string gets the condition as {0}, the then branch as {1} and the
                    // else branch as {2}, and the result is wrapped as a raw SQL snippet.
                    return new SqlSnippetExpression(string.Format(funcMap.FormatString, dbInfo.GenerateSql(condition),
                        thenPart, elsePart));
        
        }
    }
    
    
       /// <summary>
       /// One source type and the target types it may be explicitly cast to;
       /// ExplicitConversionExists searches To linearly.
       /// </summary>
       public class ExplicitConversion
    {
        public DataType From;
        public DataType[] To;
    }

    /// <summary>
    /// Adds nothing, so it behaves exactly like the base class.
    /// </summary>
    public class NullDbProviderPushdownInfo : DbProviderPushdownInfo
    {
    }

    /// <summary>
    /// Holds overloads by function name, in registration order. The same name may hold several maps
    /// with different parameter lists.
    /// </summary>
    public class FunctionMapDictionary
    {
        private readonly Dictionary<string, List<FunctionMap>> Dict = [];

        /// <summary>
        /// Returns null when the name is unknown or when no overload matches.
        /// </summary>
        public FunctionMap this[string name, Type[] parameters]
        {
            get
            {
                // A copy, so the caller's array is left unchanged. Null entries stay null, and
                // ParametersMatch rejects them at the position where a declared parameter needs
                // them.
                var tmpParams = new Type[parameters.Length];
                for (var i = 0; i < parameters.Length; i++)
                {
                    var argType = parameters[i];
                    if (argType != null)
                        tmpParams[i] = argType.IsNullable()
                            ? tmpParams[i] = parameters[i].GetUnderlyingNullableType()
                            : parameters[i];
                }

                if (Dict.TryGetValue(name, out var functionDefs))
                {
                    // Overloads are tried in the order they were added, so when two maps both
                    // match, the one registered first wins.
                    return functionDefs.FirstOrDefault(item => ParametersMatch(item, tmpParams));
                }

                return null;
            }
        }

        /// <summary>
        /// Same check as DbProviderPushdownInfo.IsSupported, run directly against this dictionary.
        /// </summary>
        public bool IsSupported(IMetaFunction func)
        {
            var funcMap = this[func.Name, func.Parameters.Select(item => item.Type).ToArray()];

            return funcMap != null;
        }

        /// <summary>
        /// useImplicitConversion is passed to DoesTypeMatch and defaults to true, so an argument
        /// can match through an implicit conversion as well as an exact type.
        /// </summary>
        private bool ParametersMatch(FunctionMap function, Type[] args, bool useImplicitConversion = true)
        {
            // A variable-length map still needs at least ParamCount arguments.
            if (function.IsVariableLength && function.ParamCount > args.Length)
            {
                return false;
            }
            // A map with neither optional parameters nor variable length needs exactly ParamCount
            // arguments.
            if (function.OptionalParamCount == 0 && !function.IsVariableLength && args.Length != function.ParamCount)
            {
                return false;
            }

            // Only declared parameters are checked. Arguments past the end of Parameters are never
            // type-checked, and the method returns true once the loop finishes.
            for (var i = 0; i < function.Parameters.Length; i++)
            {
                // Running out of arguments is fine for a variable-length map once the ParamCount
                // check above has passed.
                if (i >= args.Length && function.IsVariableLength)
                {
                    return true;
                }

                // Running out of arguments is also fine when the current parameter is optional;
                // the parameters after it are not examined.
                if (args.Length <= i && function.IsParamOptional(i))
                {
                    return true;
                }

                // A missing required argument or a null argument type fails the match.
                if (args.Length <= i || args[i] == null)
                    return false;

                // The declared type is stripped of Nullable as well, so an int? argument,
                // normalized to int by the indexer, matches an int? or int parameter alike.
                var paramType = function.Parameters[i].GetUnderlyingNullableType();
                if (!args[i].DoesTypeMatch(paramType, useImplicitConversion))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Creates the list on the first use of a name and then appends. Duplicate maps are kept,
        /// and lookups use the earlier one.
        /// </summary>
        public void Add(string name, FunctionMap function)
        {
            if (!Dict.TryGetValue(name, out var functionDefs))
            {
                functionDefs = [];
                Dict.Add(name, functionDefs);
            }

            functionDefs.Add(function);
        }
    }

    /// <summary>
    /// The base constructor runs first and fills conversions and PushdownSql; this constructor then
    /// adds the standard aggregate names, so GetAggregateFunction returns AVG, SUM, COUNT, MIN,
    /// MAX, STDEV and VAR here.
    /// </summary>
    public class GenericPushdownInfo : DbProviderPushdownInfo
    {
        public GenericPushdownInfo()
        {
            PopulateAggregateFunctions();
        }
    }
}
