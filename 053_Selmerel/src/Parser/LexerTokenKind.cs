using Selmerel.Core;

namespace Selmerel.Parser;

/// <summary>
/// Describes the token types in an Selmerel expression.
/// </summary>
public enum LexerTokenKind
{
	/// <summary>
	///Reserved for future use.
	/// </summary>
	None,

	/// <summary>
	/// Identifies an integer literal in an expression.
	/// </summary>
	Integer,

	/// <summary>
	/// Identifies the integer type keyword in an expression.
	/// </summary>
	[EnumDescription("Integer")]
	IntegerTypeKeyword,

	/// <summary>
	/// Identifies a real literal in an expression text.
	/// </summary>
	Real,

	/// <summary>
	/// Identifies a date literal in an expression text.
	/// </summary>
	Date,

	/// <summary>
	/// Identifies a boolean literal in an expression text.
	/// </summary>
	Boolean,

	/// <summary>
	/// Identifies a string literal token in an expression text.
	/// </summary>
	StringLiteral,

	/// <summary>
	/// Identifies literal/constant part of an interpolated string.
	/// </summary>
	InterpolationText,

	/// <summary>
	/// Identifies a comment.
	/// </summary>
	Comment,

	/// <summary>
	/// An Open Paren token "(".
	/// </summary>
	[EnumDescription("(")]
	OpenParen,

	/// <summary>
	/// A Close Paren token ")".
	/// </summary>
	[EnumDescription(")")]
	CloseParen,

	/// <summary>
	/// An Open Square Bracket token "[".
	/// </summary>
	[EnumDescription("[")]
	OpenBrace,

	/// <summary>
	/// A Close Square Bracket token "]".
	/// </summary>
	[EnumDescription("]")]
	CloseBrace,

	/// <summary>
	/// A Single Quote.
	/// </summary>
	[EnumDescription("'")]
	SingleQuote,

	/// <summary>
	/// Closing quotation in an interpolated string.
	/// </summary>
	[EnumDescription("\"")]
	InterpolatedEnd,

	/// <summary>
	/// A Double Quote.
	/// </summary>
	[EnumDescription("\"")]
	DoubleQuote,

	/// <summary>
	/// An Open Curly Braces '{' token.
	/// </summary>
	[EnumDescription("{")]
	OpenBracket,

	/// <summary>
	/// A Close Curly Braces '}' token.
	/// </summary>
	[EnumDescription("}")]
	CloseBracket,

	/// <summary>
	/// A Dot token ".".
	/// </summary>
	[EnumDescription(".")]
	Dot,

	/// <summary>
	/// A Comma token ",".
	/// </summary>
	[EnumDescription(",")]
	Comma,

	/// <summary>
	/// A Colon token ":".
	/// </summary>
	[EnumDescription(":")]
	Colon,

	/// <summary>
	/// A Semicolon token ";".
	/// </summary>
	[EnumDescription(";")]
	Semicolon,

	/// <summary>
	/// A Plus token "+".
	/// </summary>
	[EnumDescription("+")]
	Plus,

	/// <summary>
	/// A Minus token "-".
	/// </summary>
	[EnumDescription("-")]
	Minus,

	/// <summary>
	/// An Asterisk token "*".
	/// </summary>
	[EnumDescription("*")]
	Asterisk, // *

	/// <summary>
	/// A Division token "/".
	/// </summary>
	[EnumDescription("/")]
	Divide, // /

	/// <summary>
	/// A Modulo token "%".
	/// </summary>
	[EnumDescription("%")]
	Modulo, // %

	/// <summary>
	/// A Not Equal token "!=".
	/// </summary>
	[EnumDescription("!=")]
	NotEqual,

	/// <summary>
	/// An Equal token "=".
	/// </summary>
	[EnumDescription("=")]
	Equal,

	/// <summary>
	/// A Less Than token "<".
	/// </summary>
	[EnumDescription("<")]
	LessThan,

	/// <summary>
	/// A Less Than Or Equal token "<=".
	/// </summary>
	[EnumDescription("<=")]
	LessThanOrEqual,

	/// <summary>
	/// A Greater Than token ">".
	/// </summary>
	[EnumDescription(">")]
	GreaterThan,

	/// <summary>
	/// A Greater Than Or Equal token ">=".
	/// </summary>
	[EnumDescription(">=")]
	GreaterThanOrEqual, // >=

	/// <summary>
	/// An In token.
	/// </summary>
	[EnumDescription("in")]
	In,

	/// <summary>
	/// An Dollar token "$".
	/// </summary>
	[EnumDescription("$")]
	Dollar, // $

