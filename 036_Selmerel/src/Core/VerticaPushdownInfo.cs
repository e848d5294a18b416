/*
 * Configures SQL generation for Vertica on top of DbProviderPushdownInfo. The constructor fills
 * SqlFunctionMap with templates keyed by function name, and many names are added more than once
 * for different parameter-type lists. Each template's {n} slots take the rendered arguments. Most
 * string templates take zero-based positions from the caller, add 1 for Vertica's one-based
 * functions, and subtract 1 from positions they return. A bool argument compared with TRUE selects
 * the case-sensitive branch, and the other branch adds the 'i' flag. The overrides build
 * SqlExpression trees for integer conversion and for date and time formatting.
 */
using System;
using System.Text;

namespace Selmerel.Core;

public class VerticaPushdownInfo : DbProviderPushdownInfo
{

    #region Constructor

    /// <summary>
    /// The two Populate calls fill the function tables first. PopulateAggregateFunctions comes from
    /// the base class. Six base-class switches are then set to false.
    /// </summary>
    public VerticaPushdownInfo()
    {
        PopulateSqlFunctionMap();
        PopulateAggregateFunctions();
        UseUsingForDeletes = false;
        SupportsPartialRecordDistinct = false;
        UseMergeForUpdate = false;
        UseMergeForUpsert = false;
        UseJoinInSyncUpdate = false;
        ChangeBooleanConstantsToInteger = false;
    }

    #endregion

    #region Sql Function Map

