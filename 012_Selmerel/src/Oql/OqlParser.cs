/*
 * Builds an OQL parser on the Grammatica recursive-descent runtime by registering its grammar in
 * code as production patterns. Each constructor passes the reader, and optionally an OqlAnalyzer,
 * to the base parser and then calls CreatePatterns, so every instance holds its own pattern table
 * before it parses anything. The base obtains its tokenizer through NewTokenizer, so the
 * OqlTokenizer reads the same reader. CreatePatterns adds one ProductionPattern per rule, each
 * with one or more alternatives that list token ids (1xxx) and production ids (2xxx, 3001) with a
 * minimum and maximum count, where a maximum of -1 means unbounded. A pattern may name an id that
 * is added later, because the runtime resolves references when it prepares for the first parse.
 */
using System.Collections.Generic;
using System.IO;
using PerCederberg.Grammatica.Runtime;

namespace Selmerel.Oql
{
	// Class declaration
	/// <summary>
	/// This class represents a OQL source code parser.  It reads
	/// source code from a text string or file and creates a parse
	/// tree according to the OQL language rules.
	/// </summary>
	public class OqlParser : RecursiveDescentParser
	{
		/// <summary>
		/// An enumeration with the generated production pattern
		/// node type ids. These ids are used to reference the node
		/// type definitions in the production patterns.
		/// </summary>
		private enum SynteticPatterns {
			/// <summary>
			/// Synthetic ids start at 3001, above the named productions 2001 to 2048 and the 1xxx
			/// token ids, so a sub-production id never clashes with a rule or token id.
			/// </summary>
			SUBPRODUCTION_1 = 3001
		};

		// Constructors
		/// <summary>
		/// Creates a new parser for the specified input stream.
		/// </summary>
		/// <param name='input'>The input stream to read from.
		/// </param>
		///
		public OqlParser(TextReader input) : base(input)
		{
			// The patterns must be registered before any parse call; without this the parser would
			// have no rules to match against.
			CreatePatterns();
		}

		/// <summary>
		/// Creates a new parser for the specified input stream and
		/// analyzer. The parse tree will be built as the input is parsed,
		/// to improve performance.
		/// </summary>
		/// <param name='input'>The input stream to read from.
		/// </param>
		/// <param name='analyzer'>The token stream analyzer to used.
		/// </param>
		///
		public OqlParser(TextReader input, OqlAnalyzer analyzer)
			: base(input, analyzer)
		{
			// Registers the same pattern table as the other constructor; the analyzer changes what
			// is done with nodes as they are built, not which input is accepted.
			CreatePatterns();
		}

        /// <summary>
        /// Supplies the tokenizer the base parser reads from, so every token id used in
        /// CreatePatterns must match the ids that OqlTokenizer produces, or no pattern would match.
        /// </summary>
        protected override Tokenizer NewTokenizer(TextReader input)  {
            return new OqlTokenizer(input);
        }