	/// <summary>
	/// A True token "true".
	/// </summary>
	[EnumDescription("true")]
	True,

	/// <summary>
	/// A False token "false".
	/// </summary>
	[EnumDescription("false")]
	False,

	/// <summary>
	/// A Null token "null".
	/// </summary>
	[EnumDescription("null")]
	Null,

	/// <summary>
	/// A null_integer token.
	/// </summary>
	[EnumDescription("null_integer")]
	Null_integer,

	/// <summary>
	/// A null_real token.
	/// </summary>
	[EnumDescription("null_real")]
	Null_real,

	/// <summary>
	/// A null_date token .
	/// </summary>
	[EnumDescription("null_date")]
	Null_date,

	/// <summary>
	/// A null_boolean token.
	/// </summary>
	[EnumDescription("null_boolean")]
	Null_boolean,

	/// <summary>
	/// A null_string token.
	/// </summary>
	[EnumDescription("null_string")]
	Null_string,

	/// <summary>
	/// A Backslash token "\".
	/// </summary>
	[EnumDescription("\\")]
	Backslash,

	/// <summary>
	/// An Identifier token.
	/// </summary>
	Identifier,

	/// <summary>
	/// An And token "and".
	/// </summary>
	[EnumDescription("and")]
	And,

	/// <summary>
	/// An Or token "or".
	/// </summary>
	[EnumDescription("or")]
	Or,

	/// <summary>
	/// A Not token "not".
	/// </summary>
	[EnumDescription("not")]
	Not,

	/// <summary>
	/// A NotOp token "!".
	/// </summary>
	[EnumDescription("!")]
	NotOp,

	/// <summary>
	/// A Like token "like".
	/// </summary>
	[EnumDescription("like")]
	Like,

	/// <summary>
	/// A Between token "between".
	/// </summary>
	[EnumDescription("between")]
	Between,

	/// <summary>
	/// An As token "as".
	/// </summary>
	[EnumDescription("as")]
	As,

	/// <summary>
	/// A Select token "select".
	/// </summary>
	[EnumDescription("select")]
	Select,

	/// <summary>
	/// A Distinct token "distinct".
	/// </summary>
	[EnumDescription("distinct")]
	Distinct,

	/// <summary>
	/// A Match Case token "casesensitive".
	/// </summary>
	[EnumDescription("casesensitive")]
	CaseSensitive,

	/// <summary>
	/// A From token "from".
	/// </summary>
	[EnumDescription("from")]
	From,

	/// <summary>
	/// An Order token "order".
	/// </summary>
	[EnumDescription("order")]
	Order,

	/// <summary>
	/// A By token "by".
	/// </summary>
	[EnumDescription("by")]
	By,

	/// <summary>
	/// A Where token "where".
	/// </summary>
	[EnumDescription("where")]
	Where,

	/// <summary>
	/// An Asc token "asc".
	/// </summary>
	[EnumDescription("asc")]
	Ascending,

	/// <summary>
	/// A Desc token "desc".
	/// </summary>
	[EnumDescription("desc")]
	Descending,

	/// <summary>
	/// A Group token "group".
	/// </summary>
	[EnumDescription("group")]
	Group,

	/// <summary>
	/// A Top token "top".
	/// </summary>
	[EnumDescription("top")]
	Top,

	/// <summary>
	/// A Skip token "skip".
	/// </summary>
	[EnumDescription("skip")]
	Skip,

	/// <summary>
	/// The EOF token "EOF".
	/// </summary>
	[EnumDescription("EOF")]
	Eof,

	/// <summary>
	/// Identifies 'is' keyword.
	/// </summary>
	[EnumDescription("is")]
	Is,

	/// <summary>
	/// Identifies the start of an interpolated string.
	/// </summary>
	[EnumDescription("$\"")]
	InterpolatedStart,

	/// <summary>
	/// An invalid token.
	/// </summary>
	InvalidToken,

	/// <summary>
	/// An unterminated string literal.
	/// </summary>
	UnterminatedStringLiteral,

	/// <summary>
	/// Invalid character.
	/// </summary>
	InvalidCharacter,

	/// <summary>
	/// Identifier With MissingCloseBrace.
	/// </summary>
	IdentifierWithMissingCloseBrace,

	/// <summary>
	/// Empty Braces "{}".
	/// </summary>
	EmptyBraces,

	/// <summary>
	/// Empty Brackets "[]".
	/// </summary>
	EmptyBrackets,

	/// <summary>
	/// An Identifier too long.
	/// </summary>
	IdentifierTooLong,