    /// <summary>
    /// Every Add here uses the FunctionMap constructor that takes a type array, so ParamCount
    /// equals the number of listed types.
    /// </summary>
    private void PopulateSqlFunctionMap()
    {
        // One argument gives the code of the first character. The form below reads the character
        // at zero-based position {1}: "abc" with 1 reads SUBSTR from 2 for length 1, giving "b".
        SqlFunctionMap.Add(Asc, new FunctionMap(true, [typeof(string)], "ASCII({0})"));
        SqlFunctionMap.Add(Asc, new FunctionMap(true, [typeof(string), typeof(long)], "ASCII(SUBSTR({0},{1} +1,1))"));
        // A string longer than width {1} comes back unchanged. Otherwise RPAD to half the combined
        // length, then LPAD to {1}. For "ab" and 6: FLOOR((6+2)/2)=4 gives "ab  ", then "  ab  ".
        // With width 5, the extra space goes to the left.
        SqlFunctionMap.Add(Center, new FunctionMap(true, [typeof(string), typeof(long)], "CASE WHEN LENGTH({0})> {1} THEN {0} ELSE " +
                                                                                  " LPAD(RPAD ({0},CAST(FLOOR(({1}+LENGTH({0}))/2) AS INT), ' ') , {1}, ' ') " +
                                                                                  " END "));
        SqlFunctionMap.Add(Chr, new FunctionMap(true, [typeof(long)], "CHR({0})"));
        // Returns the character at zero-based position {1} of {0} by passing it through ASCII and
        // CHR.
        SqlFunctionMap.Add(Chr, new FunctionMap(true, [typeof(string), typeof(long)], "CHR(ASCII(SUBSTR({0},{1}+1,1)) )"));
        // Each run of whitespace shrinks to one space, then TRIM drops the ends: ' a   b ' becomes
        // 'a b'.
        SqlFunctionMap.Add(Compact, new FunctionMap(true, [typeof(string)], "TRIM(REGEXP_REPLACE({0}, '\\s+', ' '))"));
        SqlFunctionMap.Add(Concatenate, new FunctionMap(true, [typeof(string), typeof(string)], " CONCAT({0},{1})"));
        // The argument order is search text {0}, then searched string {1}. INSTR returns 0 when
        // the text is absent, which maps to FALSE.
        SqlFunctionMap.Add(Contains, new FunctionMap(true, [typeof(string), typeof(string)], "CASE WHEN INSTR({1},{0}) = 0 THEN FALSE ELSE TRUE END"));
        // {0} is wrapped in brackets to form a regex character class, so any one of its characters
        // found in {1} gives TRUE. Example: "xy" builds '[xy]', which matches "box".
        SqlFunctionMap.Add(ContainsAnyChar, new FunctionMap(true, [typeof(string), typeof(string)], "CASE WHEN REGEXP_INSTR({1},CONCAT(CONCAT('[',{0}),']')) = 0 THEN FALSE ELSE TRUE END"));
        // RIGHT takes as many characters as {1} has and compares them with {1}.
        SqlFunctionMap.Add(EndsWith, new FunctionMap(true, [typeof(string), typeof(string)], "CASE WHEN RIGHT({0}, Length({1}) )= {1} THEN TRUE ELSE FALSE END"));
        // {1} and {2} are concatenated into a regex around '([^.]+)', and the captured middle part
        // is returned; the middle part cannot span a period.
        SqlFunctionMap.Add(Extract, new FunctionMap(true, [typeof(string), typeof(string), typeof(string)], "REGEXP_SUBSTR ( {0} , CONCAT({1},CONCAT('([^.]+)',{2})), 1, 1, 'c', 1)"));
        // {3} selects case-sensitive matching; the false branch adds the 'i' flag; both return the
        // captured middle part.
        SqlFunctionMap.Add(Extract, new FunctionMap(true, [typeof(string), typeof(string), typeof(string), typeof(bool)], "CASE WHEN {3} = TRUE THEN "+ 
                                                                                              "REGEXP_SUBSTR ({0} , CONCAT({1},CONCAT('([^.]+)',{2})), 1,1,'c',1) ELSE "+
                                                                                              "REGEXP_SUBSTR ({0} , CONCAT({1},CONCAT('([^.]+)',{2})), 1,1,'i',1) END"));
        // Returns everything after the first occurrence of {1}. For "key=val" and "=", POSITION
        // gives 4, SUBSTR starts at 4+1=5, and the result is "val".
        SqlFunctionMap.Add(Extract, new FunctionMap(true, [typeof(string), typeof(string)], "SUBSTR({0},POSITION({1} IN {0})+ LENGTH({1}))"));
        // POSITION is one-based and returns 0 when absent, so subtracting 1 gives a zero-based
        // index or -1. Example: "b" in "abc" gives 2-1=1.
        SqlFunctionMap.Add(Find, new FunctionMap(true, [typeof(string), typeof(string)], "POSITION({0} IN {1}) - 1"));
        // TRUE keeps the literal POSITION search. FALSE switches to REGEXP_INSTR with the 'i' and
        // 'm' flags, so {0} is then read as a regex and matched without regard to case.
        SqlFunctionMap.Add(Find, new FunctionMap(true, [typeof(string), typeof(string), typeof(bool)], "CASE WHEN {2} = TRUE THEN " +
                                                                                        "POSITION({0} IN {1}) - 1 ELSE " +
                                                                                        "REGEXP_INSTR({1} , {0}, 1 , 1, 0 , 'im' ) -1  END"));
        // {2} is a zero-based start, so the regex search begins at {2}+1, and the result is
        // shifted back to zero-based.
        SqlFunctionMap.Add(Find, new FunctionMap(true, [typeof(string), typeof(string), typeof(long)], "REGEXP_INSTR({1} , {0}, {2} + 1 ) -1"));
        SqlFunctionMap.Add(Find, new FunctionMap(true, [typeof(string), typeof(string), typeof(long), typeof(bool)], "IFF({3} = TRUE , " +
                                                                                                "REGEXP_INSTR({1} , {0}, {2} + 1 ) -1 , " +
                                                                                                "REGEXP_INSTR({1} , {0}, {2} + 1 , 1, 0, 'im') -1)"));
        // The occurrence argument is the match count, so the last match is found. Example: "b" in
        // "abab" has count 2, the second match is at 4, and the result is 3.
        SqlFunctionMap.Add(FindLast, new FunctionMap(true, [typeof(string), typeof(string)], "REGEXP_INSTR({1}, {0} , 1 ," +
                                                                               "REGEXP_COUNT({1} ,{0}) ) -1"));
        // The FALSE branch applies 'i' to both the count and the search, so the occurrence number
        // counts case-insensitive matches.
        SqlFunctionMap.Add(FindLast, new FunctionMap(true, [typeof(string), typeof(string), typeof(bool)], "CASE WHEN {2} = TRUE THEN " +
                                                                                          "REGEXP_INSTR({1}, {0} , 1 ," +
                                                                                          "REGEXP_COUNT({1} ,{0}) ) -1 ELSE " +
                                                                                          "REGEXP_INSTR({1}, {0} , 1 ,REGEXP_COUNT({1} ,{0} , 1, 'i') ,0 , 'i' ) -1 END"));
        // '\D' matches any non-digit, and each one is replaced with nothing: "a1-2b" gives "12".
        SqlFunctionMap.Add(GetDigits, new FunctionMap(true, [typeof(string)], "REGEXP_REPLACE({0} , '\\D' , '')"));
        // Counts the regex matches of {0} in {1}. The bool form below adds 'i' when {2} is not
        // TRUE.
        SqlFunctionMap.Add(GetFindCount, new FunctionMap(true, [typeof(string), typeof(string)], "REGEXP_COUNT({1} ,{0})"));
        SqlFunctionMap.Add(GetFindCount, new FunctionMap(true, [typeof(string), typeof(string), typeof(bool)], "CASE WHEN {2} = TRUE THEN " +
                                                                                            "REGEXP_COUNT({1} ,{0}) ELSE " +
                                                                                            "REGEXP_COUNT({1} ,{0} , 1, 'i')  END"));
        // SPLIT_PART numbers fields from 1, so the zero-based token index {2} gets +1. Example:
        // "a,b,c", ",", 1 reads field 2, which is "b".
        SqlFunctionMap.Add(GetToken, new FunctionMap(true, [typeof(string), typeof(string), typeof(long)], "SPLIT_PART ({0} , {1} , {2} + 1)"));
        // INSERT with length 0 removes nothing and places {1} at one-based position {2}+1: "abc",
        // "X", 1 gives "aXbc".
        SqlFunctionMap.Add(Insert, new FunctionMap(true, [typeof(string), typeof(string), typeof(long)], "INSERT ({0} , {2} + 1 ,0,{1})"));
        // Only one character is tested: the first here, or the one at zero-based {1} in the
        // two-argument form. An empty SUBSTR result gives 0 and so FALSE.
        SqlFunctionMap.Add(IsAlpha, new FunctionMap(true, [typeof(string)], "CASE WHEN REGEXP_INSTR(SUBSTR({0}, 1 , 1 ), '[A-Za-z]')= 0 THEN FALSE ELSE TRUE END"));
        SqlFunctionMap.Add(IsAlpha, new FunctionMap(true, [typeof(string), typeof(long)], "CASE WHEN REGEXP_INSTR(SUBSTR({0}, {1} +1 , 1 ), '[A-Za-z]')= 0 THEN FALSE ELSE TRUE END"));
        // Blank here means the tested character is a space; a tab gives FALSE.
        SqlFunctionMap.Add(IsBlank, new FunctionMap(true, [typeof(string)], "CASE WHEN REGEXP_INSTR(SUBSTR({0}, 1 , 1 ), ' ')= 0 THEN FALSE ELSE TRUE END"));
        SqlFunctionMap.Add(IsBlank, new FunctionMap(true, [typeof(string), typeof(long)], "CASE WHEN REGEXP_INSTR(SUBSTR({0}, {1} +1 , 1 ), ' ')= 0 THEN FALSE ELSE TRUE END"));
        // The ranges cover ASCII letters only, and the same one-character test is used for IsUpper
        // below.
        SqlFunctionMap.Add(IsLower, new FunctionMap(true, [typeof(string)], "CASE WHEN REGEXP_INSTR(SUBSTR({0}, 1 , 1 ), '[a-z]')= 0 THEN FALSE ELSE TRUE END"));
        SqlFunctionMap.Add(IsLower, new FunctionMap(true, [typeof(string), typeof(long)], "CASE WHEN REGEXP_INSTR(SUBSTR({0}, {1} +1 , 1 ), '[a-z]')= 0 THEN FALSE ELSE TRUE END"));
        SqlFunctionMap.Add(IsUpper, new FunctionMap(true, [typeof(string)], "CASE WHEN REGEXP_INSTR(SUBSTR({0}, 1 , 1 ), '[A-Z]')= 0 THEN FALSE ELSE TRUE END"));
        SqlFunctionMap.Add(IsUpper, new FunctionMap(true, [typeof(string), typeof(long)], "CASE WHEN REGEXP_INSTR(SUBSTR({0}, {1} +1 , 1 ), '[A-Z]')= 0 THEN FALSE ELSE TRUE END"));
        // The pattern '{1}.+' removes everything from the first match of {1} to the end, leaving
        // the text before it. An unchanged length means nothing matched. Both branches of this
        // bool form then return a single space, while the two-argument form returns ''.
        SqlFunctionMap.Add(LeftOf, new FunctionMap(true, [typeof(string), typeof(string), typeof(bool)], "CASE WHEN {2} = TRUE THEN "+ 
                                                                                     "CASE WHEN LENGTH({0}) = LENGTH(REGEXP_REPLACE({0}, CONCAT({1},'.+'))) THEN ' ' ELSE REGEXP_REPLACE({0}, CONCAT({1},'.+')) END ELSE "+
                                                                                     "CASE WHEN LENGTH({0}) = LENGTH(REGEXP_REPLACE({0}, CONCAT({1},'.+'), '',1,1,'i'))  THEN ' '  ELSE REGEXP_REPLACE({0}, CONCAT({1},'.+'),'',1,1,'i') END END"));
        // Example: "a-b-c" with "-" removes "-b-c" and gives "a". With no "-", the length is
        // unchanged and '' is returned.
        SqlFunctionMap.Add(LeftOf, new FunctionMap(true, [typeof(string), typeof(string)], "CASE WHEN LENGTH({0}) = LENGTH(REGEXP_REPLACE({0}, CONCAT({1},'.+'))) THEN '' ELSE REGEXP_REPLACE({0}, CONCAT({1},'.+')) END "));
        SqlFunctionMap.Add(Left, new FunctionMap(true, [typeof(string), typeof(long)], "LEFT({0}, {1})"));
        // Pads on the right to width {1} only when the string is shorter. Longer strings are
        // returned whole.
        SqlFunctionMap.Add(LeftAlign, new FunctionMap(true, [typeof(string), typeof(long)], "CASE WHEN LENGTH({0})< {1} THEN  RPAD( {0} , {1} , ' ') ELSE {0} END"));
        SqlFunctionMap.Add(Length, new FunctionMap(true, [typeof(string)], "LENGTH({0})"));
        // Passing LENGTH({0}) as the count takes everything from zero-based {1} to the end.
        SqlFunctionMap.Add(Mid, new FunctionMap(true, [typeof(string), typeof(long)], "SUBSTR({0},{1} + 1,LENGTH({0}))"));
        // {2} is a count, not an end position: "abcdef", 2, 3 gives "cde".
        SqlFunctionMap.Add(Mid, new FunctionMap(true, [typeof(string), typeof(long), typeof(long)], "SUBSTR({0},{1} + 1,{2})"));
        // Only the first character of {1} is used as the pad, filling to a total length of {2}.
        SqlFunctionMap.Add(PadLeft, new FunctionMap(true, [typeof(string), typeof(string), typeof(long)], "LPAD({0},{2},SUBSTR({1},1,1))"));
        SqlFunctionMap.Add(PadRight, new FunctionMap(true, [typeof(string), typeof(string), typeof(long)], "RPAD({0},{2},SUBSTR({1},1,1))"));
        // INSERT with an empty replacement removes only the {2} characters starting at position
        // {1}.
        SqlFunctionMap.Add(RemoveAt, new FunctionMap(true, [typeof(string), typeof(long), typeof(long)], "INSERT({0}, {1} +1, {2}, '')"));
        // The characters of {1} form one bracket class, and every occurrence of them is removed:
        // "a-b c" with "- " gives "abc".
        SqlFunctionMap.Add(RemoveChars, new FunctionMap(true, [typeof(string), typeof(string)], "REGEXP_REPLACE({0}, CONCAT('[',CONCAT({1},']')))"));
        SqlFunctionMap.Add(Repeat, new FunctionMap(true, [typeof(string), typeof(long)], "REPEAT({0}, {1})"));
        // Result is the concatenation {0}{2} repeated by RPAD to {1} copies minus the separator:
        // "a", 3, "," gives length 2*3-1=5, "a,a,a".
        SqlFunctionMap.Add(Repeat, new FunctionMap(true, [typeof(string), typeof(long), typeof(string)], 
                                                   "RPAD(CONCAT({0},{2}), CAST(LENGTH(CONCAT({0},{2}))*{1} -LENGTH({2}) AS INT),CONCAT({0},{2}))"));
        // REPLACE is literal and replaces every occurrence. The ReplaceFirst and ReplaceLast forms
        // use REGEXP_REPLACE, so {1} there is a regex.
        SqlFunctionMap.Add(ReplaceAll, new FunctionMap(true, [typeof(string), typeof(string), typeof(string)], "REPLACE({0},{1}, {2})"));
        // Starting at position 1 with occurrence 1 replaces only the first match.
        SqlFunctionMap.Add(ReplaceFirst, new FunctionMap(true, [typeof(string), typeof(string), typeof(string)], "REGEXP_REPLACE({0}, {1}, {2},1,1)"));
        SqlFunctionMap.Add(ReplaceFirst, new FunctionMap(true, [typeof(string), typeof(string), typeof(string), typeof(bool)], "CASE WHEN {3} = TRUE THEN " +
                                                                                                    "REGEXP_REPLACE({0}, {1}, {2},1,1) ELSE " +
                                                                                                    "REGEXP_REPLACE({0}, {1}, {2},1,1, 'i') END"));
        // The occurrence is the total match count, so only the last match is replaced: "a.a", "a",
        // "b" counts 2 and gives "a.b".
        SqlFunctionMap.Add(ReplaceLast, new FunctionMap(true, [typeof(string), typeof(string), typeof(string)],
                                                        "REGEXP_REPLACE({0}, {1}, {2},1, REGEXP_COUNT({0}, {1}))"));
        SqlFunctionMap.Add(ReplaceLast, new FunctionMap(true, [typeof(string), typeof(string), typeof(string), typeof(bool)], "CASE WHEN {3} = TRUE THEN " +
                                                                                                  "REGEXP_REPLACE({0}, {1}, {2},1, REGEXP_COUNT({0}, {1})) ELSE " +
                                                                                                  "REGEXP_REPLACE({0}, {1}, {2},1, REGEXP_COUNT({0}, {1}) , 'i') END"));
        SqlFunctionMap.Add(Right, new FunctionMap(true, [typeof(string), typeof(long)], "RIGHT({0},{1})"));
        // Mirrors LeftAlign: pads on the left to width {1} only when the string is shorter.
        SqlFunctionMap.Add(RightAlign, new FunctionMap(true, [typeof(string), typeof(long)], "CASE WHEN LENGTH({0})< {1} THEN LPAD( {0} , {1} , ' ') ELSE {0} END"));
        // The greedy '.+' before {1} removes everything up to the last match of {1}: "a-b-c" with
        // "-" gives "c". When nothing matches, '' is returned.
        SqlFunctionMap.Add(RightOf, new FunctionMap(true, [typeof(string), typeof(string)], "CASE WHEN LENGTH({0}) = LENGTH(REGEXP_REPLACE({0}, CONCAT('.+',{1}))) THEN '' ELSE REGEXP_REPLACE({0}, CONCAT('.+',{1})) END "));
        // This bool form returns a single space when nothing matched, and its FALSE branch matches
        // {1} case-insensitively.
        SqlFunctionMap.Add(RightOf, new FunctionMap(true, [typeof(string), typeof(string), typeof(bool)], "CASE WHEN {2} = TRUE THEN "+ 
                                                                                     "CASE WHEN LENGTH({0}) = LENGTH(REGEXP_REPLACE({0}, CONCAT('.+',{1}))) THEN ' ' ELSE REGEXP_REPLACE({0}, CONCAT('.+',{1})) END ELSE "+
                                                                                     "CASE WHEN LENGTH({0}) = LENGTH(REGEXP_REPLACE({0}, CONCAT('.+',{1}), '',1,1,'i'))  THEN ' '  ELSE REGEXP_REPLACE({0}, CONCAT('.+',{1}),'',1,1,'i') END END"));
        // SUBSTR takes as many leading characters as {1} has, with LENGTH cast to INT for the
        // length argument.
        SqlFunctionMap.Add(StartsWith, new FunctionMap(true, [typeof(string), typeof(string)], "CASE WHEN SUBSTR({0}, 1, CAST(LENGTH({1}) AS INT)) = {1} THEN TRUE ELSE FALSE END"));
        // {1} is a zero-based start and {2} is a count. The form below, without a count, runs to
        // the end.
        SqlFunctionMap.Add(Substring, new FunctionMap(true, [typeof(string), typeof(long), typeof(long)], "SUBSTRING({0}, ({1}) +1 , {2})"));
        SqlFunctionMap.Add(Substring, new FunctionMap(true, [typeof(string), typeof(long)], "SUBSTRING({0}, ({1}) +1)"));
        SqlFunctionMap.Add(ToLower, new FunctionMap(true, [typeof(string)], "LOWER({0})"));
        SqlFunctionMap.Add(ToUpper, new FunctionMap(true, [typeof(string)], "UPPER({0})"));
        SqlFunctionMap.Add(ToProper, new FunctionMap(true, [typeof(string)], "INITCAP({0})"));
        SqlFunctionMap.Add(Trim, new FunctionMap(true, [typeof(string)], "TRIM({0})"));
        SqlFunctionMap.Add(TrimStart, new FunctionMap(true, [typeof(string)], "LTRIM({0})"));
        SqlFunctionMap.Add(TrimEnd, new FunctionMap(true, [typeof(string)], "RTRIM({0})"));
        SqlFunctionMap.Add(IsNull, new FunctionMap(true, [typeof(string)], "CASE WHEN {0} IS NULL THEN TRUE ELSE FALSE END"));
        SqlFunctionMap.Add(IsNotNull, new FunctionMap(true, [typeof(string)], "CASE WHEN {0} is not NULL THEN TRUE ELSE FALSE END"));
        // Empty text counts the same as NULL here, because LENGTH({0}) = 0 also gives TRUE.
        SqlFunctionMap.Add(IsNullOrEmpty, new FunctionMap(true, [typeof(string)], "CASE WHEN {0} IS NULL OR LENGTH({0}) = 0 THEN TRUE ELSE FALSE END"));
        // The escaped '.' matches only a decimal point, and equal lengths require the first match to
        // cover the whole input.
        SqlFunctionMap.Add(IsNumeric, new FunctionMap(true, [typeof(string)], "CASE WHEN LENGTH(REGEXP_SUBSTR({0},  '[0-9]+\\.[0-9]+|[0-9]+' )) = LENGTH({0}) THEN TRUE ELSE FALSE END"));
        // {0} is placed directly after WHEN, so it must render as a SQL condition.
        SqlFunctionMap.Add(If, new FunctionMap(true, [typeof(object), typeof(object), typeof(object)], "CASE WHEN {0} THEN {1} ELSE {2} END"));
        // The first run of digits must cover the whole input. "12a" yields "12", and 2 ≠ 3 gives
        // FALSE. "-5" yields "5", so a sign gives FALSE too.
        SqlFunctionMap.Add(IsInteger, new FunctionMap(true, [typeof(string)], "CASE WHEN LENGTH(REGEXP_SUBSTR({0},  '[0-9]+' )) = LENGTH({0}) THEN TRUE ELSE FALSE END"));

        // All three numeric conversions use the same to_number template; only the listed parameter
        // type differs.
        SqlFunctionMap.Add(ToDecimal,
            new FunctionMap(true, new System.Type[] { typeof(decimal) }, "to_number({0})"));
        SqlFunctionMap.Add(ToInteger,
            new FunctionMap(true, new System.Type[] { typeof(string) }, "to_number({0})"));
        SqlFunctionMap.Add(ToReal,
            new FunctionMap(true, new System.Type[] { typeof(float) }, "to_number({0})"));
        // The second ToString1 entry passes {1} as the TO_CHAR format pattern.
        SqlFunctionMap.Add(ToString1,
            new FunctionMap(true, new System.Type[] { typeof(string) }, "TO_CHAR({0})"));
        SqlFunctionMap.Add(ToString1,
            new FunctionMap(true, new System.Type[] { typeof(string), typeof(string) },
                "TO_CHAR({0},{1})"));
        SqlFunctionMap.Add(Coalesce, new FunctionMap(true, [typeof(string), typeof(string)], "COALESCE ({0},{1})"));
        // The one-argument Round entries below round to 0 decimal places.
        SqlFunctionMap.Add(Round, new FunctionMap(true, [typeof(double), typeof(long)], "ROUND({0},{1})"));
        SqlFunctionMap.Add(Round, new FunctionMap(true, [typeof(decimal), typeof(long)], "ROUND({0},{1})"));
        SqlFunctionMap.Add(Round, new FunctionMap(true, [typeof(double)], "ROUND({0},0)"));
        SqlFunctionMap.Add(Round, new FunctionMap(true, [typeof(decimal)], "ROUND({0},0)"));
        // When either operand is NULL the comparison is not true, so the ELSE branch returns {1}.
        // Max(NULL, 5) gives 5, but Max(5, NULL) gives NULL. Min below has the same shape using <.
        SqlFunctionMap.Add(Max, new FunctionMap(true, [typeof(long), typeof(long)], "CASE WHEN {0}>{1} THEN {0} ELSE {1} END"));
        SqlFunctionMap.Add(Max, new FunctionMap(true, [typeof(double), typeof(double)], "CASE WHEN {0}>{1} THEN {0} ELSE {1} END"));
        SqlFunctionMap.Add(Max, new FunctionMap(true, [typeof(decimal), typeof(decimal)], "CASE WHEN {0}>{1} THEN {0} ELSE {1} END"));
        SqlFunctionMap.Add(Max, new FunctionMap(true, [typeof(DateTime), typeof(DateTime)], "CASE WHEN {0}>{1} THEN {0} ELSE {1} END"));
        SqlFunctionMap.Add(Min, new FunctionMap(true, [typeof(long), typeof(long)], "CASE WHEN {0}<{1} THEN {0} ELSE {1} END"));
        SqlFunctionMap.Add(Min, new FunctionMap(true, [typeof(double), typeof(double)], "CASE WHEN {0}<{1} THEN {0} ELSE {1} END"));
        SqlFunctionMap.Add(Min, new FunctionMap(true, [typeof(decimal), typeof(decimal)], "CASE WHEN {0}<{1} THEN {0} ELSE {1} END"));
        SqlFunctionMap.Add(Min, new FunctionMap(true, [typeof(DateTime), typeof(DateTime)], "CASE WHEN {0}<{1} THEN {0} ELSE {1} END"));
        SqlFunctionMap.Add(Abs, new FunctionMap(true, [typeof(double)], "ABS({0})"));
        SqlFunctionMap.Add(Abs, new FunctionMap(true, [typeof(decimal)], "ABS({0})"));
        SqlFunctionMap.Add(Floor, new FunctionMap(true, [typeof(double)], "FLOOR({0})"));
        SqlFunctionMap.Add(Floor, new FunctionMap(true, [typeof(decimal)], "FLOOR({0})"));
        SqlFunctionMap.Add(Ceiling, new FunctionMap(true, [typeof(double)], "CEILING({0})"));
        SqlFunctionMap.Add(Ceiling, new FunctionMap(true, [typeof(decimal)], "CEILING({0})"));
        SqlFunctionMap.Add(Pow, new FunctionMap(true, [typeof(double), typeof(double)], "POWER({0},{1})"));
        // RANDOM() lies in [0, 1), so the scaled value lies in [{0}, {1}+1). FLOOR then yields an
        // integer from {0} to {1}: bounds 1 and 6 give 1 to 6.
        SqlFunctionMap.Add(RandomInt,
            new FunctionMap(true, new System.Type[] { typeof(long), typeof(long) },
                " FLOOR(RANDOM() * ({1} - {0} + 1) + {0})"));
        // The ::date cast drops the time of day before {1} whole days are added.
        SqlFunctionMap.Add(AddDays, new FunctionMap(true, [typeof(DateTime), typeof(long)], "{0}::date + {1}"));
        SqlFunctionMap.Add(AddMonths, new FunctionMap(true, [typeof(DateTime), typeof(long)], "ADD_MONTHS({0}, {1})"));
        // Years are turned into months, so AddYears shares ADD_MONTHS handling with AddMonths.
        SqlFunctionMap.Add(AddYears, new FunctionMap(true, [typeof(DateTime), typeof(long)], "ADD_MONTHS({0}, {1} * 12)"));
        // {2} picks the unit. Codes 1 to 4 give year, month, week and day on ::date values. Codes
        // 5 to 7 give hour, minute and second on full values. Any other code returns the date
        // subtraction {0}::date - {1}::date.
        SqlFunctionMap.Add(Age, new FunctionMap(true, [typeof(DateTime), typeof(DateTime), typeof(long)], "case when {2}=1 then DATEDIFF( year, {0}::date, {1}::date ) " +
                                                                                                                                                "when {2}=2 then DATEDIFF( month, {0}::date, {1}::date )  " +
                                                                                                                                                "when {2}=3 then DATEDIFF( week, {0}::date, {1}::date ) " +
                                                                                                                                                "when {2}=4 then DATEDIFF( day, {0}::date, {1}::date ) " +
                                                                                                                                                "when {2}=5 then DATEDIFF( hour, {0}, {1} ) " +
                                                                                                                                                "when {2}=6 then DATEDIFF( minute, {0}, {1} ) " +
                                                                                                                                                "when {2}=7 then DATEDIFF( second, {0}, {1} ) " +
                                                                                                                                                "else {0}::date - {1}::date end"));
        // {0} is cast to time and turned into seconds since midnight: '01:02:03' gives
        // 3600+120+3=3723.
        SqlFunctionMap.Add(CharToSecond, new FunctionMap(true, [typeof(string)], "(HOUR({0}::time)*3600)+(MINUTE ({0}::time) * 60)+(SECOND ({0}::time))"));
        // The day, month and year differences cast both sides to date, so the time of day is
        // ignored. The hour difference keeps full values.
        SqlFunctionMap.Add(DateDifferenceDays, new FunctionMap(true, [typeof(DateTime), typeof(DateTime)], "DATEDIFF( day, {0}::date, {1}::date )"));
        SqlFunctionMap.Add(DateDifferenceHours, new FunctionMap(true, [typeof(DateTime), typeof(DateTime)], "DATEDIFF( hour, {0}, {1} )"));
        SqlFunctionMap.Add(DateDifferenceMonths, new FunctionMap(true, [typeof(DateTime), typeof(DateTime)], "DATEDIFF( month, {0}::date, {1}::date )"));
        SqlFunctionMap.Add(DateDifferenceYears, new FunctionMap(true, [typeof(DateTime), typeof(DateTime)], "DATEDIFF( year, {0}::date, {1}::date )"));
        SqlFunctionMap.Add(DatePart, new FunctionMap(true, [typeof(DateTime)], "DATE({0})"));
        // The result is eight characters of text, not a number.
        SqlFunctionMap.Add(DateToIntegerYYYYMMDD, new FunctionMap(true, [typeof(DateTime)], "TO_CHAR({0}::date, 'YYYYMMdd')"));
    }

