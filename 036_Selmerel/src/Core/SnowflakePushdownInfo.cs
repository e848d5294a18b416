/*
 * Translates the program's portable string, number, date and regex functions into Snowflake SQL so
 * that expressions can be run inside the database. The constructor fills SqlFunctionMap with text
 * templates, each keyed by a function and an argument-type list, and fills TypeNameForCast with
 * Snowflake type names. It then sets several statement-shape options inherited from
 * DbProviderPushdownInfo. Templates refer to arguments by position as {0}, {1} and so on. Many of
 * them add 1 to incoming indexes and subtract 1 from positions Snowflake returns, so callers work
 * with 0-based string positions while Snowflake counts from 1. Two overrides build TO_VARCHAR call
 * nodes for the date and time formatting hooks.
 */
using System;
using System.Text;

namespace Selmerel.Core
{
    /// <summary>
    /// Holds only data set up in the constructor plus two overrides; all lookups and SQL generation
    /// are done by the base class with the maps filled here.
    /// </summary>
    public class SnowflakePushdownInfo : DbProviderPushdownInfo
    {
        /// <summary>
        /// The base constructor runs before this body, so the flag assignments below replace
        /// whatever values DbProviderPushdownInfo left. The maps are filled before any caller
        /// receives the object.
        /// </summary>
        public SnowflakePushdownInfo()
        {
            PopulateSqlFunctionMap();
            PopulateAggregateFunctions();

            // All five statement options are turned off for this dialect; their effect lies in the
            // base class.
            UseUsingForDeletes = false;
            SupportsPartialRecordDistinct = false;
            UseMergeForUpdate = false;
            UseMergeForUpsert = false;
            UseJoinInSyncUpdate = false;

            // Left false, so boolean constants are not rewritten as integers; many templates below
            // compare with TRUE and return TRUE or FALSE.
            ChangeBooleanConstantsToInteger = false;
        }