	/// <summary>
	/// A String Literal too long.
	/// </summary>
	StringLiteralTooLong,

	/// <summary>
	/// A Numeric token too long.
	/// </summary>
	NumericLiteralTooLong,

	/// <summary>
	/// Invalid escape character.
	/// </summary>
	InvalidEscapeCharacter,

	/// <summary>
	/// An unterminated parameter of an interpolated string.
	/// </summary>
	UnterminatedInterpolatedParameter,

	/// <summary>
	/// Represents end of an identifier token when no matching open brace ('{') is found.
	/// </summary>
	CloseBracketWithNoMatchingOpenBrace,

	/// <summary>
	/// A Load token "load".
	/// </summary>
	Load,

	/// <summary>
	/// A Read token "read".
	/// </summary>
	Read,

	/// <summary>
	/// A Data token "data".
	/// </summary>
	Data,

	/// <summary>
	/// A Join token "join".
	/// </summary>
	Join,

	/// <summary>
	/// A File token "file".
	/// </summary>
	File,

	/// <summary>
	/// A Worksheet token "worksheet".
	/// </summary>
	Worksheet,

	/// <summary>
	/// A Schema token "schema".
	/// </summary>
	Schema,

	/// <summary>
	/// A Table token "table".
	/// </summary>
	Table,

	/// <summary>
	/// An Into token "into".
	/// </summary>
	Into,

	/// <summary>
	/// An On token "on".
	/// </summary>
	On,

	/// <summary>
	/// A Union token "union".
	/// </summary>
	Union,

	/// <summary>
	/// A Names token "names".
	/// </summary>
	Names,

	/// <summary>
	/// A Sequence token "sequence".
	/// </summary>
	Sequence,

	/// <summary>
	/// A Map token "map".
	/// </summary>
	Map,

	/// <summary>
	/// A Filter token "filter".
	/// </summary>
	Filter,

	/// <summary>
	/// A Replace token "replace".
	/// </summary>
	Replace,

	/// <summary>
	/// A Rename token "rename".
	/// </summary>
	Rename,

	/// <summary>
	/// A Sort token "sort".
	/// </summary>
	Sort,

	/// <summary>
	/// An At token "at".
	/// </summary>
	At,

	/// <summary>
	/// A Aggregate token "aggregate".
	/// </summary>
	Aggregate,

	/// <summary>
	/// A Subtotal token "subtotal".
	/// </summary>
	Subtotal,

	/// <summary>
	/// A Column token "column".
	/// </summary>
	Column,

	/// <summary>
	/// An Add token "add".
	/// </summary>
	Add,

	/// <summary>
	/// A Header token "header".
	/// </summary>
	Header,

	/// <summary>
	/// A Type token "type".
	/// </summary>
	Type,

	/// <summary>
	/// A Length token "length".
	/// </summary>
	Length,

	/// <summary>
	/// A Decimal token "decimal".
	/// </summary>
	Decimal,

	/// <summary>
	/// A Move token "move".
	/// </summary>
	Move,

	/// <summary>
	/// A Split token "split".
	/// </summary>
	Split,

	/// <summary>
	/// A Count token "count".
	/// </summary>
	Count,

	/// <summary>
	/// A Compute token "compute".
	/// </summary>
	Compute,

	/// <summary>
	/// A Delimiter token "delimiter".
	/// </summary>
	Delimiter,

	/// <summary>
	/// A With token "with".
	/// </summary>
	With,

	/// <summary>
	/// A Declare token "declare".
	/// </summary>
	Declare,

	/// <summary>
	/// A Strings token "strings".
	/// </summary>
	Strings,

	/// <summary>
	/// A Blanks token "blanks".
	/// </summary>
	Blanks,

	/// <summary>
	/// A Numerics token "numerics".
	/// </summary>
	Numerics,

	/// <summary>
	/// A Zero token "zero".
	/// </summary>
	Zero,

	/// <summary>
	/// A Remove token "remove".
	/// </summary>
	Remove,

	/// <summary>
	/// A Whitespaces token "whitespaces".
	/// </summary>
	Whitespaces,

	/// <summary>
	/// A Tabs token "tabs".
	/// </summary>
	Tabs,

	/// <summary>
	/// A Duplicate token "duplicate".
	/// </summary>
	Duplicate,

	/// <summary>
	/// A Trim token "trim".
	/// </summary>
	Trim,

	/// <summary>
	/// A Leading token "leading".
	/// </summary>
	Leading,

	/// <summary>
	/// A Trailing token "trailing".
	/// </summary>
	Trailing,