    /// <summary>
    /// Only an Integer target is handled here. The expression is wrapped as NULLIF with a 0
    /// constant, so 0 becomes NULL and 7 stays 7. Any other target goes to the base conversion.
    /// </summary>
    public override SqlExpression Convert(SqlExpression expression, DataType current, DataType target)
    {
        switch (target)
        {
            case DataType.Integer:
                {
                    return new SqlFunction { Name = "NULLIF", Parameters = { expression, new SqlConstant(0, DataType.Unknown) } };
                }
        }

        return base.Convert(expression, current, target);
    }

    /// <summary>
    /// Wraps the expression in TO_CHAR with the pattern YYYYMMDD, giving year, month and day as
    /// eight-digit text.
    /// </summary>
    public override SqlExpression DateToyyyymmdd(SqlExpression expression)
    {
        return new SqlFunction("TO_CHAR", expression, new SqlConstant("YYYYMMDD", DataType.Unknown));
    }

    /// <summary>
    /// HH24 uses a 24-hour clock, so 13:05:09 is formatted as "130509".
    /// </summary>
    public override SqlExpression TimeTohhmmss(SqlExpression time)
    {
        return new SqlFunction("TO_CHAR", time, new SqlConstant("HH24MISS", DataType.Unknown));
    }

    #endregion
}
