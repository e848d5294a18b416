/*
 * Maps the program's string, numeric and date functions to SAP HANA SQL text. The constructor
 * fills the inherited SqlFunctionMap with one template per function and argument-type list, fills
 * TypeNameForCast with cast type names, and then sets several inherited flags. Each template is a
 * format string whose {0}, {1}, … slots take the arguments' SQL in the order of the type list.
 * Zero-based indexes on the C# side are raised by one to match HANA's one-based positions, and
 * positions read back from HANA are lowered by one. Two overrides build TO_VARCHAR calls that
 * format dates and times as digit strings.
 */
using System;
using Newtonsoft.Json;
using Selmerel.Core;

namespace Selmerel.Core
{
    public class SapHanaPushdownInfo : DbProviderPushdownInfo
    {
        /// <summary>
        /// Fills the function and cast maps first, then sets the inherited flags; no code in this
        /// class reads those flags.
        /// </summary>
        public SapHanaPushdownInfo()
        {
            PopulateSqlFunctionMap();
            PopulateAggregateFunctions();
            UseUsingForDeletes = false;
            SupportsPartialRecordDistinct = false;
            UseMergeForUpdate = true;
            UseMergeForUpsert = true;
            UseJoinInSyncUpdate = false;
            ChangeBooleanConstantsToInteger = false;
        }