	/// <summary>
	/// A Letters token "letters".
	/// </summary>
	Letters,

	/// <summary>
	/// A Digits token "digits".
	/// </summary>
	Digits,

	/// <summary>
	/// A Punctuations token "punctuations".
	/// </summary>
	Punctuations,

	/// <summary>
	/// A Find token "find".
	/// </summary>
	Find,

	/// <summary>
	/// A Run token "run".
	/// </summary>
	Run,

	/// <summary>
	/// A Function token "function".
	/// </summary>
	Function,

	/// <summary>
	/// A Returning token "returning".
	/// </summary>
	Returning,

	/// <summary>
	/// An Except token "except".
	/// </summary>
	Except,

	/// <summary>
	/// A Parse token "parse".
	/// </summary>
	Parse,

	/// <summary>
	/// A Change token "change".
	/// </summary>
	Change,

	/// <summary>
	/// A Connection token "Connection".
	/// </summary>
	Connection,

	/// <summary>
	/// A Layout token "layout".
	/// </summary>
	Layout,

	/// <summary>
	/// A Write token "Write".
	/// </summary>
	Write,

	/// <summary>
	/// A Append token "append".
	/// </summary>
	Append,

	/// <summary>
	/// An Insert token "insert".
	/// </summary>
	Insert,

	/// <summary>
	/// An Upsert token "upsert".
	/// </summary>
	Upsert,

	/// <summary>
	/// A Set token "set".
	/// </summary>
	Set,

	/// <summary>
	/// An Avg token "avg".
	/// </summary>
	Avg,

	/// <summary>
	/// A Min token "min".
	/// </summary>
	Min,

	/// <summary>
	/// A Max token "max".
	/// </summary>
	Max,

	/// <summary>
	/// A Sum token "sum".
	/// </summary>
	Sum,

	/// <summary>
	/// A Stack token "stack".
	/// </summary>
	Stack,

	/// <summary>
	/// A Unstack token "unstack".
	/// </summary>
	Unstack,

	/// <summary>
	/// A Keys token "keys".
	/// </summary>
	Keys,

	/// <summary>
	/// A Groups token "groups".
	/// </summary>
	Groups,

	/// <summary>
	/// Create token "create".
	/// </summary>
	Create,

	/// <summary>
	/// Truncate token "truncate".
	/// </summary>
	Truncate,

	/// <summary>
	/// A Match token "match".
	/// </summary>
	Match,

	/// <summary>
	/// A Matching token "matching".
	/// </summary>
	Matching,

	/// <summary>
	/// An All token "all".
	/// </summary>
	All,

	/// <summary>
	/// A Value token "value".
	/// </summary>
	Value,

	/// <summary>
	/// A Use token "use".
	/// </summary>
	Use,

	/// <summary>
	/// A Dataset token "dataset".
	/// </summary>
	Dataset,

	/// <summary>
	/// An Outer token "outer".
	/// </summary>
	Outer,

	/// <summary>
	/// An Inner token "Inner".
	/// </summary>
	Inner,

	/// <summary>
	/// A Left token "left".
	/// </summary>
	Left,

	/// <summary>
	/// A Remaining token "remaining".
	/// </summary>
	Remaining,

	/// <summary>
	/// A Right token "right".
	/// </summary>
	Right,

	/// <summary>
	/// A Full token "full".
	/// </summary>
	Full,

	/// <summary>
	/// A Source token "source".
	/// </summary>
	Source,

	/// <summary>
	///  CSV token "csv".
	/// </summary>
	Csv,

	/// <summary>
	/// A Delimited token "delimited".
	/// </summary>
	Delimited,

	/// <summary>
	/// A Excel token "excel".
	/// </summary>
	Excel,

	/// <summary>
	/// A 'TimeSpan' token
	/// </summary>
	[EnumDescription("TimeSpan")]
	TimeSpan,

	/// <summary>
	/// A 'TimeStamp' token
	/// </summary>
	[EnumDescription("TimeStamp")]
	TimeStamp,

	/// <summary>
	/// A Start token "start".
	/// </summary>
	Start,

	/// <summary>
	/// An End token "end".
	/// </summary>
	End,

	/// <summary>
	/// A Columns token "columns".
	/// </summary>
	Columns,

	/// <summary>
	/// A To token "to".
	/// </summary>
	To,

	/// <summary>
	/// A Modify token "modify".
	/// </summary>
	Modify,

	/// <summary>
	/// A Merge token "merge".
	/// </summary>
	Merge,

	/// <summary>
	/// A Delimiters token "delimiters".
	/// </summary>
	Delimiters,