        // Pattern creation methods
		private void CreatePatterns()
		{
			// Reused for every rule: each ProductionPattern is built completely and handed to
			// AddPattern before the variable moves on to the next one.
			ProductionPattern pattern;
			// A fresh alternative is created for each branch; reusing one would append elements to
			// a branch already attached to a pattern.
			ProductionPatternAlternative alt;

			// Create production pattern 2001: OQLStatement
			pattern = new ProductionPattern(2001, "OQLStatement");
			// Added first, OQLStatement becomes the start pattern: one Statement followed by
			// exactly one token 1017.
			alt = new ProductionPatternAlternative();
			alt.AddProduction(2002, 1, 1);
			alt.AddToken(1017, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2002: Statement
			pattern = new ProductionPattern(2002, "Statement");
			// Five alternatives, one per statement kind, each starting with a different token
			// (1031 through SelectClause, then 1052, 1050, 1053 and 1051), so the first token
			// alone selects the branch.
			alt = new ProductionPatternAlternative();
			alt.AddProduction(2003, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddProduction(2036, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddProduction(2042, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddProduction(2043, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddProduction(2041, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2003: Query
			pattern = new ProductionPattern(2003, "Query");
			// SelectClause is required and the four clauses after it are optional, but they must
			// come in the listed order: FromClause, WhereClause, GroupBy (2008), then OrderBy
			// (2007). An OrderBy placed before a GroupBy leaves tokens where 1017 is expected, so
			// the parse fails.
			alt = new ProductionPatternAlternative();
			alt.AddProduction(2004, 1, 1);
			alt.AddProduction(2005, 0, 1);
			alt.AddProduction(2006, 0, 1);
			alt.AddProduction(2008, 0, 1);
			alt.AddProduction(2007, 0, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2004: SelectClause
			pattern = new ProductionPattern(2004, "SelectClause");
			// All four alternatives begin with token 1031, so the parser must look at the second
			// token to choose: 1022 or the start of an Element picks this branch, 1013 the next,
			// 1027 the third and 1058 the last.
			alt = new ProductionPatternAlternative();
			alt.AddToken(1031, 1, 1);
			alt.AddToken(1022, 0, 1);
			alt.AddProduction(2009, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddToken(1031, 1, 1);
			alt.AddToken(1013, 1, 1);
			pattern.AddAlternative(alt);
            // A fixed run of five tokens, 1031 1027 1011 1013 1012, with no element list.
            alt = new ProductionPatternAlternative();
            alt.AddToken(1031, 1, 1);
            alt.AddToken(1027, 1, 1);
            alt.AddToken(1011, 1, 1);
            alt.AddToken(1013, 1, 1);
            alt.AddToken(1012, 1, 1);
            pattern.AddAlternative(alt);
            alt = new ProductionPatternAlternative();
			alt.AddToken(1031, 1, 1);
			alt.AddToken(1058, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2005: FromClause
			pattern = new ProductionPattern(2005, "FromClause");
			// FromClause takes a single Identifier after token 1023; unlike Elements, it accepts
			// no list.
			alt = new ProductionPatternAlternative();
			alt.AddToken(1023, 1, 1);
			alt.AddProduction(2011, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2006: WhereClause
			pattern = new ProductionPattern(2006, "WhereClause");
			alt = new ProductionPatternAlternative();
			// One Expression after token 1034; Delete, Update and Upsert reuse this pattern for
			// their filters.
			alt.AddToken(1034, 1, 1);
			alt.AddProduction(2020, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2007: OrderBy
			pattern = new ProductionPattern(2007, "OrderBy");
			// OrderBy and GroupBy share token 1030 in second place and differ only in their first
			// token, 1028 versus 1029.
			alt = new ProductionPatternAlternative();
			alt.AddToken(1028, 1, 1);
			alt.AddToken(1030, 1, 1);
			alt.AddProduction(2014, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2008: GroupBy
			pattern = new ProductionPattern(2008, "GroupBy");
			alt = new ProductionPatternAlternative();
			alt.AddToken(1029, 1, 1);
			alt.AddToken(1030, 1, 1);
			alt.AddProduction(2018, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2009: Elements
			pattern = new ProductionPattern(2009, "Elements");
			// One Element, then any number of RestElements, each a token 1016 plus another
			// Element; for Element 1016 Element 1016 Element the node gets one Element child and
			// two RestElements children.
			alt = new ProductionPatternAlternative();
			alt.AddProduction(2013, 1, 1);
			alt.AddProduction(2010, 0, -1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2010: RestElements
			pattern = new ProductionPattern(2010, "RestElements");
			alt = new ProductionPatternAlternative();
			alt.AddToken(1016, 1, 1);
			alt.AddProduction(2013, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2011: Identifier
			pattern = new ProductionPattern(2011, "Identifier");
			// A token 1059 followed by any number of (1018, 1059) pairs, so 1059 1018 1059 1018
			// 1059 is one Identifier node with two RestIdentifier children.
			alt = new ProductionPatternAlternative();
			alt.AddToken(1059, 1, 1);
			alt.AddProduction(2012, 0, -1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2012: RestIdentifier
			pattern = new ProductionPattern(2012, "RestIdentifier");
			alt = new ProductionPatternAlternative();
			alt.AddToken(1018, 1, 1);
			alt.AddToken(1059, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2013: Element
			pattern = new ProductionPattern(2013, "Element");
			// The two branches never share a first token, since Identifier starts with 1059 and
			// Value with an Atom token or 1057, so a select list can mix names and values.
			alt = new ProductionPatternAlternative();
			alt.AddProduction(2011, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddProduction(2038, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2014: OrderIdentifiers
			pattern = new ProductionPattern(2014, "OrderIdentifiers");
			alt = new ProductionPatternAlternative();
			// Each OrderIdentifier carries its own optional OrderType, so in Identifier 1025 1016
			// Identifier the first item has an OrderType and the second has none.
			alt.AddProduction(2016, 1, 1);
			alt.AddProduction(2015, 0, -1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2015: RestOrderIdentifier
			pattern = new ProductionPattern(2015, "RestOrderIdentifier");
			alt = new ProductionPatternAlternative();
			alt.AddToken(1016, 1, 1);
			alt.AddProduction(2016, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2016: OrderIdentifier
			pattern = new ProductionPattern(2016, "OrderIdentifier");
			alt = new ProductionPatternAlternative();
			alt.AddProduction(2011, 1, 1);
			alt.AddProduction(2017, 0, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2017: OrderType
			pattern = new ProductionPattern(2017, "OrderType");
			// Exactly one of the tokens 1025 or 1026.
			alt = new ProductionPatternAlternative();
			alt.AddToken(1025, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddToken(1026, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2018: GroupIdentifiers
			pattern = new ProductionPattern(2018, "GroupIdentifiers");
			alt = new ProductionPatternAlternative();
			// Same list shape as OrderIdentifiers but with bare Identifiers, so GroupBy items
			// cannot take an OrderType.
			alt.AddProduction(2011, 1, 1);
			alt.AddProduction(2019, 0, -1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2019: RestGroupIdentifier
			pattern = new ProductionPattern(2019, "RestGroupIdentifier");
			alt = new ProductionPatternAlternative();
			alt.AddToken(1016, 1, 1);
			alt.AddProduction(2011, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2020: Expression
			pattern = new ProductionPattern(2020, "Expression");
			alt = new ProductionPatternAlternative();
			// Expression is only an OrCondition; WhereClause and the bracketed Condition branch
			// both enter the expression grammar through it.
			alt.AddProduction(2021, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2021: OrCondition
			pattern = new ProductionPattern(2021, "OrCondition");
			alt = new ProductionPatternAlternative();
			// Precedence comes from nesting: OrCondition is a chain of AndConditions split by
			// 1002, and each AndCondition is a chain of Conditions split by 1001, so 1001 binds
			// tighter. For A 1002 B 1001 C the tree is OrCondition[AndCondition[A],
			// RestOrCondition[1002, AndCondition[B, RestAndCondition[1001, C]]]].
			alt.AddProduction(2023, 1, 1);
			alt.AddProduction(2022, 0, -1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2022: RestOrCondition
			pattern = new ProductionPattern(2022, "RestOrCondition");
			alt = new ProductionPatternAlternative();
			alt.AddToken(1002, 1, 1);
			alt.AddProduction(2023, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2023: AndCondition
			pattern = new ProductionPattern(2023, "AndCondition");
			alt = new ProductionPatternAlternative();
			alt.AddProduction(2025, 1, 1);
			alt.AddProduction(2024, 0, -1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2024: RestAndCondition
			pattern = new ProductionPattern(2024, "RestAndCondition");
			alt = new ProductionPatternAlternative();
			// Token 1001 also appears inside the fifth RestCondition branch; there it is consumed
			// as part of that one Condition before this rule can see it.
			alt.AddToken(1001, 1, 1);
			alt.AddProduction(2025, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2025: Condition
			pattern = new ProductionPattern(2025, "Condition");
			alt = new ProductionPatternAlternative();
			// A condition starts with an identifier on the left, or is a parenthesised
			// sub-expression. A literal on the left is not part of this grammar.
			alt.AddProduction(2011, 1, 1);
			alt.AddProduction(2029, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			// The bracketed branch starts with 1011 and the first branch with 1059, so one token
			// of look-ahead picks the branch; the nested Expression allows any depth, such as 1011
			// 1011 Condition 1012 1012.
			alt.AddToken(1011, 1, 1);
			alt.AddProduction(2020, 1, 1);
			alt.AddToken(1012, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2026: InList
			pattern = new ProductionPattern(2026, "InList");
			alt = new ProductionPatternAlternative();
			// At least one Atom must sit between 1011 and 1012, because List requires one; an
			// empty pair of brackets does not match.
			alt.AddToken(1011, 1, 1);
			alt.AddProduction(2027, 1, 1);
			alt.AddToken(1012, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2027: List
			pattern = new ProductionPattern(2027, "List");
			alt = new ProductionPatternAlternative();
			// One Atom, then any number of RestList entries, each a 1016 and another Atom, the
			// same shape as Elements.
			alt.AddProduction(2030, 1, 1);
			alt.AddProduction(2028, 0, -1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2028: RestList
			pattern = new ProductionPattern(2028, "RestList");
			alt = new ProductionPatternAlternative();
			alt.AddToken(1016, 1, 1);
			alt.AddProduction(2030, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2029: RestCondition
			pattern = new ProductionPattern(2029, "RestCondition");
			alt = new ProductionPatternAlternative();
			// Tokens 1014 and 1015 each take a single Atom on the right; an Identifier is not an
			// Atom, so a name cannot stand on the right-hand side.
			alt.AddToken(1014, 1, 1);
			alt.AddProduction(2030, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddToken(1015, 1, 1);
			alt.AddProduction(2030, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			// Three branches (this one, the fifth and the sixth) may open with the optional token
			// 1003, so on seeing 1003 the parser looks one token further, to 1021, 1036 or 1035,
			// to choose.
			alt.AddToken(1003, 0, 1);
			alt.AddToken(1021, 1, 1);
			alt.AddProduction(2030, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			// Here the optional 1003 comes after 1033 rather than before it as in the other
			// branches.
			alt.AddToken(1033, 1, 1);
			alt.AddToken(1003, 0, 1);
			alt.AddProduction(2030, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			// Two Atoms joined by 1001; for Identifier 1036 1009 1001 1009 the whole run is one
			// Condition, and only a further 1001 after it starts a RestAndCondition.
			alt.AddToken(1003, 0, 1);
			alt.AddToken(1036, 1, 1);
			alt.AddProduction(2030, 1, 1);
			alt.AddToken(1001, 1, 1);
			alt.AddProduction(2030, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddToken(1003, 0, 1);
			// Optional 1003, then 1035 followed by a bracketed InList.
			alt.AddToken(1035, 1, 1);
			alt.AddProduction(2026, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			// This branch and the next both start with 1037, so the second token decides:
			// TimePeriod begins with a TimeUnit token (1038 to 1042), TimePeriod2 with a
			// TimePeriodDay token (1047 to 1049) or a TimePeriodTense token (1043 to 1045).
			alt.AddToken(1037, 1, 1);
			alt.AddProduction(2031, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddToken(1037, 1, 1);
			alt.AddProduction(2035, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2030: Atom
			pattern = new ProductionPattern(2030, "Atom");
			alt = new ProductionPatternAlternative();
			// An Atom is a single token, one of 1009, 1010, 1006 or 1032; Value, List and the
			// comparison branches all reuse it.
			alt.AddToken(1009, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddToken(1010, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddToken(1006, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddToken(1032, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2031: TimePeriod
			pattern = new ProductionPattern(2031, "TimePeriod");
			alt = new ProductionPatternAlternative();
			// A TimeUnit, then one or two 1009 tokens inside 1011 and 1012, as in TimeUnit 1011
			// 1009 1012 or TimeUnit 1011 1009 1016 1009 1012; the optional second number is the
			// synthetic pattern 3001.
			alt.AddProduction(2032, 1, 1);
			alt.AddToken(1011, 1, 1);
			alt.AddToken(1009, 1, 1);
			alt.AddProduction(3001, 0, 1);
			alt.AddToken(1012, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2032: TimeUnit
			pattern = new ProductionPattern(2032, "TimeUnit");
			// Five single-token alternatives, 1038 to 1042; TimePeriod and TimePeriod2 both use
			// them.
			alt = new ProductionPatternAlternative();
			alt.AddToken(1038, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddToken(1039, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddToken(1040, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddToken(1041, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddToken(1042, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2033: TimePeriodTense
			pattern = new ProductionPattern(2033, "TimePeriodTense");
			alt = new ProductionPatternAlternative();
			alt.AddToken(1043, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddToken(1044, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddToken(1045, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2034: TimePeriodDay
			pattern = new ProductionPattern(2034, "TimePeriodDay");
			alt = new ProductionPatternAlternative();
			alt.AddToken(1049, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddToken(1047, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddToken(1048, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2035: TimePeriod2
			pattern = new ProductionPattern(2035, "TimePeriod2");
			alt = new ProductionPatternAlternative();
			// Either a lone TimePeriodDay, or a TimePeriodTense, an optional 1009, an optional
			// 1046 and a required TimeUnit; both 1043 1009 1038 and 1043 1038 match the second
			// branch.
			alt.AddProduction(2034, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddProduction(2033, 1, 1);
			alt.AddToken(1009, 0, 1);
			alt.AddToken(1046, 0, 1);
			alt.AddProduction(2032, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2036: InsertStatement
			pattern = new ProductionPattern(2036, "InsertStatement");
			alt = new ProductionPatternAlternative();
			// Token 1052, an optional 1055, the target Identifier, then the bracketed name and
			// value lists.
			alt.AddToken(1052, 1, 1);
			alt.AddToken(1055, 0, 1);
			alt.AddProduction(2011, 1, 1);
			alt.AddProduction(2037, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2037: IdentifierValueList
			pattern = new ProductionPattern(2037, "IdentifierValueList");
			alt = new ProductionPatternAlternative();
			// Each list sits in its own 1011 and 1012 brackets, with 1054 between them. The
			// grammar does not tie their lengths together, so two names with three values still
			// parse.
			alt.AddToken(1011, 1, 1);
			alt.AddProduction(2047, 1, 1);
			alt.AddToken(1012, 1, 1);
			alt.AddToken(1054, 1, 1);
			alt.AddToken(1011, 1, 1);
			alt.AddProduction(2039, 1, 1);
			alt.AddToken(1012, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2038: Value
			pattern = new ProductionPattern(2038, "Value");
			// A Value is either an Atom or the single token 1057, which no Atom branch uses.
			alt = new ProductionPatternAlternative();
			alt.AddProduction(2030, 1, 1);
			pattern.AddAlternative(alt);
			alt = new ProductionPatternAlternative();
			alt.AddToken(1057, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2039: ValueList
			pattern = new ProductionPattern(2039, "ValueList");
			alt = new ProductionPatternAlternative();
			alt.AddProduction(2038, 1, 1);
			alt.AddProduction(2040, 0, -1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2040: RestValue
			pattern = new ProductionPattern(2040, "RestValue");
			alt = new ProductionPatternAlternative();
			alt.AddToken(1016, 1, 1);
			alt.AddProduction(2038, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2041: DeleteStatement
			pattern = new ProductionPattern(2041, "DeleteStatement");
			alt = new ProductionPatternAlternative();
			// Optional 1023 after 1051, then one Identifier; WhereClause has a minimum of zero, so
			// input without a filter is accepted.
			alt.AddToken(1051, 1, 1);
			alt.AddToken(1023, 0, 1);
			alt.AddProduction(2011, 1, 1);
			alt.AddProduction(2006, 0, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2042: UpdateStatement
			pattern = new ProductionPattern(2042, "UpdateStatement");
			alt = new ProductionPatternAlternative();
			// Token 1050, the target Identifier, the assignments, then an optional WhereClause.
			alt.AddToken(1050, 1, 1);
			alt.AddProduction(2011, 1, 1);
			alt.AddProduction(2044, 1, 1);
			alt.AddProduction(2006, 0, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2043: UpsertStatement
			pattern = new ProductionPattern(2043, "UpsertStatement");
			alt = new ProductionPatternAlternative();
			// Same shape as UpdateStatement except that WhereClause has a minimum of one, so input
			// without it fails to parse.
			alt.AddToken(1053, 1, 1);
			alt.AddProduction(2011, 1, 1);
			alt.AddProduction(2044, 1, 1);
			alt.AddProduction(2006, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2044: SetNameValues
			pattern = new ProductionPattern(2044, "SetNameValues");
			alt = new ProductionPatternAlternative();
			// Token 1056, then one or more SetNameValue items separated by 1016.
			alt.AddToken(1056, 1, 1);
			alt.AddProduction(2046, 1, 1);
			alt.AddProduction(2045, 0, -1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2045: RestSetNameValue
			pattern = new ProductionPattern(2045, "RestSetNameValue");
			alt = new ProductionPatternAlternative();
			alt.AddToken(1016, 1, 1);
			alt.AddProduction(2046, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2046: SetNameValue
			pattern = new ProductionPattern(2046, "SetNameValue");
			alt = new ProductionPatternAlternative();
			// An Identifier, token 1015, then one Value, which may be an Atom or token 1057.
			alt.AddProduction(2011, 1, 1);
			alt.AddToken(1015, 1, 1);
			alt.AddProduction(2038, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2047: NameList
			pattern = new ProductionPattern(2047, "NameList");
			alt = new ProductionPatternAlternative();
			// One or more Identifiers separated by 1016, the names half of IdentifierValueList.
			alt.AddProduction(2011, 1, 1);
			alt.AddProduction(2048, 0, -1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 2048: RestNames
			pattern = new ProductionPattern(2048, "RestNames");
			alt = new ProductionPatternAlternative();
			alt.AddToken(1016, 1, 1);
			alt.AddProduction(2011, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);

			// Create production pattern 3001: Sub-production 1
			pattern = new ProductionPattern(3001, "Subproduction1");
			// Being synthetic, this pattern gets no node of its own: the runtime places its 1016
			// and 1009 tokens directly under the TimePeriod node, so code walking the tree sees
			// them as TimePeriod children.
			pattern.Synthetic = true;
			alt = new ProductionPatternAlternative();
			alt.AddToken(1016, 1, 1);
			alt.AddToken(1009, 1, 1);
			pattern.AddAlternative(alt);
			AddPattern(pattern);
		}
	}
}
