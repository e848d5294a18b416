/*
 * Holds the lexer's fixed lookup tables and the extension methods that classify tokens with them.
 * There are keyword tables looked up by text, an operator table looked up by character code, and
 * small kind sets that the Is* methods test for membership. The Get* converters map a token kind
 * to an operator type, data type or editor style, and throw LangException tagged LexicalAnalysis
 * when the kind has no mapping. Static fields initialize in textual order, and KindToStyleMap is
 * built from tables declared above it.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using static Selmerel.Parser.LexerTokenKind;

namespace Selmerel.Parser
{
	/// <summary>
	/// All state here is static and read-only after type initialization, so the helpers can be
	/// called from anywhere without setup.
	/// </summary>
	public static class LexerHelpers
	{
		/// <summary>
		/// These six relational kinds feed IsComparison and the style map, and each one also has a
		/// case in GetBinaryOpType.
		/// </summary>
		public static LexerTokenKind[] ComparisonTokens = [Equal, LessThan, LessThanOrEqual, GreaterThan, GreaterThanOrEqual, NotEqual];
		/// <summary>
		/// Not, the keyword kind, is listed here, while NotOp, the kind GetUnaryOpType accepts, is
		/// not.
		/// </summary>
		private static readonly LexerTokenKind[] BadExpressionStartTokens = [None, CloseBrace, CloseParen, CloseBracket, And, Or, Not, Is, Like, OpenBrace, Dollar, Dot, Semicolon, Colon, Comma, Eof];
		/// <summary>
		/// The four paren and bracket kinds that also come from Operators end up styled as
		/// Enclosures, because this set is applied after Operators in BuildKindToStyle.
		/// </summary>
		private static readonly LexerTokenKind[] EnclosureTokens = [OpenParen, CloseParen, OpenBrace, CloseBrace, OpenBracket, CloseBracket];
		private static readonly LexerTokenKind[] BadIntellisenseTokens = [Identifier, StringLiteral, Integer];
		/// <summary>
		/// None of these kinds has an entry in KindToStyleMap, so GetTokenStyle returns
		/// TokenStyle.Default for them.
		/// </summary>
		public static readonly LexerTokenKind[] InvalidTokens =
		[
			InvalidToken,
			UnterminatedStringLiteral,
			InvalidCharacter,
			IdentifierWithMissingCloseBrace,
			EmptyBraces,
			IdentifierTooLong,
			NumericLiteralTooLong,
			StringLiteralTooLong,
			InvalidEscapeCharacter,
			EmptyBrackets,
			UnterminatedInterpolatedParameter,
			CloseBracketWithNoMatchingOpenBrace
		];
		/// <summary>
		/// Multiplicative and additive kinds are kept in separate sets, and every kind in either
		/// set has a case in GetBinaryOpType.
		/// </summary>
		public static readonly LexerTokenKind[] MultiplicativeTokens = [Asterisk, Divide, Modulo];
		public static readonly LexerTokenKind[] AdditiveTokens = [Plus, Minus];
		/// <summary>
		/// Negation here is NotOp, not the keyword kind Not, matching GetUnaryOpType.
		/// </summary>
		private static readonly LexerTokenKind[] UnaryOperatorTokens = [Minus, Plus, NotOp];
		/// <summary>
		/// Untyped Null is included alongside the five typed null kinds.
		/// </summary>
		private static readonly LexerTokenKind[] NullLiterals = [Null, Null_integer, Null_real, Null_boolean, Null_date, Null_string];
		private static readonly LexerTokenKind[] BooleanLiterals = [True, False];
		/// <summary>
		/// Only the keys are read, through IsValidIdentifier, so the values just repeat them.
		/// </summary>
		private static readonly Dictionary<LexerTokenKind, LexerTokenKind> ValidIdentifiers = new()
		{
			{ Select, Select },
			{ Where, Where },
			{ Order, Order },
			{ Group, Group },
			{ By, By },
			{ Ascending, Ascending },
			{ Descending, Descending }
		};

		/// <summary>
		/// Lookup ignores case, so "READ", "Read" and "read" all give Read.
		/// </summary>
		public static readonly IReadOnlyDictionary<string, LexerTokenKind> AtlKeywords = new Dictionary<string, LexerTokenKind>(StringComparer.OrdinalIgnoreCase)
		{
			{ "read", Read },
			{ "data", Data },
			{ "join", Join },
			{ "merge", Merge },
			{ "file", LexerTokenKind.File },
			{ "worksheet", Worksheet },
			{ "schema", LexerTokenKind.Schema },
			{ "table", LexerTokenKind.Table },
			{ "into", Into },
			{ "on", On },
			{ "union", Union },
			{ "names", Names },
			{ "remaining", Remaining },
			{ "sequence", Sequence },
			{ "map", Map },
			{ "filter", Filter },
			{ "replace", Replace },
			{ "sort", Sort },
			{ "at", At },
			{ "aggregate", Aggregate },
			{ "subtotal", Subtotal },
			{ "column", Column },
			{ "columns", Columns },
			{ "add", Add },
			{ "header", Header },
			{ "type", LexerTokenKind.Type },
			{ "length", Length },
			{ "decimal", LexerTokenKind.Decimal },
			{ "move", Move },
			{ "rename", Rename },
			{ "split", Split },
			{ "count", Count },
			{ "compute", Compute },
			{ "delimiter", Delimiter },
			{ "with", With },
			{ "declare", Declare },
			{ "strings", Strings },
			{ "blanks", Blanks },
			{ "numerics", Numerics },
			{ "zero", Zero },
			{ "remove", Remove },
			{ "whitespaces", Whitespaces },
			{ "tabs", Tabs },
			{ "duplicate", Duplicate },
			{ "trim", Trim },
			{ "leading", Leading },
			{ "trailing", Trailing },
			{ "letters", Letters },
			{ "digits", Digits },
			{ "punctuations", Punctuations },
			{ "find", Find },
			{ "run", Run },
			{ "function", Function },
			{ "returning", Returning },
			{ "string", LexerTokenKind.String },
			{ "integer", IntegerTypeKeyword },
			{ "real", Real },
			{ "date", Date },
			{ "boolean", LexerTokenKind.Boolean },
			{ "timespan", LexerTokenKind.TimeSpan },
			{ "timestamp", TimeStamp },
			{ "except", Except },
			{ "parse", Parse },
			{ "to", To },
			{ "change", Change },
			{ "connection", Connection },
			{ "layout", Layout },
			{ "write", Write },
			{ "append", Append },
			{ "insert", Insert },
			{ "upsert", Upsert },
			{ "set", Set },
			{ "distinct", Distinct },
			{ "casesensitive", CaseSensitive },
			{ "avg", Avg },
			{ "min", Min },
			{ "max", Max },
			{ "sum", Sum },
			{ "stack", Stack },
			{ "unstack", Unstack },
			{ "keys", Keys },
			{ "groups", Groups },
			{ "create", Create },
			{ "truncate", Truncate },
			{ "match", Match },
			{ "matching", Matching },
			{ "all", LexerTokenKind.All },
			{ "value", Value },
			{ "zeros", Zeros },
			{ "aql", Aql },
			{ "use", Use },
			{ "dataset", Dataset },
			{ "left", Left },
			{ "right", Right },
			{ "outer", Outer },
			{ "inner", Inner },
			{ "full", Full },
			{ "source", Source },
			{ "sql", Sql },
			{ "csv", Csv },
			{ "delimited", Delimited },
			{ "delimiters", LexerTokenKind.Delimiters },
			{ "excel", Excel },
			{ "modify", Modify },
			{ "start", Start },
			{ "end", End },
			{ "before", Before },
			{ "after", After },
			{ "case", Case },
			{ "row", Row },
			{ "upper", Upper },
			{ "lower", Lower },
			{ "title", Title },
			{ "standarddeviation", StandardDeviation },
			{ "variance", Variance },
			{ "last", Last },
			{ "concatenate", Concatenate },
			{ "first", First },
			{ "characters", Characters },
			{ "lookup", LookUp },
			{ "route", Route },
			{ "default", Default },
			{ "for", For },
			{ "datetimewithoffset", DateTimeWithOffset },
			{ "bytearray", ByteArray },
			{ "base64", Base64 },
			{ "guid", LexerTokenKind.Guid },
			{ "image", Image },
			{ "key", Key },
			{ "pivot", Pivot },
			{ "input", Input },
			{ "output", Output },
			{ "values", Values },
			{ "validate", Validate },
			{ "record", Record },
			{ "log", Log },
			{ "description", Description },
			{ "message", Message },
			{ "severity", Severity },
			{ "error", Error },
			{ "errors", Errors },
			{ "warning", Warning },
			{ "warnings", Warnings },
			{ "limit", Limit },
			{ "driver", Driver },
			{ "address", Address },
			{ "line", Line },
			{ "breaks", Breaks },
			{ "index", LexerTokenKind.Index },
			{ "generate", Generate },
			{ "new", LexerTokenKind.New },
			{ "name", Name },
			{ "custom", Custom },
			{ "variable", Variable }
		};

		/// <summary>
		/// Lookup ignores case, and some kinds have two spellings, for example "asc" and
		/// "ascending" both give Ascending.
		/// </summary>
		public static readonly IReadOnlyDictionary<string, LexerTokenKind> Keywords = new Dictionary<string, LexerTokenKind>(StringComparer.OrdinalIgnoreCase)
		{
			{ "true", True },
			{ "false", False },
			{ "not", Not },
			{ "null", Null },
			{ "null_boolean", LexerTokenKind.Null_boolean },
			{ "null_integer", LexerTokenKind.Null_integer },
			{ "null_real", LexerTokenKind.Null_real },
			{ "null_date", LexerTokenKind.Null_date },
			{ "null_string", LexerTokenKind.Null_string },
			{ "and", And },
			{ "or", Or },
			{ "in", In },
			{ "select", Select },
			{ "from", From },
			{ "order", Order },
			{ "by", By },
			{ "where", Where },
			{ "asc", Ascending },
			{ "ascending", Ascending },
			{ "desc", Descending },
			{ "descending", Descending },
			{ "group", Group },
			{ "top", Top },
			{ "skip", Skip },
			{ "is", Is },
			{ "like", Like },
			{ "between", Between },
			{ "as", As },
		};
		/// <summary>
		/// These are the same eight kinds as NullLiterals plus BooleanLiterals.
		/// </summary>
		public static readonly LexerTokenKind[] ValueKeywords = [True, False, Null, Null_integer, Null_string, Null_boolean, Null_real, Null_date];
		/// <summary>
		/// DistinctBy is required because ToDictionary throws on duplicate keys, and Ascending and
		/// Descending each have two spellings. Only one spelling per kind survives, which does not
		/// matter to IsKeyword because it reads only the keys.
		/// </summary>
		private static readonly IReadOnlyDictionary<LexerTokenKind, string> KeywordsByKind =
			Keywords.DistinctBy(item => item.Value).ToDictionary(item => item.Value, item => item.Key);

		/// <summary>
		/// Keys are ints so that the int codes returned by TextReader.Read and Peek can be looked
		/// up directly, with char literals converting implicitly. Curly braces map to the Bracket
		/// kinds, and '&amp;' and '|' give the same And and Or kinds as the words "and" and "or".
		/// </summary>
		public static readonly IReadOnlyDictionary<int, LexerTokenKind> Operators = new Dictionary<int, LexerTokenKind>()
		{
			{ '=', Equal },
			{ '+', Plus },
			{ '-', Minus },
			{ '*', Asterisk },
			{ '/', Divide },
			{ '%', Modulo },
			{ '(', OpenParen },
			{ ')', CloseParen },
			{ '{', OpenBracket },
			{ '}', CloseBracket },
			{ '.', Dot },
			{ ',', Comma },
			{ ':', Colon },
			{ ';', Semicolon },
			{ '&', And },
			{ '|', Or }
		};
		/// <summary>
		/// This must stay below every table BuildKindToStyle reads; moved above them, those fields
		/// would still be null when it runs and type initialization would fail.
		/// </summary>
		public static readonly Dictionary<LexerTokenKind, TokenStyle> KindToStyleMap = BuildKindToStyle();
		/// <summary>
		/// Read only by StartsExpression.
		/// </summary>
		private static readonly LexerTokenKind[] ExpressionStartTokens = [Dot, OpenParen, CloseParen, Comma];

		private static Dictionary<LexerTokenKind, TokenStyle> BuildKindToStyle()
		{
			var dict = new Dictionary<LexerTokenKind, TokenStyle>();

			// Later calls overwrite earlier ones through the indexer, so call order decides the
			// style of a kind that sits in several groups. For example, OpenParen gets Operator
			// here and then Enclosures from EnclosureTokens.
			AddStyle(Operators.Values, TokenStyle.Operator);
			AddStyle(ComparisonTokens, TokenStyle.Operator);
			AddStyle(NullLiterals, TokenStyle.NullLiteral);
			AddStyle(new[] { Identifier }, TokenStyle.Identifier);
			AddStyle(new[] { Comment }, TokenStyle.Comment);
			AddStyle(EnclosureTokens, TokenStyle.Enclosures);
			AddStyle(new[] { Integer, Real }, TokenStyle.Number);
			AddStyle(new[] { StringLiteral }, TokenStyle.StringLiteral);
			AddStyle(new[] { InterpolationText }, TokenStyle.ParameterText);

			// Keywords are applied last, so reserved-word style wins over earlier groups; for
			// example, And gets Operator from '&' and then ReservedWord from "and".
			AddStyle(AtlKeywords.Select(item => item.Value), TokenStyle.ReservedWord);
			AddStyle(Keywords.Select(item => item.Value), TokenStyle.ReservedWord);
			return dict;

			// This uses the indexer rather than Add, so a kind appearing in several groups
			// replaces its style instead of throwing.
			void AddStyle(IEnumerable<LexerTokenKind> kinds, TokenStyle style)
			{
				foreach (var kind in kinds)
					dict[kind] = style;
			}
		}

		public static bool IsCharacterPrefixSupportedForIdentifier(char c)
		{
			return c is '$' or '@';
		}

		/// <summary>
		/// The check returns true if any of three tests passes: the verbatim-prefix heuristic, the
		/// token's own IsExpressionStart flag, or membership in ExpressionStartTokens.
		/// </summary>
		public static bool StartsExpression(this LexerToken token) =>
			StartsIdentifierWithVerbatimPrefix(token) || token.IsExpressionStart || ExpressionStartTokens.Contains(token.Kind);

		// this is done for intellisense functionality,
		// where sometimes as the user types and Intellisense is displayed
		// identifiers can have a verbatim prefix, which makes the lexer
		// believe the first character of the identifier is lexed by itself
		// until the second character floats into the picture completing the verbatim prefix
		// this method covers this case for most cases
		// in very few cases this could cause an edge case where intellisense
		// may not return what is expected. In that case it's best to hide intellisense
		// until the rest of the identifiers have been typed
		public static bool StartsIdentifierWithVerbatimPrefix(this LexerToken token)
		{
			// This covers a lone "$" or "@" that the lexer produced with kind None before the rest
			// of the identifier was typed.
			bool CanBeIdentifierWithVerbatimPrefix() => token.Kind is None && token.Text.Length == 1;
			// This covers a completed identifier whose text still carries the prefix, such as
			// "@total".
			bool IsIdentifierWithVerbatimPrefix() => token.Kind == Identifier && token.Text.Length > 1;

			// Both branches require a non-empty Text and && short-circuits, so First() never runs
			// on an empty string. For example, None with "$" gives true, Identifier "@x" gives
			// true, and Identifier "x1" gives false.
			return (CanBeIdentifierWithVerbatimPrefix() || IsIdentifierWithVerbatimPrefix()) &&
					IsCharacterPrefixSupportedForIdentifier(token.Text.First());
		}

		public static bool IsComparison(this LexerTokenKind kind) => ComparisonTokens.Contains(kind);

		/// <summary>
		/// Typed null literals share the data type of their non-null kind, so null_integer is typed
		/// like Integer. Any non-literal kind throws.
		/// </summary>
		public static DataType GetLiteralDataType(this LexerToken token) =>
			token.Kind switch
			{
				Integer or
					Null_integer => DataType.Integer,

				Real or
					Null_real => DataType.Real,

				Date or
					Null_date => DataType.Date,

				LexerTokenKind.Boolean or
					Null_boolean or
					True or
					False => DataType.Boolean,

				StringLiteral or
					Null_string => DataType.String,

				_ => throw new LangException(LangErrorType.InvalidLiteralType, LangProcessingStep.LexicalAnalysis, token)
			};

		/// <summary>
		/// isNot changes only Like and Is, for example Is with isNot true gives IsNot; every other
		/// kind ignores it. Kinds such as Not, In and Between have no case and throw.
		/// </summary>
		public static AeBinaryOpType GetBinaryOpType(this LexerToken token, bool isNot = false) => token.Kind switch
		{
			Plus => AeBinaryOpType.Plus,
			Minus => AeBinaryOpType.Minus,
			Asterisk => AeBinaryOpType.Multiply,
			Divide => AeBinaryOpType.Divide,
			Modulo => AeBinaryOpType.Modulo,

			And => AeBinaryOpType.And,
			Or => AeBinaryOpType.Or,
			LessThan => AeBinaryOpType.LessThan,
			LessThanOrEqual => AeBinaryOpType.LessThanOrEqual,
			GreaterThan => AeBinaryOpType.GreaterThan,
			GreaterThanOrEqual => AeBinaryOpType.GreaterThanOrEqual,
			NotEqual => AeBinaryOpType.NotEqual,
			Equal => AeBinaryOpType.Equal,

			Like => isNot ? AeBinaryOpType.NotLike : AeBinaryOpType.Like,
			Is => isNot ? AeBinaryOpType.IsNot : AeBinaryOpType.Is,

			_ => throw new LangException(LangErrorType.InvalidBinaryOperator, LangProcessingStep.LexicalAnalysis, token)
		};

		public static bool IsEnclosure(this LexerTokenKind kind) => EnclosureTokens.Contains(kind);

		public static bool IsBadIntellisenseToken(this LexerTokenKind kind) => BadIntellisenseTokens.Contains(kind);

		public static bool IsInvalidToken(this LexerTokenKind kind) => InvalidTokens.Contains(kind);

		public static bool IsMultiplicative(this LexerTokenKind kind) => MultiplicativeTokens.Contains(kind);

		public static bool IsAdditive(this LexerTokenKind kind) => AdditiveTokens.Contains(kind);

		public static bool IsBadExpressionStartToken(this LexerTokenKind kind) => BadExpressionStartTokens.Contains(kind);

		/// <summary>
		/// Only NotOp maps to Not, so the keyword kind Not reaches the default arm and throws.
		/// </summary>
		public static AeUnaryOpType GetUnaryOpType(this LexerToken token) => token.Kind switch
		{
			Plus => AeUnaryOpType.Plus,
			Minus => AeUnaryOpType.Minus,
			NotOp => AeUnaryOpType.Not,
			_ => throw new LangException(LangErrorType.InvalidUnaryOperator, LangProcessingStep.LexicalAnalysis, token)
		};

		/// <summary>
		/// This is true exactly for the three kinds GetUnaryOpType accepts.
		/// </summary>
		public static bool IsUnary(this LexerTokenKind kind) => UnaryOperatorTokens.Contains(kind);

		/// <summary>
		/// Date and Boolean count directly, and untyped Null counts through IsNullLiteral, even
		/// though GetLiteralDataType has no case for Null and throws on it.
		/// </summary>
		public static bool IsLiteral(this LexerTokenKind kind) =>
			kind is Integer or StringLiteral or Real or Date or LexerTokenKind.Boolean || IsNullLiteral(kind) || IsBooleanLiteral(kind);

		public static bool IsNullLiteral(this LexerTokenKind kind) =>
			NullLiterals.Contains(kind);

		public static bool IsBooleanLiteral(this LexerTokenKind kind) => BooleanLiterals.Contains(kind);

		public static bool IsValidIdentifier(this LexerTokenKind kind) => ValidIdentifiers.ContainsKey(kind);

		/// <summary>
		/// This and IsKeyword are not extension methods, so they must be called as
		/// LexerHelpers.IsValueKeyword(kind).
		/// </summary>
		public static bool IsValueKeyword(LexerTokenKind kind) => ValueKeywords.Contains(kind);

		/// <summary>
		/// Only kinds from Keywords qualify, not those from AtlKeywords, so Read gives false while
		/// Select gives true.
		/// </summary>
		public static bool IsKeyword(LexerTokenKind kind) => KeywordsByKind.ContainsKey(kind);

		public static TokenStyle GetTokenStyle(this LexerToken token)
		{
			// Kinds absent from the map, such as Eof or any invalid kind, fall back to
			// TokenStyle.Default.
			return KindToStyleMap.GetValueOrDefault(token.Kind, TokenStyle.Default);
		}
	}
}