	/// <summary>
	/// A Case token "case".
	/// </summary>
	Case,

	/// <summary>
	/// A Zeros token "zeros".
	/// </summary>
	Zeros,

	/// <summary>
	/// A String token "string".
	/// </summary>
	String,

	/// <summary>
	/// A Aql token "aql".
	/// </summary>
	Aql,

	/// <summary>
	/// A Sql token "sql".
	/// </summary>
	Sql,

	/// <summary>
	/// A Before token "before".
	/// </summary>
	Before,

	/// <summary>
	/// An After token "after".
	/// </summary>
	After,

	/// <summary>
	/// A Row token "row".
	/// </summary>
	Row,

	/// <summary>
	/// A Lower token "lower".
	/// </summary>
	Lower,

	/// <summary>
	/// An Upper token "upper".
	/// </summary>
	Upper,

	/// <summary>
	/// A Title token "title".
	/// </summary>
	Title,

	/// <summary>
	/// A StandardDeviation token "standarddeviation".
	/// </summary>
	[EnumDescription("StandardDeviation")]
	StandardDeviation,

	/// <summary>
	/// A Variance token "variance".
	/// </summary>
	Variance,

	/// <summary>
	/// A Last token "last".
	/// </summary>
	Last,

	/// <summary>
	/// A Concatenate token "concatenate".
	/// </summary>
	Concatenate,

	/// <summary>
	/// A First token "first".
	/// </summary>
	First,

	/// <summary>
	/// A Characters token "characters".
	/// </summary>
	Characters,

	/// <summary>
	/// A LookUp token "lookup"
	/// </summary>
	LookUp,

	/// <summary>
	/// A Route token "route"
	/// </summary>
	Route,

	/// <summary>
	/// A Default token "default"
	/// </summary>
	Default,

	/// <summary>
	/// A For token "for"
	/// </summary>
	For,

	/// <summary>
	/// A 'DateTimeWithOffset' token
	/// </summary>
	[EnumDescription("DateTimeWithOffset")]
	DateTimeWithOffset,

	/// <summary>
	/// A 'ByteArray' token
	/// </summary>
	[EnumDescription("ByteArray")]
	ByteArray,

	/// <summary>
	/// A 'BASE64' token
	/// </summary>
	[EnumDescription("Base64")]
	Base64,

	/// <summary>
	/// A Guid token.
	/// </summary>
	Guid,

	/// <summary>
	/// An Image token.
	/// </summary>
	Image,

	/// <summary>
	/// Severity token.
	/// </summary>
	Severity,

	/// <summary>
	/// Error token.
	/// </summary>
	Error,

	/// <summary>
	/// Errors token.
	/// </summary>
	Errors,

	/// <summary>
	/// Warning token.
	/// </summary>
	Warning,

	/// <summary>
	/// Warnings token.
	/// </summary>
	Warnings,

	/// <summary>
	/// Message token.
	/// </summary>
	Message,

	/// <summary>
	/// Description token.
	/// </summary>
	Description,

	/// <summary>
	/// Key token.
	/// </summary>
	Key,

	/// <summary>
	/// Pivot token.
	/// </summary>
	Pivot,

	/// <summary>
	/// Driver token.
	/// </summary>
	Driver,

	/// <summary>
	/// Input token.
	/// </summary>
	Input,

	/// <summary>
	/// Output token.
	/// </summary>
	Output,

	/// <summary>
	/// Values token.
	/// </summary>
	Values,

	/// <summary>
	/// Record token.
	/// </summary>
	Record,

	/// <summary>
	/// Validate token
	/// </summary>
	Validate,

	/// <summary>
	/// Address token
	/// </summary>
	Address,

	/// <summary>
	/// Line token
	/// </summary>
	Line,

	/// <summary>
	/// Breaks token
	/// </summary>
	Breaks,

	/// <summary>
	/// Index token
	/// </summary>
	Index,

	/// <summary>
	/// Custom token
	/// </summary>
	Custom,

	/// <summary>
	/// Log token
	/// </summary>
	Log,

	/// <summary>
	/// Limit token
	/// </summary>
	Limit,

	/// <summary>
	/// Generates an autoincrement sequential number starting from a given value.
	/// </summary>
	Generate,

	/// <summary>
	/// Token used to create a new variable. 
	/// </summary>
	New,

	/// <summary>
	/// Name token.
	/// </summary>
	Name,

	/// <summary>
	/// Variable token.
	/// </summary>
	Variable,
	LeftParen,
	Path,
	Period,
	QualifiedName,
	RightParen,
	StartParenthesis,
	Term

}