        /// <summary>
        /// Several keys, such as Asc, Find, Extract and Round, are added more than once, each time
        /// with a different argument-type list, so the entries for one key differ by their argument
        /// types.
        /// </summary>
        private void PopulateSqlFunctionMap()
        {
            SqlFunctionMap.Add(Asc, new FunctionMap(true, new[] { typeof(string) }, " ASCII({0})"));
            // The zero-based index becomes one-based before one character is taken; for 'abc' and
            // index 1, SUBSTRING('abc',2,1) is 'b', and ASCII returns that character's code.
            SqlFunctionMap.Add(Asc, new FunctionMap(true, new[] { typeof(string), typeof(long) }, " ASCII(SUBSTRING({0},{1} + 1,1))"));
            // Right-pads to half the combined length and then left-pads to the full width, which
            // centres the text; for 'abc' and width 7, RPAD pads to FLOOR(10/2)=5 and LPAD pads to
            // 7, giving two spaces on each side. Text already as long as the width comes back
            // unchanged.
            SqlFunctionMap.Add(Center, new FunctionMap(true, new[] {typeof(string), typeof(long)}, 
                @" CASE WHEN LENGTH({0})< {1} THEN LPAD(RPAD ({0},FLOOR(({1}+LENGTH({0}))/2), ' '), {1}, ' ') ELSE {0}  END "));
            SqlFunctionMap.Add(Chr, new FunctionMap(true, new[] {typeof(long)}, " CHAR({0})"));
            // Trims the outer spaces, collapses every run of whitespace into a single space, and
            // trims again.
            SqlFunctionMap.Add(Compact, new FunctionMap(true, new[] { typeof(string)}, "TRIM(REPLACE_REGEXPR('\\s+' in TRIM(BOTH ' ' FROM {0}) with ' '))"));
            SqlFunctionMap.Add(Concatenate, new FunctionMap(true, new[] { typeof(string), typeof(string) }, " CONCAT({0},{1})"));
            // LOCATE returns 0 when {1} is not in {0}, so the result is 0 or 1.
            SqlFunctionMap.Add(Contains, new FunctionMap(true, new Type[] { typeof(string), typeof(string) }, " CASE WHEN LOCATE ({1}, {0}) = 0 THEN 0 ELSE 1 END "));
            // {0} is wrapped in brackets to form a regex character class, for example 'xyz'
            // becomes '[xyz]', and {1} is searched for any one of those characters. Characters in
            // {0} keep their regex meaning inside the class.
            SqlFunctionMap.Add(ContainsAnyChar, new FunctionMap(true, new Type[] { typeof(string), typeof(string)}, 
                "CASE WHEN LOCATE_REGEXPR(CONCAT('[', CONCAT({0}, ']')) IN {1})= 0 THEN false ELSE true END "));
            // Compares the last LENGTH({1}) characters of {0} with {1}.
            SqlFunctionMap.Add(EndsWith, new FunctionMap(true, new Type[] { typeof(string), typeof(string) }, " CASE WHEN RIGHT({0}, Length({1}) )= {1} THEN 1 ELSE 0 END "));

            // Cuts {0} at the first end marker {2} and then keeps what follows the first start
            // marker {1}; for 'a[b]c' with '[' and ']' this gives 'a[b' and then 'b'.
            SqlFunctionMap.Add(Extract, new FunctionMap(true, new Type[] { typeof(string), typeof(string), typeof(string) }, "SUBSTR_AFTER(SUBSTR_BEFORE({0},{2}), {1}) "));
            // When {3} is not 1, the markers are placed into a lookbehind/lookahead pattern that
            // matches without regard to case. For markers 'start' and 'end' the pattern is
            // '(?<=start)(.*)(?=end)'. The markers are inserted as regex text, not as literals.
            SqlFunctionMap.Add(Extract, new FunctionMap(true, new Type[] { typeof(string), typeof(string), typeof(string), typeof(bool) }, 
                " CASE WHEN 1 = {3} THEN SUBSTR_AFTER (SUBSTR_BEFORE ({0},{2}), {1}) ELSE SUBSTR_REGEXPR( " +
                "CONCAT(CONCAT(CONCAT(CONCAT('(?<=',{1}),')(.*)(?='),{2}),')') FLAG 'i' IN {0} ) END"));
            // With only a start marker, the result is everything after the first {1}.
            SqlFunctionMap.Add(Extract, new FunctionMap(true, new[] { typeof(string), typeof(string) }, "SUBSTR_AFTER({0},{1})"));
            // LOCATE gives a one-based position, or 0 when {1} is absent, so subtracting 1 gives a
            // zero-based index or -1; for 'hello' and 'l', LOCATE is 3 and the result is 2.
            SqlFunctionMap.Add(Find, new FunctionMap(true, new[] { typeof(string), typeof(string) }, "LOCATE({1}, {0})-1"));
            // The case-insensitive branch lowers both operands before it searches.
            SqlFunctionMap.Add(Find, new FunctionMap(true, new[] { typeof(string), typeof(string), typeof(bool) }, "CASE WHEN {2} = 1 THEN LOCATE({1}, {0})-1 ELSE LOCATE(LOWER({1}), LOWER({0}))-1 END "));
            // In this form {0} is used as the regex pattern and {1} as the searched text. The
            // zero-based start {2} becomes one-based with +1, and the found position is lowered by
            // 1.
            SqlFunctionMap.Add(Find, new FunctionMap(true, new[] { typeof(string), typeof(string), typeof(long) }, "LOCATE_REGEXPR({0} IN {1} FROM  {2}+1) -1"));
            SqlFunctionMap.Add(Find, new FunctionMap(true, new[] { typeof(string), typeof(string), typeof(long), typeof(bool) }, "CASE WHEN {3} = 1 THEN LOCATE_REGEXPR({0} IN {1} FROM  {2} +1) -1 ELSE LOCATE_REGEXPR({0} FLAG 'i' IN {1} FROM  {2} +1) -1  END "));
            // A start position of -1 makes LOCATE search from the end, so for 'hello' and 'l' the
            // last match at position 4 becomes index 3.
            SqlFunctionMap.Add(FindLast, new FunctionMap(true, new[] { typeof(string), typeof(string) }, "LOCATE({1},{0}, -1) -1"));
            SqlFunctionMap.Add(FindLast, new FunctionMap(true, new[] { typeof(string), typeof(string), typeof(bool) }, "CASE WHEN {2} = 1 THEN LOCATE({1},{0}, -1) -1 ELSE LOCATE(UPPER({1}),UPPER({0}), -1) -1 END"));

            // '\D' matches every non-digit, so 'a1b2' becomes '12'.
            SqlFunctionMap.Add(GetDigits, new FunctionMap(true, new[] { typeof(string) }, "REPLACE_REGEXPR('\\D' IN {0} WITH '')"));
            // {0} is the regex and {1} the text in which its matches are counted.
            SqlFunctionMap.Add(GetFindCount, new FunctionMap(true, new[] { typeof(string), typeof(string) }, "OCCURRENCES_REGEXPR({0} IN {1})"));
            SqlFunctionMap.Add(GetFindCount, new FunctionMap(true, new[] { typeof(string), typeof(string), typeof(bool) }, "CASE WHEN {2} = true THEN OCCURRENCES_REGEXPR({0} IN {1}) ELSE OCCURRENCES_REGEXPR({0} FLAG 'i' IN {1}) END "));
            // Joins the first {2} characters, the inserted text {1}, and the rest of {0} starting
            // at one-based position {2}+1.
            SqlFunctionMap.Add(Insert, new FunctionMap(true, new[] { typeof(string), typeof(string), typeof(long) }, "CONCAT(CONCAT(SUBSTRING({0}, 0,{2}),{1}),SUBSTRING({0} , {2} +1))"));
            // Tests a single character for an ASCII letter: the first character, or in the next
            // overload the character at zero-based index {1}. An empty string has no match and
            // yields 0.
            SqlFunctionMap.Add(IsAlpha, new FunctionMap(true, new[] { typeof(string) }, "case when OCCURRENCES_REGEXPR('[A-Za-z]' IN SUBSTRING({0}, 1, 1) ) = 1 THEN 1 ELSE 0 END "));
            SqlFunctionMap.Add(IsAlpha, new FunctionMap(true, new[] { typeof(string), typeof(long) }, "case when OCCURRENCES_REGEXPR('[A-Za-z]' IN SUBSTRING({0}, {1} +1,1) ) = 1 THEN 1 ELSE 0 END "));

            // Only a literal space counts as blank; tabs and newlines do not.
            SqlFunctionMap.Add(IsBlank, new FunctionMap(true, new[] { typeof(string) }, "case when OCCURRENCES_REGEXPR(' ' IN SUBSTRING({0}, 1, 1) ) = 1 THEN true ELSE false END "));
            SqlFunctionMap.Add(IsBlank, new FunctionMap(true, new[] { typeof(string), typeof(long) }, "case when OCCURRENCES_REGEXPR(' ' IN SUBSTRING({0}, {1} +1,1) ) = 1 THEN 1 ELSE 0 END "));

            SqlFunctionMap.Add(IsLower, new FunctionMap(true, new[] { typeof(string) }, "case when OCCURRENCES_REGEXPR('[a-z]' IN SUBSTRING({0}, 1, 1) ) = 1 THEN 1 ELSE 0 END "));
            SqlFunctionMap.Add(IsLower, new FunctionMap(true, new[] { typeof(string), typeof(long) }, "case when OCCURRENCES_REGEXPR('[a-z]' IN SUBSTRING({0}, {1} +1,1) ) = 1 THEN 1 ELSE 0 END "));

            SqlFunctionMap.Add(IsUpper, new FunctionMap(true, new[] { typeof(string) }, "case when OCCURRENCES_REGEXPR('[A-Z]' IN SUBSTRING({0}, 1, 1) ) = 1 THEN 1 ELSE 0 END "));
            SqlFunctionMap.Add(IsUpper, new FunctionMap(true, new[] { typeof(string), typeof(long) }, "case when OCCURRENCES_REGEXPR('[A-Z]' IN SUBSTRING({0}, {1} +1,1) ) = 1 THEN 1 ELSE 0 END "));
            // The case-insensitive branch finds {1} by regex with the 'i' flag and keeps the
            // characters before that position.
            SqlFunctionMap.Add(LeftOf, new FunctionMap(true, new[] { typeof(string), typeof(string), typeof(bool) }, "CASE WHEN {2} = 1 THEN SUBSTR_BEFORE({0} , {1}) ELSE SUBSTR({0},1,LOCATE_REGEXPR({1} Flag 'i' IN {0})-1) END "));
            SqlFunctionMap.Add(LeftOf, new FunctionMap(true, new[] { typeof(string), typeof(string) }, "SUBSTR_BEFORE({0}, {1}) "));
            SqlFunctionMap.Add(RightOf, new FunctionMap(true, new[] { typeof(string), typeof(string) }, "SUBSTR_AFTER({0}, {1}) "));
            // The case-insensitive branch starts after the match, at its position plus the marker
            // length; for 'abXYcd' and 'xy' the match is at 3, so the result starts at 5 and gives
            // 'cd'.
            SqlFunctionMap.Add(RightOf, new FunctionMap(true, new[] { typeof(string), typeof(string), typeof(bool) }, "CASE WHEN {2} = 1 THEN SUBSTR_AFTER({0} , {1}) ELSE SUBSTR({0},LOCATE_REGEXPR({1} Flag 'i' IN {0})+LENGTH({1})) END "));
           

            SqlFunctionMap.Add(Left, new FunctionMap(true, new[] { typeof(string), typeof(long) }, "LEFT({0}, {1})"));
            SqlFunctionMap.Add(LeftAlign, new FunctionMap(true, new[] { typeof(string), typeof(long) }, "RPAD({0},{1},' ')"));
            SqlFunctionMap.Add(Length, new FunctionMap(true, new[] { typeof(string) }, "LENGTH({0})"));
            // The zero-based start is raised by one; the three-argument form also limits the
            // length to {2} characters.
            SqlFunctionMap.Add(Mid, new FunctionMap(true, new[] { typeof(string), typeof(long) }, "SUBSTRING({0},{1} +1)"));
            SqlFunctionMap.Add(Mid, new FunctionMap(true, new[] { typeof(string), typeof(long), typeof(long) }, "SUBSTRING({0},{1} +1, {2})"));
            // Only the first character of the pad string {1} is used, and {2} is the target
            // length.
            SqlFunctionMap.Add(PadLeft, new FunctionMap(true, new[] { typeof(string), typeof(string), typeof(long) }, "LPAD({0},{2},SUBSTR({1},1,1))"));
            SqlFunctionMap.Add(PadRight, new FunctionMap(true, new[] { typeof(string), typeof(string), typeof(long) }, "RPAD({0},{2},SUBSTR({1},1,1))"));
            // Keeps the first {1} characters and resumes after the {2} removed ones; for 'abcdef',
            // 1, 2 this gives 'a' plus SUBSTRING from 4, which is 'adef'.
            SqlFunctionMap.Add(RemoveAt, new FunctionMap(true, new[] { typeof(string), typeof(long), typeof(long) }, "CONCAT(LEFT({0},{1}), SUBSTRING({0},{1} +{2} +1))"));
            // {1} becomes a regex character class, and every character in that class is deleted
            // from {0}.
            SqlFunctionMap.Add(RemoveChars, new FunctionMap(true, new[] { typeof(string), typeof(string) }, "REPLACE_REGEXPR(CONCAT(CONCAT('[',{1}),']')  IN {0} WITH '')"));
            // Padding a string with itself to n times its length repeats it; for 'ab' and 3, RPAD
            // to length 6 gives 'ababab'.
            SqlFunctionMap.Add(Repeat, new FunctionMap(true, new[] { typeof(string), typeof(long) }, "RPAD({0}, LENGTH({0})*{1}, {0})"));
            // Repeats value plus separator and drops the final separator by cutting one character;
            // for 'ab', 3, ',' the unit 'ab,' is padded to 3*3-1=8 characters, giving 'ab,ab,ab'.
            SqlFunctionMap.Add(Repeat, new FunctionMap(true, new[] { typeof(string), typeof(long), typeof(string) }, "RPAD(CONCAT({0},{2}), LENGTH(CONCAT({0},{2}))*{1} -1,CONCAT({0},{2}))"));
            SqlFunctionMap.Add(ReplaceAll, new FunctionMap(true, new[] { typeof(string), typeof(string), typeof(string) }, "REPLACE({0},{1}, {2})"));
            // {1} is treated as a regex, and only its first match is replaced.
            SqlFunctionMap.Add(ReplaceFirst, new FunctionMap(true, new[] { typeof(string), typeof(string), typeof(string) }, "REPLACE_REGEXPR({1} IN {0} WITH {2}  OCCURRENCE 1)"));
            SqlFunctionMap.Add(ReplaceFirst, new FunctionMap(true, new[] { typeof(string), typeof(string), typeof(string), typeof(bool) }, "CASE WHEN {3} = 1 THEN REPLACE_REGEXPR({1} IN {0} WITH {2} OCCURRENCE 1) ELSE REPLACE_REGEXPR({1} FLAG 'i' IN {0}  WITH {2} OCCURRENCE 1) END "));
            // The occurrence number is set to the match count, so only the last match is replaced;
            // for 'a-b-c', '-', '+' the count is 2 and the result is 'a-b+c'.
            SqlFunctionMap.Add(ReplaceLast, new FunctionMap(true, new[] { typeof(string), typeof(string), typeof(string) }, "REPLACE_REGEXPR({1} IN {0} WITH {2} OCCURRENCE OCCURRENCES_REGEXPR({1} IN  {0} ))"));
            SqlFunctionMap.Add(ReplaceLast, new FunctionMap(true, new[] { typeof(string), typeof(string), typeof(string), typeof(bool) }, "CASE WHEN {3} = 1 THEN REPLACE_REGEXPR({1} IN {0}  WITH {2} OCCURRENCE OCCURRENCES_REGEXPR({1} IN  {0} )) ELSE REPLACE_REGEXPR({1} FLAG 'i' IN {0}  WITH {2} OCCURRENCE OCCURRENCES_REGEXPR({1}  IN  {0} )) END"));
         
            SqlFunctionMap.Add(Right, new FunctionMap(true, new[] { typeof(string), typeof(long) }, "RIGHT({0},{1})"));
            SqlFunctionMap.Add(RightAlign, new FunctionMap(true, new[] { typeof(string), typeof(long) }, "LPAD({0},{1},' ')"));
            // Compares the first LENGTH({1}) characters of {0} with {1}.
            SqlFunctionMap.Add(StartsWith, new FunctionMap(true, new[] { typeof(string), typeof(string) }, "CASE WHEN SUBSTRING({0}, 1, LENGTH({1})) = {1} THEN  1 ELSE 0 END "));
            // The zero-based start becomes one-based; for 'hello', 1, 3 this gives
            // SUBSTRING('hello',2,3), which is 'ell'.
            SqlFunctionMap.Add(Substring, new FunctionMap(true, new[] { typeof(string), typeof(long), typeof(long) }, "SUBSTRING({0}, ({1}) +1 , {2})"));
            SqlFunctionMap.Add(Substring, new FunctionMap(true, new[] { typeof(string), typeof(long) }, "SUBSTRING({0}, ({1}) +1)"));
            SqlFunctionMap.Add(ToLower, new FunctionMap(true, new[] { typeof(string) }, "LOWER({0})"));
            SqlFunctionMap.Add(ToUpper, new FunctionMap(true, new[] { typeof(string) }, "UPPER({0})"));
            SqlFunctionMap.Add(ToProper, new FunctionMap(true, new[] { typeof(string) }, "INITCAP({0})"));
            // Only spaces are removed here and in the two overloads below; tabs and newlines
            // remain.
            SqlFunctionMap.Add(Trim, new FunctionMap(true, new[] { typeof(string) }, "TRIM(' ' FROM {0})"));
            SqlFunctionMap.Add(TrimStart, new FunctionMap(true, new[] { typeof(string) }, "TRIM(LEADING ' ' FROM {0})"));
            SqlFunctionMap.Add(TrimEnd, new FunctionMap(true, new[] { typeof(string) }, "TRIM(TRAILING ' ' FROM {0})"));
            // Builds the pattern '(.*)(?=(\n.*){N}$)', where N is the number of newlines minus the
            // line index {1}. The match is the line that has exactly N more lines after it. For
            // three lines and index 0, N is 2 and the first line is returned.
            SqlFunctionMap.Add(TextLine, new FunctionMap(true, new[] { typeof(string), typeof(long) }, "SUBSTR_REGEXPR(CONCAT(CONCAT('(.*)(?=(\n.*){',OCCURRENCES_REGEXPR('\n' FLAG 'g' IN {0})-{1}),'}$)') IN {0})  "));
            SqlFunctionMap.Add(IsNull, new FunctionMap(true, new[] { typeof(string) }, "CASE WHEN {0} is NULL THEN 1 ELSE 0 END"));
            SqlFunctionMap.Add(IsNotNull, new FunctionMap(true, new[] { typeof(string) }, "CASE WHEN {0} is not NULL THEN 1 ELSE 0 END"));
            // A NULL value or an empty string gives 1; any other value gives 0.
            SqlFunctionMap.Add(IsNullOrEmpty, new FunctionMap(true, new[] { typeof(string) }, "CASE WHEN {0} is NULL or {0} = '' THEN 1 ELSE 0 END"));
            // Counts as numeric only when the first regex match covers the whole value. The
            // '[.]' in the pattern matches only a decimal point.
            SqlFunctionMap.Add(IsNumeric, new FunctionMap(true, new[] { typeof(string) }, "CASE WHEN LENGTH(SUBSTR_REGEXPR('[0-9]+[.][0-9]+|[0-9]+' IN {0} )) = LENGTH({0}) THEN 1 ELSE 0 END"));
            SqlFunctionMap.Add(If, new FunctionMap(true, new[] { typeof(object), typeof(object), typeof(object) }, "CASE WHEN {0} THEN {1} ELSE {2} END"));
            // Counts as an integer only when one run of digits spans the whole value, so signs and
            // decimal points fail.
            SqlFunctionMap.Add(IsInteger, new FunctionMap(true, new Type[] { typeof(string) }, "IFF(LENGTH(SUBSTR_REGEXPR('[0-9]+' IN {0} )) = LENGTH({0}) , TRUE , FALSE)"));
            SqlFunctionMap.Add(ToInteger, new FunctionMap(true, new []{ typeof(string) }, "TO_INTEGER({0})"));
            SqlFunctionMap.Add(ToString1, new FunctionMap(true, new []{ typeof(string) }, "TO_VARCHAR({0})"));
            SqlFunctionMap.Add(ToString1, new FunctionMap(true, new []{ typeof(string), typeof(string) }, "TO_VARCHAR({0},{1})"));
         
            //NUMERIC
            SqlFunctionMap.Add(Coalesce, new FunctionMap(true, new[] { typeof(string), typeof(string) }, "COALESCE ({0},{1})"));
            SqlFunctionMap.Add(Round, new FunctionMap(true, new[] { typeof(double), typeof(long) }, "ROUND({0},{1})"));
	        SqlFunctionMap.Add(Round, new FunctionMap(true, new[] { typeof(decimal), typeof(long) }, "ROUND({0},{1})"));
	        // The one-argument forms round to zero decimal places.
	        SqlFunctionMap.Add(Round, new FunctionMap(true, new[] { typeof(double) }, "ROUND({0},0)"));
	        SqlFunctionMap.Add(Round, new FunctionMap(true, new[] { typeof(decimal) }, "ROUND({0},0)"));
	    	// Because a comparison with NULL is not true, a NULL in either argument sends the CASE
	    	// to the ELSE branch, which returns {1}; this holds for every Max and Min entry.
	    	SqlFunctionMap.Add(Max, new FunctionMap(true, new[] { typeof(long), typeof(long) }, "CASE WHEN {0}>{1} THEN {0} ELSE {1} END"));
	    	SqlFunctionMap.Add(Max, new FunctionMap(true, new[] { typeof(double), typeof(double) }, "CASE WHEN {0}>{1} THEN {0} ELSE {1} END"));
	    	SqlFunctionMap.Add(Max, new FunctionMap(true, new[] { typeof(decimal), typeof(decimal) }, "CASE WHEN {0}>{1} THEN {0} ELSE {1} END"));
            SqlFunctionMap.Add(Max, new FunctionMap(true, new[] { typeof(DateTime), typeof(DateTime) }, "CASE WHEN {0}>{1} THEN {0} ELSE {1} END"));
	    	SqlFunctionMap.Add(Min, new FunctionMap(true, new[] { typeof(long), typeof(long) }, "CASE WHEN {0}<{1} THEN {0} ELSE {1} END"));
	    	SqlFunctionMap.Add(Min, new FunctionMap(true, new[] { typeof(double), typeof(double) }, "CASE WHEN {0}<{1} THEN {0} ELSE {1} END"));
	    	SqlFunctionMap.Add(Min, new FunctionMap(true, new[] { typeof(decimal), typeof(decimal) }, "CASE WHEN {0}<{1} THEN {0} ELSE {1} END"));
            SqlFunctionMap.Add(Min, new FunctionMap(true, new[] { typeof(DateTime), typeof(DateTime) }, "CASE WHEN {0}<{1} THEN {0} ELSE {1} END"));
	    	SqlFunctionMap.Add(Abs, new FunctionMap(true, new[] { typeof(double) }, "ABS({0})"));
	    	SqlFunctionMap.Add(Abs, new FunctionMap(true, new[] { typeof(decimal) }, "ABS({0})"));
	    	SqlFunctionMap.Add(Floor, new FunctionMap(true, new[] { typeof(double) }, "FLOOR({0})"));
	    	SqlFunctionMap.Add(Floor, new FunctionMap(true, new[] { typeof(decimal) }, "FLOOR({0})"));
	    	SqlFunctionMap.Add(Ceiling, new FunctionMap(true, new[] { typeof(double) }, "CEILING({0})"));
	    	SqlFunctionMap.Add(Ceiling, new FunctionMap(true, new[] { typeof(decimal) }, "CEILING({0})"));
	    	SqlFunctionMap.Add(Pow, new FunctionMap(true, new[] { typeof(double), typeof(double) }, "POWER({0},{1})"));
            // RAND() lies in [0,1), so the result is an integer from {0} to {1} inclusive; for 1
            // and 6, RAND()*6+1 lies in [1,7), and FLOOR gives 1 to 6.
            SqlFunctionMap.Add(RandomInt, new FunctionMap(true, new[] { typeof(long), typeof(long) }, " FLOOR(RAND()*({1}-{0}+1)+{0})"));
         
            SqlFunctionMap.Add(AddDays, new FunctionMap(true, new[] { typeof(DateTime), typeof(long) }, "ADD_DAYS ({0}, {1})"));
            // Hours and minutes are turned into seconds, 3600 per hour and 60 per minute, so that
            // ADD_SECONDS can add them.
            SqlFunctionMap.Add(AddHours, new FunctionMap(true, new[] { typeof(DateTime), typeof(long) }, "ADD_SECONDS ({0},  3600* {1})"));
            SqlFunctionMap.Add(AddMinutes, new FunctionMap(true, new[] { typeof(DateTime), typeof(long) }, "ADD_SECONDS ({0},  60* {1})"));
            SqlFunctionMap.Add(AddMonths, new FunctionMap(true, new[] { typeof(DateTime), typeof(long) }, "ADD_MONTHS ({0},  {1})"));
            SqlFunctionMap.Add(AddSeconds, new FunctionMap(true, new[] { typeof(DateTime), typeof(long) }, "ADD_SECONDS ({0}, {1})"));
            SqlFunctionMap.Add(AddYears, new FunctionMap(true, new[] { typeof(DateTime), typeof(long) }, "ADD_YEARS ({0},  {1})"));
            // Adds hours, minutes and seconds as seconds; '01:02:03' gives 3600+120+3=3723.
            SqlFunctionMap.Add(CharToSecond, new FunctionMap(true, new[] {typeof(string)}, "(HOUR({0})*3600)+(EXTRACT(MINUTE FROM {0}) * 60)+(EXTRACT(SECOND FROM {0}))"));
            SqlFunctionMap.Add(ToDate, new FunctionMap(true, new[] {typeof(string), typeof(string)}, "To_Date({0},{1})"));
            SqlFunctionMap.Add(Year, new FunctionMap(true, new[] { typeof(DateTime) }, "YEAR ( {0} )"));
            // An empty type array registers a function that takes no arguments.
            SqlFunctionMap.Add(Now, new FunctionMap(true, Array.Empty<Type>(), "Now()"));
            SqlFunctionMap.Add(Month, new FunctionMap(true, new[] { typeof(DateTime) }, "Month({0})"));
            SqlFunctionMap.Add(Hour, new FunctionMap(true, new[] { typeof(DateTime) }, "HOUR({0})"));
            SqlFunctionMap.Add(Minute, new FunctionMap(true, new[] { typeof(DateTime) }, "MINUTE({0})"));
            SqlFunctionMap.Add(Second, new FunctionMap(true, new[] { typeof(DateTime) }, "SECOND({0})"));
            SqlFunctionMap.Add(Today, new FunctionMap(true, Array.Empty<Type>(), "CURRENT_DATE"));
            SqlFunctionMap.Add(Hour, new FunctionMap(true, Array.Empty<Type>(), "HOUR({0})"));
            // Joins the UTC date, a space and the UTC time into a single value.
            SqlFunctionMap.Add(UtcNow, new FunctionMap(true, Array.Empty<Type>(), "CONCAT(CURRENT_UTCDATE || ' ', CURRENT_UTCTIME)"));
            // Keeps the text before the first space, which is the date part of a date-time value.
            SqlFunctionMap.Add(DatePart, new FunctionMap(true, new[] { typeof(DateTime) }, "SUBSTR_BEFORE ({0},' ')"));
            SqlFunctionMap.Add(DateToIntegerYYYYMMDD, new FunctionMap(true, new[] { typeof(DateTime) }, "TO_DATS ({0})"));
            SqlFunctionMap.Add(Day, new FunctionMap(true, new[] { typeof(DateTime) }, "EXTRACT (DAY FROM {0})"));
            // Raises WEEKDAY's zero-based day number by one so that the count starts at 1.
            SqlFunctionMap.Add(DayOfWeek, new FunctionMap(true, new[] { typeof(DateTime) }, "WEEKDAY ({0})+1"));
            SqlFunctionMap.Add(DayOfWeekStr, new FunctionMap(true, new[] { typeof(DateTime) }, "DAYNAME({0})"));
            SqlFunctionMap.Add(DayOfYear, new FunctionMap(true, new[] { typeof(DateTime) }, "DAYOFYEAR({0})"));
            // Keeps only the text after 'Q' in the QUARTER result, which leaves the quarter
            // number.
            SqlFunctionMap.Add(Quarter, new FunctionMap(true, new[] { typeof(DateTime) }, "SUBSTR_AFTER(QUARTER ({0}),'Q')"));
            SqlFunctionMap.Add(Week, new FunctionMap(true, new[] { typeof(DateTime) }, "WEEK({0})"));
            // Each difference counts from {0} to {1}, so it is positive when {1} is later.
            SqlFunctionMap.Add(DateDifferenceDays, new FunctionMap(true, new[] { typeof(DateTime), typeof(DateTime) }, "DAYS_BETWEEN({0},{1})"));
            SqlFunctionMap.Add(DateDifferenceMonths, new FunctionMap(true, new[] { typeof(DateTime), typeof(DateTime) }, "MONTHS_BETWEEN({0},{1})"));
            SqlFunctionMap.Add(DateDifferenceYears, new FunctionMap(true, new[] { typeof(DateTime), typeof(DateTime) }, "YEARS_BETWEEN({0},{1})"));
	   
            // Supplies the HANA type names that are written when an expression is cast to each
            // DataType.
            TypeNameForCast.Add(DataType.Integer, "INTEGER");
            TypeNameForCast.Add(DataType.Real, "DOUBLE");
            TypeNameForCast.Add(DataType.Decimal, "DECIMAL");
            TypeNameForCast.Add(DataType.String, "VARCHAR");
        }

        /// <summary>
        /// Builds TO_VARCHAR(expression, 'YYYYMMDD'), an eight-digit string with the year, month
        /// and day.
        /// </summary>
        public override SqlExpression DateToyyyymmdd(SqlExpression expression)
        {
            return new SqlFunction("TO_VARCHAR",expression, new SqlConstant("YYYYMMDD"));
        }

        /// <summary>
        /// Builds TO_VARCHAR(time, 'HH24MISS'), six digits on a 24-hour clock; 13:05:09 becomes
        /// '130509'.
        /// </summary>
        public override SqlExpression TimeTohhmmss(SqlExpression time)
        {
            return new SqlFunction("TO_VARCHAR", time, new SqlConstant("HH24MISS"));
        }
    }
}