        /// <summary>
        /// Several entries share one function key and differ only in their argument-type list,
        /// which lets one portable function have overloads such as an optional start index or a
        /// case-sensitivity flag. The argument order differs between functions: in Find, Contains
        /// and the regex entries {0} is the text being searched for and {1} the text searched,
        /// while LeftOf, RightOf and Extract take the source text first.
        /// </summary>
        private void PopulateSqlFunctionMap()
        {
            SqlFunctionMap.Add(Asc, new FunctionMap(true, new Type[]{ typeof(string) }, "ASCII({0})",0));
            // The 0-based index gets 1 added for SUBSTRING. Example: ("abc", 1) reads
            // SUBSTRING('abc', 2, 1) = 'b' and returns its code.
            SqlFunctionMap.Add(Asc, new FunctionMap(true, new Type[]{ typeof(string), typeof(long) }, "ASCII(SUBSTRING({0},{1} + 1,1))",0));
            // Pads on both sides only when the text is shorter than the width, because RPAD and
            // LPAD would cut longer text. Example: 'ab' with width 6 gives FLOOR((6+2)/2) = 4,
            // RPAD to 'ab  ', then LPAD to '  ab  '.
            SqlFunctionMap.Add(Center, new FunctionMap(true, new Type[]{ typeof(string), typeof(long) }, "IFF( LENGTH({0})< {1} , LPAD(RPAD ({0},FLOOR(({1}+LENGTH({0}))/2), ' '), {1}, ' ') , {0}  ) ",0));
            SqlFunctionMap.Add(Chr, new FunctionMap(true, new Type[]{ typeof(long) }, "CHR({0})",0));
            SqlFunctionMap.Add(Chr, new FunctionMap(true, new Type[]{ typeof(string), typeof(long) }, "CHR( substr({0},{1}+1,1) )",0));
            // Collapses every run of whitespace to one space and trims the ends. The C# escape
            // makes the SQL text carry \s+.
            SqlFunctionMap.Add(Compact, new FunctionMap(true, new Type[]{ typeof(string) }, "TRIM(REGEXP_REPLACE({0}, '\\s+', ' '))",0));
            SqlFunctionMap.Add(Concatenate, new FunctionMap(true, new Type[]{ typeof(string), typeof(string) }, "CONCAT({0},{1})",0));
            SqlFunctionMap.Add(Concatenate, new FunctionMap(true, new Type[]{ typeof(object) }, "CONCAT({0})",0));
            SqlFunctionMap.Add(Reverse, new FunctionMap(true, new Type[]{ typeof(string) }, "reverse({0})",0));
            // CONTAINS({1},{0}) tests whether the second argument holds the first.
            SqlFunctionMap.Add(Contains, new FunctionMap(true, new Type[]{ typeof(string), typeof(string) }, "IFF (CONTAINS({1},{0}),TRUE,FALSE) ",0));
            // Wraps the first argument in brackets to form a regex character class, so each of its
            // characters is a candidate and class-special characters keep their regex meaning.
            // REGEXP_INSTR returns 0 when nothing matches.
            SqlFunctionMap.Add(ContainsAnyChar, new FunctionMap(true, new Type[]{ typeof(string), typeof(string) }, "IFF(REGEXP_INSTR({1}, CONCAT('[', CONCAT({0}, ']')))= 0 , FALSE , TRUE) ",0));
            // Compares the tail of {0}, cut to the length of {1}, with {1}.
            SqlFunctionMap.Add(EndsWith, new FunctionMap(true, new Type[]{ typeof(string), typeof(string) }, "IFF(RIGHT({0}, Length({1}) )= {1} , TRUE , FALSE)",0));
            // Matches start marker, one or more non-period characters, then end marker, and trims
            // the markers off. LTRIM and RTRIM strip any characters from the marker sets, not just
            // one copy. Example: ('id=42;', '=', ';') matches '=42;', LTRIM gives '42;', RTRIM
            // gives '42'.
            SqlFunctionMap.Add(Extract, new FunctionMap(true, new Type[]{ typeof(string), typeof(string), typeof(string) }, "RTRIM(LTRIM(REGEXP_SUBSTR ({0} , CONCAT({1},'([^.]+)',{2})) , {1}), {2})",0));
            // When {3} is not TRUE, the match uses the 'i' flag and both upper- and lower-case
            // forms of each marker are trimmed.
            SqlFunctionMap.Add(Extract, new FunctionMap(true, new Type[]{ typeof(string), typeof(string), typeof(string), typeof(bool) }, "IFF({3} = TRUE, RTRIM(LTRIM(REGEXP_SUBSTR ({0} , CONCAT({1},'([^.]+)',{2})) , {1}), {2}) , RTRIM(LTRIM(REGEXP_SUBSTR ({0} , CONCAT({1},'([^.]+)',{2}), 1,1,'i') , CONCAT(UPPER({1}),LOWER({1}))), CONCAT(UPPER({2}),LOWER({2})))) )",0));
            // Returns everything after the first occurrence of {1} in {0}.
            SqlFunctionMap.Add(Extract, new FunctionMap(true, new Type[]{ typeof(string), typeof(string) }, "SUBSTR({0},POSITION({1},{0})+ LENGTH({1}))",0));
            // POSITION is 1-based and returns 0 when the text is absent. Example: ('cd', 'abcdef')
            // gives 3 - 1 = 2, and a miss gives -1.
            SqlFunctionMap.Add(Find, new FunctionMap(true, new Type[]{ typeof(string), typeof(string) }, "POSITION({0},{1}) - 1",0));
            SqlFunctionMap.Add(Find, new FunctionMap(true, new Type[]{ typeof(string), typeof(string), typeof(bool) }, "IFF({2}=TRUE, POSITION({0}, {1}, 1)-1, POSITION(UPPER({0}), UPPER({1}), 1)-1)",0));
            // The 0-based start becomes a 1-based REGEXP_INSTR position. The search text is read
            // as a regular expression here, not as a literal.
            SqlFunctionMap.Add(Find, new FunctionMap(true, new Type[]{ typeof(string), typeof(string), typeof(long) }, "REGEXP_INSTR({1} , {0}, {2} + 1 ) -1",0));
            // The case-insensitive branch adds flags 'im' after occurrence 1 and option 0, where
            // option 0 asks for the match start.
            SqlFunctionMap.Add(Find, new FunctionMap(true, new Type[]{ typeof(string), typeof(string), typeof(long), typeof(bool) }, "IFF({3} = TRUE , REGEXP_INSTR({1} , {0}, {2} + 1 ) -1 , REGEXP_INSTR({1} , {0}, {2} + 1 , 1, 0, 'im') -1)",0));
            // Asks for the occurrence whose number equals the match count, which is the last one.
            // Example: 'a' in 'banana' gives count 3, third match at position 6, result 5.
            SqlFunctionMap.Add(FindLast, new FunctionMap(true, new Type[]{ typeof(string), typeof(string) }, "REGEXP_INSTR({1}, {0} , 1 ,REGEXP_COUNT({1} ,{0}) ) -1",0));
            SqlFunctionMap.Add(FindLast, new FunctionMap(true, new Type[]{ typeof(string), typeof(string), typeof(bool) }, "iff ({2} = TRUE, REGEXP_INSTR({1}, {0} , 1 ,REGEXP_COUNT({1} ,{0}) ) -1 , REGEXP_INSTR({1}, {0} , 1 ,REGEXP_COUNT({1} ,{0} , 1, 'i') ,0 , 'i' ) -1)",0));
            // Deletes every non-digit character.
            SqlFunctionMap.Add(GetDigits, new FunctionMap(true, new Type[]{ typeof(string) }, "REGEXP_REPLACE({0} , '\\D' , '')",0));
            // Counts regex matches of {0} inside {1}.
            SqlFunctionMap.Add(GetFindCount, new FunctionMap(true, new Type[]{ typeof(string), typeof(string) }, "REGEXP_COUNT({1} ,{0})",0));
            SqlFunctionMap.Add(GetFindCount, new FunctionMap(true, new Type[]{ typeof(string), typeof(string), typeof(bool) }, "IFF({2} = TRUE, REGEXP_COUNT({1} ,{0}), REGEXP_COUNT({1} ,{0} , 1, 'i')  )",0));
            // SPLIT_PART counts parts from 1. Example: ('a,b,c', ',', 1) reads part 2 = 'b'.
            SqlFunctionMap.Add(GetToken, new FunctionMap(true, new Type[]{ typeof(string), typeof(string), typeof(long) }, "SPLIT_PART ({0} , {1} , {2} + 1)",0));
            // A replace length of 0 makes INSERT add {1} without removing anything, at 0-based
            // index {2}.
            SqlFunctionMap.Add(Insert, new FunctionMap(true, new Type[]{ typeof(string), typeof(string), typeof(long) }, "INSERT ({0} , {2} + 1 ,0,{1})",0));
            // These classification templates test only one character: the first by default, or the
            // one at the 0-based index. An empty result from SUBSTR gives REGEXP_INSTR 0 and so
            // FALSE.
            SqlFunctionMap.Add(IsAlpha, new FunctionMap(true, new Type[]{ typeof(string) }, "IFF(REGEXP_INSTR(SUBSTR({0}, 1 , 1 ), '[A-Za-z]')= 0 , FALSE, TRUE)",0));
            SqlFunctionMap.Add(IsAlpha, new FunctionMap(true, new Type[]{ typeof(string), typeof(long) }, "IFF(REGEXP_INSTR(SUBSTR({0}, {1} +1 , 1 ), '[A-Za-z]')= 0 , FALSE, TRUE)",0));
            SqlFunctionMap.Add(IsBlank, new FunctionMap(true, new Type[]{ typeof(string) }, "IFF(REGEXP_INSTR(SUBSTR({0}, 1 , 1 ), ' ')= 0 , FALSE, TRUE)",0));
            SqlFunctionMap.Add(IsBlank, new FunctionMap(true, new Type[]{ typeof(string), typeof(long) }, "IFF(REGEXP_INSTR(SUBSTR({0}, {1} +1 , 1 ), ' ')= 0 , FALSE, TRUE)",0));
            SqlFunctionMap.Add(IsLower, new FunctionMap(true, new Type[]{ typeof(string) }, "IFF(REGEXP_INSTR(SUBSTR({0}, 1 , 1 ), '[a-z]')= 0 , FALSE, TRUE)",0));
            SqlFunctionMap.Add(IsLower, new FunctionMap(true, new Type[]{ typeof(string), typeof(long) }, "IFF(REGEXP_INSTR(SUBSTR({0}, {1} +1 , 1 ), '[a-z]')= 0 , FALSE, TRUE)",0));
            SqlFunctionMap.Add(IsUpper, new FunctionMap(true, new Type[]{ typeof(string) }, "IFF(REGEXP_INSTR(SUBSTR({0}, 1 , 1 ), '[A-Z]')= 0 , FALSE, TRUE)",0));
            SqlFunctionMap.Add(IsUpper, new FunctionMap(true, new Type[]{ typeof(string), typeof(long) }, "IFF(REGEXP_INSTR(SUBSTR({0}, {1} +1 , 1 ), '[A-Z]')= 0 , FALSE, TRUE)",0));
            // Case-insensitive form finds the separator with REGEXP_INSTR flag 'i'. The separator
            // is then read as a regular expression.
            SqlFunctionMap.Add(LeftOf, new FunctionMap(true, new Type[]{ typeof(string), typeof(string), typeof(bool) }, "IFF({2} = TRUE, LEFT( {0}, POSITION({1} , {0} )-1) , LEFT( {0}, REGEXP_INSTR({0} , {1} , 1 , 1 ,0 , 'i' )-1) )",0));
            // Example: ('key=val', '=') gives POSITION 4 and LEFT 3 = 'key'.
            SqlFunctionMap.Add(LeftOf, new FunctionMap(true, new Type[]{ typeof(string), typeof(string) }, "LEFT( {0}, POSITION({1} , {0} )-1)",0));
            SqlFunctionMap.Add(RightOf, new FunctionMap(true, new Type[]{ typeof(string), typeof(string) }, "SUBSTR_AFTER({0}, {1}) ",0));
            SqlFunctionMap.Add(RightOf, new FunctionMap(true, new Type[]{ typeof(string), typeof(string), typeof(bool) }, "CASE WHEN {2} = 1 THEN SUBSTR_AFTER({0} , {1}) ELSE SUBSTR({0},LOCATE_REGEXPR({1} Flag 'i' IN {0})+LENGTH({1})) END ",0));
            SqlFunctionMap.Add(Left, new FunctionMap(true, new Type[]{ typeof(string), typeof(long) }, "LEFT({0}, {1})",0));
            // Pads only when the text is shorter than the width, so longer text is kept whole
            // instead of being cut by RPAD.
            SqlFunctionMap.Add(LeftAlign, new FunctionMap(true, new Type[]{ typeof(string), typeof(long) }, "IFF(LENGTH({0})< {1} , RPAD( {0} , {1} , ' '),{0})",0));
            SqlFunctionMap.Add(Length, new FunctionMap(true, new Type[]{ typeof(string) }, "LENGTH({0})",0));
            // Length is LENGTH({0}) so the rest of the string is always covered from the 0-based
            // start.
            SqlFunctionMap.Add(Mid, new FunctionMap(true, new Type[]{ typeof(string), typeof(long) }, "SUBSTR({0},{1} + 1,LENGTH({0}))",0));
            SqlFunctionMap.Add(Mid, new FunctionMap(true, new Type[]{ typeof(string), typeof(long), typeof(long) }, "SUBSTR({0},{1} + 1,{2})",0));
            // Only the first character of {1} is used as the fill. The width is {2}, and LPAD cuts
            // text that is already longer.
            SqlFunctionMap.Add(PadLeft, new FunctionMap(true, new Type[]{ typeof(string), typeof(string), typeof(long) }, "LPAD({0},{2},SUBSTR({1},1,1))",0));
            SqlFunctionMap.Add(PadRight, new FunctionMap(true, new Type[]{ typeof(string), typeof(string), typeof(long) }, "RPAD({0},{2},SUBSTR({1},1,1))",0));
            // INSERT with empty replacement text deletes {2} characters starting at 0-based {1}.
            SqlFunctionMap.Add(RemoveAt, new FunctionMap(true, new Type[]{ typeof(string), typeof(long), typeof(long) }, "INSERT({0}, {1} +1, {2}, '')",0));
            // With no replacement given, Snowflake's REGEXP_REPLACE substitutes an empty string,
            // so every character listed in {1} is removed.
            SqlFunctionMap.Add(RemoveChars, new FunctionMap(true, new Type[]{ typeof(string), typeof(string) }, "REGEXP_REPLACE({0}, CONCAT('[',{1},']'))",0));
            SqlFunctionMap.Add(Repeat, new FunctionMap(true, new Type[]{ typeof(string), typeof(long) }, "REPEAT({0}, {1})",0));
            // Repeats text plus separator and drops the last character. Example: ('ab', 3, ',')
            // pads 'ab,' to 3*3-1 = 8 characters, giving 'ab,ab,ab'. The trailing separator is
            // fully dropped only when it is one character.
            SqlFunctionMap.Add(Repeat, new FunctionMap(true, new Type[]{ typeof(string), typeof(long), typeof(string) }, "RPAD(CONCAT({0},{2}), LENGTH(CONCAT({0},{2}))*{1} -1,CONCAT({0},{2}))",0));
            SqlFunctionMap.Add(ReplaceAll, new FunctionMap(true, new Type[]{ typeof(string), typeof(string), typeof(string) }, "REPLACE({0},{1}, {2})",0));
            // Position 1 and occurrence 1 restrict the regex replacement to the first match.
            SqlFunctionMap.Add(ReplaceFirst, new FunctionMap(true, new Type[]{ typeof(string), typeof(string), typeof(string) }, "REGEXP_REPLACE({0}, {1}, {2},1,1)",0));
            SqlFunctionMap.Add(ReplaceFirst, new FunctionMap(true, new Type[]{ typeof(string), typeof(string), typeof(string), typeof(bool) }, "IFF({3} = TRUE, REGEXP_REPLACE({0}, {1}, {2},1,1) , REGEXP_REPLACE({0}, {1}, {2},1,1, 'i'))",0));
            // Uses the match count as the occurrence, so only the last match is replaced.
            SqlFunctionMap.Add(ReplaceLast, new FunctionMap(true, new Type[]{ typeof(string), typeof(string), typeof(string) }, "REGEXP_REPLACE({0}, {1}, {2},1, REGEXP_COUNT({0}, {1}))",0));
            SqlFunctionMap.Add(ReplaceLast, new FunctionMap(true, new Type[]{ typeof(string), typeof(string), typeof(string), typeof(bool) }, "IFF({3} = TRUE, REGEXP_REPLACE({0}, {1}, {2},1, REGEXP_COUNT({0}, {1})), REGEXP_REPLACE({0}, {1}, {2},1, REGEXP_COUNT({0}, {1}) , 'i') )",0));
            SqlFunctionMap.Add(Right, new FunctionMap(true, new Type[]{ typeof(string), typeof(long) }, "RIGHT({0},{1})",0));
            SqlFunctionMap.Add(RightAlign, new FunctionMap(true, new Type[]{ typeof(string), typeof(long) }, "IFF(LENGTH({0})< {1} , LPAD( {0} , {1} , ' '),{0})",0));
            SqlFunctionMap.Add(RightOf, new FunctionMap(true, new Type[]{ typeof(string), typeof(string) }, "SUBSTR({0}, POSITION({1}, {0})+ Length({1}), Length({0}))",0));
            SqlFunctionMap.Add(RightOf, new FunctionMap(true, new Type[]{ typeof(string), typeof(string), typeof(bool) }, "IFF({2} = TRUE, SUBSTR({0}, POSITION({1}, {0})+ Length({1}), Length({0})), SUBSTR({0}, REGEXP_INSTR( {0}, {1}, 1,1 ,0, 'i')+ Length({1}), Length({0})) )",0));
            // Compares the leading LENGTH({1}) characters with {1}.
            SqlFunctionMap.Add(StartsWith, new FunctionMap(true, new Type[]{ typeof(string), typeof(string) }, "IFF(SUBSTR({0}, 1, LENGTH({1})) = {1} , TRUE , FALSE)",0));
            // Converts the 0-based start to SUBSTRING's 1-based start. {2} is a length, not an end
            // index.
            SqlFunctionMap.Add(Substring, new FunctionMap(true, new Type[]{ typeof(string), typeof(long), typeof(long) }, "SUBSTRING({0}, ({1}) +1 , {2})",0));
            SqlFunctionMap.Add(Substring, new FunctionMap(true, new Type[]{ typeof(string), typeof(long) }, "SUBSTRING({0}, ({1}) +1)",0));
            SqlFunctionMap.Add(ToLower, new FunctionMap(true, new Type[]{ typeof(string) }, "LOWER({0})",0));
            SqlFunctionMap.Add(ToUpper, new FunctionMap(true, new Type[]{ typeof(string) }, "UPPER({0})",0));
            SqlFunctionMap.Add(ToProper, new FunctionMap(true, new Type[]{ typeof(string) }, "INITCAP({0})",0));
            SqlFunctionMap.Add(Trim, new FunctionMap(true, new Type[]{ typeof(string) }, "TRIM({0})",0));
            SqlFunctionMap.Add(TrimStart, new FunctionMap(true, new Type[]{ typeof(string) }, "LTRIM({0})",0));
            SqlFunctionMap.Add(TrimEnd, new FunctionMap(true, new Type[]{ typeof(string) }, "RTRIM({0})",0));
            // EQUAL_NULL is a null-safe comparison, so this is TRUE only when the value is NULL.
            SqlFunctionMap.Add(IsNull, new FunctionMap(true, new Type[]{ typeof(string) }, "EQUAL_NULL( {0} , null )",0));
            // Returns 1 or 0 as an integer, not a boolean.
            SqlFunctionMap.Add(IsNotNull, new FunctionMap(true, new Type[]{ typeof(string) }, "CASE WHEN {0} is not NULL THEN 1 ELSE 0 END",0));
            SqlFunctionMap.Add(IsNullOrEmpty, new FunctionMap(true, new Type[]{ typeof(string) }, "IFF(EQUAL_NULL( {0} , null ) OR LENGTH({0}) = 0 , TRUE , FALSE)",0));
            // The length test passes only when the first digit run, with an optional decimal part,
            // covers the whole value. Example: '12.5' gives TRUE, '12a' matches '12' and gives
            // FALSE, and '-5' gives FALSE because the sign is not matched.
            SqlFunctionMap.Add(IsNumeric, new FunctionMap(true, new Type[]{ typeof(string) }, "IFF(LENGTH(REGEXP_SUBSTR({0},  '[0-9]+[.][0-9]+|[0-9]+' )) = LENGTH({0}) , TRUE , FALSE)",0));
            // The portable If maps directly onto IFF with condition, then-value and else-value in
            // order.
            SqlFunctionMap.Add(If, new FunctionMap(true, new Type[]{ typeof(object), typeof(object), typeof(object) }, "IFF({0},{1},{2})",0));
            SqlFunctionMap.Add(IsInteger, new FunctionMap(true, new Type[]{ typeof(string) }, "IFF(LENGTH(REGEXP_SUBSTR({0},  '[0-9]+' )) = LENGTH({0}) , TRUE , FALSE)",0));

            //Type Convertion

            SqlFunctionMap.Add(ToDecimal, new FunctionMap(true, new Type[]{ typeof(decimal) }, "to_number({0})",0));
            // The conversion entries all use to_number and differ only in their accepted argument
            // type.
            SqlFunctionMap.Add(ToInteger, new FunctionMap(true, new Type[]{ typeof(string) }, "to_number({0})",0));
            SqlFunctionMap.Add(ToReal, new FunctionMap(true, new Type[]{ typeof(float) }, "to_number({0})",0));
            SqlFunctionMap.Add(ToReal, new FunctionMap(true, new Type[]{ typeof(decimal) }, "to_number({0})",0));
            SqlFunctionMap.Add(ToReal, new FunctionMap(true, new Type[]{ typeof(string) }, "to_number({0})",0));
            SqlFunctionMap.Add(ToString1, new FunctionMap(true, new Type[]{ typeof(string) }, "TO_VARCHAR({0})",0));
            // The second argument is passed as the TO_VARCHAR format.
            SqlFunctionMap.Add(ToString1, new FunctionMap(true, new Type[]{ typeof(string), typeof(string) }, "TO_VARCHAR({0},{1})",0));
            // Returns the first argument unless it is NULL.
            SqlFunctionMap.Add(Coalesce, new FunctionMap(true, new Type[]{ typeof(string), typeof(string) }, "COALESCE ({0},{1})",0));
            //Numeric Functions

            SqlFunctionMap.Add(Round, new FunctionMap(true, new Type[]{ typeof(double), typeof(long) }, "ROUND({0},{1})",0));
            // Two-argument forms pass the scale straight through.
            SqlFunctionMap.Add(Round, new FunctionMap(true, new Type[]{ typeof(decimal), typeof(long) }, "ROUND({0},{1})",0));

            // One-argument forms round to scale 0.
            SqlFunctionMap.Add(Round, new FunctionMap(true, new Type[]{ typeof(double) }, "ROUND({0},0)",0));
            SqlFunctionMap.Add(Round, new FunctionMap(true, new Type[]{ typeof(decimal) }, "ROUND({0},0)",0));


            // Picks the larger of two values with IFF. If either is NULL the comparison is NULL
            // and IFF yields {1}.
            SqlFunctionMap.Add(Max, new FunctionMap(true, new Type[]{ typeof(long), typeof(long) }, "IFF( {0}>{1} , {0} , {1} )",0));
            SqlFunctionMap.Add(Max, new FunctionMap(true, new Type[]{ typeof(double), typeof(double) }, "IFF( {0}>{1} , {0} , {1} )",0));
            SqlFunctionMap.Add(Max, new FunctionMap(true, new Type[]{ typeof(decimal), typeof(decimal) }, "IFF( {0}>{1} , {0} , {1} )",0));
            SqlFunctionMap.Add(Max, new FunctionMap(true, new Type[]{ typeof(DateTime), typeof(DateTime) }, "IFF( {0}>{1} , {0} , {1} )",0));
           

            // Same shape as Max with the comparison reversed, and the same NULL rule.
            SqlFunctionMap.Add(Min, new FunctionMap(true, new Type[]{ typeof(long), typeof(long) }, "IFF( {0}<{1} , {0} , {1} )",0));
            SqlFunctionMap.Add(Min, new FunctionMap(true, new Type[]{ typeof(double), typeof(double) }, "IFF( {0}<{1} , {0} , {1} )",0));
            SqlFunctionMap.Add(Min, new FunctionMap(true, new Type[]{ typeof(decimal), typeof(decimal) }, "IFF( {0}<{1} , {0} , {1} )",0));
            SqlFunctionMap.Add(Min, new FunctionMap(true, new Type[]{ typeof(DateTime), typeof(DateTime) }, "IFF( {0}<{1} , {0} , {1} )",0));

            // Abs, Floor and Ceiling each carry a double and a decimal overload with the same
            // template.
            SqlFunctionMap.Add(Abs, new FunctionMap(true, new Type[]{ typeof(double) }, "ABS({0})",0));
            SqlFunctionMap.Add(Abs, new FunctionMap(true, new Type[]{ typeof(decimal) }, "ABS({0})",0));

            SqlFunctionMap.Add(Floor, new FunctionMap(true, new Type[]{ typeof(double) }, "FLOOR({0})",0));
            SqlFunctionMap.Add(Floor, new FunctionMap(true, new Type[]{ typeof(decimal) }, "FLOOR({0})",0));

            SqlFunctionMap.Add(Ceiling, new FunctionMap(true, new Type[]{ typeof(double) }, "CEIL({0})",0));
            SqlFunctionMap.Add(Ceiling, new FunctionMap(true, new Type[]{ typeof(decimal) }, "CEIL({0})",0));

            // Raises {0} to the power {1}.
            SqlFunctionMap.Add(Pow, new FunctionMap(true, new Type[]{ typeof(double), typeof(double) }, "POWER({0},{1})",0));

            // UNIFORM draws an integer between the two bounds, both included, using RANDOM() as
            // its generator.
            SqlFunctionMap.Add(RandomInt, new FunctionMap(true, new Type[]{ typeof(long), typeof(long) }, " uniform({0}, {1}, random())",0));

            //DateTime

            SqlFunctionMap.Add(AddDays, new FunctionMap(true, new Type[]{ typeof(DateTime), typeof(long) }, "DATEADD(day , {1}, {0} )",0));
            // DATEADD takes the amount before the date, so {1} and {0} are swapped relative to the
            // portable order.
            SqlFunctionMap.Add(AddHours, new FunctionMap(true, new Type[]{ typeof(DateTime), typeof(long) }, "DATEADD(hour , {1}, {0} )",0));
            SqlFunctionMap.Add(AddMinutes, new FunctionMap(true, new Type[]{ typeof(DateTime), typeof(long) }, "DATEADD(minute , {1}, {0} )",0));
            SqlFunctionMap.Add(AddMonths, new FunctionMap(true, new Type[]{ typeof(DateTime), typeof(long) }, "DATEADD(month , {1}, {0} )",0));
            SqlFunctionMap.Add(AddSeconds, new FunctionMap(true, new Type[]{ typeof(DateTime), typeof(long) }, "DATEADD(second , {1}, {0} )",0));
            SqlFunctionMap.Add(AddYears, new FunctionMap(true, new Type[]{ typeof(DateTime), typeof(long) }, "DATEADD(year , {1}, {0} )",0));

            // {2} selects the unit from 1 (year) to 7 (second). Any other value falls back to
            // plain subtraction of the two values.
            SqlFunctionMap.Add(Age, new FunctionMap(true, new Type[]{ typeof(DateTime), typeof(DateTime), typeof(long) }, "case when {2}=1 then DATEDIFF( year, {0}, {1} ) when {2}=2 then DATEDIFF( month, {0}, {1} )  when {2}=3 then DATEDIFF( week, {0}, {1} ) when {2}=4 then DATEDIFF( day, {0}, {1} ) when {2}=5 then DATEDIFF( hour, {0}, {1} ) when {2}=6 then DATEDIFF( minute, {0}, {1} ) when {2}=7 then DATEDIFF( second, {0}, {1} ) else {0} - {1} end",0));
            // Sums hours, minutes and seconds into a second count. Example: '01:02:03' gives 3600
            // + 120 + 3 = 3723.
            SqlFunctionMap.Add(CharToSecond, new FunctionMap(true, new Type[]{ typeof(string) }, "(HOUR({0})*3600)+(EXTRACT(MINUTE FROM {0}) * 60)+(EXTRACT(SECOND FROM {0}))",0));
            // DATEDIFF returns {1} minus {0} measured in unit boundaries crossed, not full elapsed
            // units.
            SqlFunctionMap.Add(DateDifferenceDays, new FunctionMap(true, new Type[]{ typeof(DateTime), typeof(DateTime) }, "DATEDIFF( day, {0}, {1} )",0));
            SqlFunctionMap.Add(DateDifferenceHours, new FunctionMap(true, new Type[]{ typeof(DateTime), typeof(DateTime) }, "DATEDIFF( hour, {0}, {1} )",0));
            // Also accepts an offset-carrying start value with the same template.
            SqlFunctionMap.Add(DateDifferenceHours, new FunctionMap(true, new Type[]{ typeof(DateTimeOffset), typeof(DateTime) }, "DATEDIFF( hour, {0}, {1} )",0));

            SqlFunctionMap.Add(DateDifferenceMonths, new FunctionMap(true, new Type[]{ typeof(DateTime), typeof(DateTime) }, "DATEDIFF( month, {0}, {1} )",0));
            SqlFunctionMap.Add(DateDifferenceYears, new FunctionMap(true, new Type[]{ typeof(DateTime), typeof(DateTime) }, "DATEDIFF( year, {0}, {1} )",0));
            // TO_DATE drops the time-of-day part.
            SqlFunctionMap.Add(DatePart, new FunctionMap(true, new Type[]{ typeof(DateTime) }, "TO_DATE({0})",0));
            // Yields the digits as text through TO_VARCHAR; no numeric conversion is applied.
            SqlFunctionMap.Add(DateToIntegerYYYYMMDD, new FunctionMap(true, new Type[]{ typeof(DateTime) }, "TO_VARCHAR({0}, 'YYYYMMdd')",0));
            // Formats the time, strips the colons and converts the result. Example: 13:05:09
            // becomes '130509' and then 130509.
            SqlFunctionMap.Add(TimeToIntegerHHMMSS, new FunctionMap(true, new Type[]{ typeof(DateTime) }, "TO_NUMBER(REPLACE(to_time({0}),':',''))",0));
            SqlFunctionMap.Add(Day, new FunctionMap(true, new Type[]{ typeof(DateTime) }, "DAY({0})",0));
            // DAYOFWEEK numbering follows the session's week-start setting in Snowflake.
            SqlFunctionMap.Add(DayOfWeek, new FunctionMap(true, new Type[]{ typeof(DateTime) }, "DAYOFWEEK({0})",0));
            SqlFunctionMap.Add(DayOfWeekStr, new FunctionMap(true, new Type[]{ typeof(DateTime) }, "DAYNAME({0})",0));
            SqlFunctionMap.Add(DayOfYear, new FunctionMap(true, new Type[]{ typeof(DateTime) }, "DAYOFYEAR({0})",0));
            SqlFunctionMap.Add(Quarter, new FunctionMap(true, new Type[]{ typeof(DateTime) }, "Quarter({0})",0));

            SqlFunctionMap.Add(Week, new FunctionMap(true, new Type[]{ typeof(DateTime) }, "WEEK({0})",0));
            // The second argument is the TO_DATE format. The one-argument form lets Snowflake
            // detect the format.
            SqlFunctionMap.Add(ToDate, new FunctionMap(true, new Type[]{ typeof(string), typeof(string) }, "To_Date({0},{1})",0));
            SqlFunctionMap.Add(ToDate, new FunctionMap(true, new Type[]{ typeof(string) }, "To_Date({0})",0));
            SqlFunctionMap.Add(Year, new FunctionMap(true, new Type[]{ typeof(DateTime) }, "YEAR ( {0} )",0));
            // Builds text made of the current date, a space and the current time, not a timestamp
            // value.
            SqlFunctionMap.Add(Now, new FunctionMap(true, new Type[]{ }, "CONCAT(CURRENT_DATE(),' ', CURRENT_TIME())",0));
            SqlFunctionMap.Add(Month, new FunctionMap(true, new Type[]{ typeof(DateTime) }, "Month({0})",0));
            SqlFunctionMap.Add(Hour, new FunctionMap(true, new Type[]{ typeof(DateTime) }, "HOUR({0})",0));
            SqlFunctionMap.Add(Minute, new FunctionMap(true, new Type[]{ typeof(DateTime) }, "MINUTE({0})",0));
            SqlFunctionMap.Add(Second, new FunctionMap(true, new Type[]{ typeof(DateTime) }, "SECOND({0})",0));
            SqlFunctionMap.Add(Today, new FunctionMap(true, new Type[]{ }, "CURRENT_DATE()",0));
            SqlFunctionMap.Add(Hour, new FunctionMap(true, new Type[]{ }, "HOUR({0})",0));
            // {0} is the pattern and {1} the subject. The optional third argument is the 1-based
            // start position.
            SqlFunctionMap.Add(GetMatchRegEx, new FunctionMap(true, new Type[]{ typeof(string), typeof(string) }, "REGEXP_SUBSTR({1},{0})",0));
            SqlFunctionMap.Add(GetMatchRegEx, new FunctionMap(true, new Type[]{ typeof(string), typeof(string), typeof(int) }, "REGEXP_SUBSTR({1},{0},{2})",0));
            SqlFunctionMap.Add(ReplaceRegEx, new FunctionMap(true, new Type[]{ typeof(string), typeof(string), typeof(string) }, "REGEXP_REPLACE({1},{0},{2})",0));
            // The fourth argument is the start position for the replacement.
            SqlFunctionMap.Add(ReplaceRegEx, new FunctionMap(true, new Type[]{ typeof(string), typeof(string), typeof(string), typeof(int) }, "REGEXP_REPLACE({1},{0},{2},{3})",0));

            // REGEXP_INSTR returns 0 on no match, so any positive value means the pattern occurs.
            SqlFunctionMap.Add(IsMatchRegEx, new FunctionMap(true, new Type[]{ typeof(string), typeof(string) }, "IFF( REGEXP_INSTR ({1}, {0})>0, TRUE, FALSE )",0));
            SqlFunctionMap.Add(IsMatchRegEx, new FunctionMap(true, new Type[]{ typeof(string), typeof(string), typeof(int) }, "IFF( REGEXP_INSTR ({1},{0},{2})>0, TRUE, FALSE )",0));

            // Type names used when the base class writes casts. Date maps to timestamp without
            // time zone and DateTimeWithOffset to timestamp with time zone.
            TypeNameForCast.Add(DataType.Integer, "bigint");
            TypeNameForCast.Add(DataType.Real, "Real");
            TypeNameForCast.Add(DataType.Decimal, "decimal");
            TypeNameForCast.Add(DataType.String, "VARCHAR");
            TypeNameForCast.Add(DataType.Date, "timestamp_ntz");
            TypeNameForCast.Add(DataType.DateTimeWithOffset, "timestamp_tz");
            TypeNameForCast.Add(DataType.Null, "NULL");
        }

        /// <summary>
        /// Builds a TO_VARCHAR call node instead of a text template, passing the format as a
        /// constant of unknown data type.
        /// </summary>
        public override SqlExpression DateToyyyymmdd(SqlExpression expression)
        {
            return new SqlFunction("TO_VARCHAR", expression, new SqlConstant("YYYYMMDD", DataType.Unknown));
        }

        public override SqlExpression TimeTohhmmss(SqlExpression time)
        {
            // HH24MISS formats the time on a 24-hour clock with no separators, so 13:05:09 becomes
            // '130509'.
            return new SqlFunction("TO_VARCHAR", time, new SqlConstant("HH24MISS", DataType.Unknown));
        }
    }
}
