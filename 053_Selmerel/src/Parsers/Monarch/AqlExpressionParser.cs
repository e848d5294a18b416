namespace Selmerel.Parsers.Monarch;
using System;
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using DFA = Antlr4.Runtime.Dfa.DFA;

[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public class AqlExpressionParser : Parser {
	public const int
		T__0=1, T__1=2, T__2=3, T__3=4, T__4=5, T__5=6, T__6=7, T__7=8, T__8=9,
		T__9=10, T__10=11, T__11=12, T__12=13, T__13=14, T__14=15, T__15=16, T__16=17,
		DELIMITED_COMMENT=18, SINGLE_LINE_COMMENT=19, OPEN_BRACKET=20, CLOSE_BRACKET=21,
		OPEN_PARENS=22, CLOSE_PARENS=23, SINGLE_QUOTE=24, OPEN_BRACE=25, CLOSE_BRACE=26,
		DOT=27, COMMA=28, COLON=29, SEMICOLON=30, PLUS=31, MINUS=32, STAR=33, DIV=34,
		PERCENT=35, CARET=36, OP_NE=37, LT=38, GT=39, OP_AND=40, OP_OR=41, OP_NOT=42,
		NOT=43, OP_IN=44, OP_EQ=45, OP_LE=46, OP_GE=47, OP_IS=48, DOLLAR=49, TRUE=50,
		FALSE=51, BETWEEN=52, LIKE=53, NULL=54, NULLINTEGER=55, NULLREAL=56, NULLDATE=57,
		NULLBOOLEAN=58, NULLSTRING=59, QUOTE=60, DOUBLE_QUOTE=61, BACK_SLASH=62,
		DOUBLE_BACK_SLASH=63, WHITESPACE=64, IDENTIFIER=65, STRING_LITERAL=66,
		INTEGER_LITERAL=67, REAL_LITERAL=68;
	public const int
		RULE_expression = 0, RULE_conditional_or_expression = 1, RULE_conditional_and_expression = 2,
		RULE_equality_expression = 3, RULE_is_expression = 4, RULE_relational_expression = 5,
		RULE_in_clause = 6, RULE_like_expression = 7, RULE_between_expression = 8,
		RULE_additive_expression = 9, RULE_multiplicative_expression = 10, RULE_unary_expression = 11,
		RULE_primary_expression = 12, RULE_method_args = 13, RULE_argument_list = 14,
		RULE_identifier_list = 15, RULE_argument_value = 16, RULE_identifier_expression = 17,
		RULE_identifier2 = 18, RULE_member_access = 19, RULE_parenthesized_expression = 20,
		RULE_literal = 21, RULE_null_literal = 22, RULE_boolean_literal = 23;
	public static readonly string[] ruleNames = {
		"expression", "conditional_or_expression", "conditional_and_expression",
		"equality_expression", "is_expression", "relational_expression", "in_clause",
		"like_expression", "between_expression", "additive_expression", "multiplicative_expression",
		"unary_expression", "primary_expression", "method_args", "argument_list",
		"identifier_list", "argument_value", "identifier_expression", "identifier2",
		"member_access", "parenthesized_expression", "literal", "null_literal",
		"boolean_literal"
	};

	private static readonly string[] _LiteralNames = {
		null, "'select'", "'from'", "'where'", "'order'", "'group'", "'by'", "'ascending'",
		"'asc'", "'descending'", "'desc'", "'values'", "'insert'", "'into'", "'to'",
		"'file'", "'delimited'", "'AS'", null, null, "'['", "']'", "'('", "')'",
		null, "'{'", "'}'", "'.'", "','", "':'", "';'", "'+'", "'-'", "'*'", "'/'",
		"'%'", "'^'", null, "'<'", "'>'", null, null, "'!'", "'not'", "'in'", "'='",
		"'<='", "'>='", "'is'", "'$'", "'true'", "'false'", "'between'", "'like'",
		"'null'", "'null_integer'", "'null_real'", "'null_date'", "'null_boolean'",
		"'null_string'", null, "'\"'", "'\\'", "'\\\\'"
	};
	private static readonly string[] _SymbolicNames = {
		null, null, null, null, null, null, null, null, null, null, null, null,
		null, null, null, null, null, null, "DELIMITED_COMMENT", "SINGLE_LINE_COMMENT",
		"OPEN_BRACKET", "CLOSE_BRACKET", "OPEN_PARENS", "CLOSE_PARENS", "SINGLE_QUOTE",
		"OPEN_BRACE", "CLOSE_BRACE", "DOT", "COMMA", "COLON", "SEMICOLON", "PLUS",
		"MINUS", "STAR", "DIV", "PERCENT", "CARET", "OP_NE", "LT", "GT", "OP_AND",
		"OP_OR", "OP_NOT", "NOT", "OP_IN", "OP_EQ", "OP_LE", "OP_GE", "OP_IS", "DOLLAR",
		"TRUE", "FALSE", "BETWEEN", "LIKE", "NULL", "NULLINTEGER", "NULLREAL", "NULLDATE",
		"NULLBOOLEAN", "NULLSTRING", "QUOTE", "DOUBLE_QUOTE", "BACK_SLASH", "DOUBLE_BACK_SLASH",
		"WHITESPACE", "IDENTIFIER", "STRING_LITERAL", "INTEGER_LITERAL", "REAL_LITERAL"
	};
	public static readonly IVocabulary DefaultVocabulary = new Vocabulary(_LiteralNames, _SymbolicNames);

	[System.Obsolete("Use Vocabulary instead.")]
	public static readonly string[] tokenNames = GenerateTokenNames(DefaultVocabulary, _SymbolicNames.Length);

	private static string[] GenerateTokenNames(IVocabulary vocabulary, int length) {
		string[] tokenNames = new string[length];
		for (int i = 0; i < tokenNames.Length; i++) {
			tokenNames[i] = vocabulary.GetLiteralName(i);
			if (tokenNames[i] == null) {
				tokenNames[i] = vocabulary.GetSymbolicName(i);
			}

			if (tokenNames[i] == null) {
				tokenNames[i] = "<INVALID>";
			}
		}

		return tokenNames;
	}

	[System.Obsolete("Use IRecognizer.Vocabulary instead.")]
	public override string[] TokenNames
	{
		get
		{
			return tokenNames;
		}
	}

	[NotNull]
	public override IVocabulary Vocabulary
	{
		get
		{
			return DefaultVocabulary;
		}
	}

	public override string GrammarFileName { get { return "AqlExpression.g4"; } }

	public override string[] RuleNames { get { return ruleNames; } }

	public override string SerializedAtn { get { return _serializedATN; } }

	public AqlExpressionParser(ITokenStream input)
		: base(input)
	{
		_interp = new ParserATNSimulator(this,_ATN);
	}

	public partial class ExpressionContext : ParserRuleContext {
		public Conditional_or_expressionContext conditional_or_expression() {
			return GetRuleContext<Conditional_or_expressionContext>(0);
		}
		public ExpressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_expression; } }
		public override void EnterRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.EnterExpression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.ExitExpression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IAqlExpressionVisitor<TResult> typedVisitor = visitor as IAqlExpressionVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitExpression(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class Conditional_or_expressionContext : ParserRuleContext {
		public Conditional_and_expressionContext left;
		public IToken op;
		public Conditional_and_expressionContext right;
		public Conditional_and_expressionContext[] conditional_and_expression() {
			return GetRuleContexts<Conditional_and_expressionContext>();
		}
		public Conditional_and_expressionContext conditional_and_expression(int i) {
			return GetRuleContext<Conditional_and_expressionContext>(i);
		}
		public ITerminalNode[] OP_OR() { return GetTokens(AqlExpressionParser.OP_OR); }
		public ITerminalNode OP_OR(int i) {
			return GetToken(AqlExpressionParser.OP_OR, i);
		}
		public Conditional_or_expressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_conditional_or_expression; } }
		public override void EnterRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.EnterConditional_or_expression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.ExitConditional_or_expression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IAqlExpressionVisitor<TResult> typedVisitor = visitor as IAqlExpressionVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitConditional_or_expression(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class Conditional_and_expressionContext : ParserRuleContext {
		public Equality_expressionContext left;
		public IToken op;
		public Equality_expressionContext right;
		public Equality_expressionContext[] equality_expression() {
			return GetRuleContexts<Equality_expressionContext>();
		}
		public Equality_expressionContext equality_expression(int i) {
			return GetRuleContext<Equality_expressionContext>(i);
		}
		public ITerminalNode[] OP_AND() { return GetTokens(AqlExpressionParser.OP_AND); }
		public ITerminalNode OP_AND(int i) {
			return GetToken(AqlExpressionParser.OP_AND, i);
		}
		public Conditional_and_expressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_conditional_and_expression; } }
		public override void EnterRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.EnterConditional_and_expression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.ExitConditional_and_expression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IAqlExpressionVisitor<TResult> typedVisitor = visitor as IAqlExpressionVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitConditional_and_expression(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class Equality_expressionContext : ParserRuleContext {
		public Relational_expressionContext left;
		public IToken op;
		public Relational_expressionContext right;
		public Relational_expressionContext[] relational_expression() {
			return GetRuleContexts<Relational_expressionContext>();
		}
		public Relational_expressionContext relational_expression(int i) {
			return GetRuleContext<Relational_expressionContext>(i);
		}
		public Is_expressionContext is_expression() {
			return GetRuleContext<Is_expressionContext>(0);
		}
		public In_clauseContext in_clause() {
			return GetRuleContext<In_clauseContext>(0);
		}
		public Like_expressionContext like_expression() {
			return GetRuleContext<Like_expressionContext>(0);
		}
		public Between_expressionContext between_expression() {
			return GetRuleContext<Between_expressionContext>(0);
		}
		public ITerminalNode[] OP_EQ() { return GetTokens(AqlExpressionParser.OP_EQ); }
		public ITerminalNode OP_EQ(int i) {
			return GetToken(AqlExpressionParser.OP_EQ, i);
		}
		public ITerminalNode[] OP_NE() { return GetTokens(AqlExpressionParser.OP_NE); }
		public ITerminalNode OP_NE(int i) {
			return GetToken(AqlExpressionParser.OP_NE, i);
		}
		public Equality_expressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_equality_expression; } }
		public override void EnterRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.EnterEquality_expression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.ExitEquality_expression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IAqlExpressionVisitor<TResult> typedVisitor = visitor as IAqlExpressionVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitEquality_expression(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class Is_expressionContext : ParserRuleContext {
		public Relational_expressionContext left;
		public IToken op;
		public IToken op_not;
		public IToken right;
		public Relational_expressionContext relational_expression() {
			return GetRuleContext<Relational_expressionContext>(0);
		}
		public ITerminalNode OP_IS() { return GetToken(AqlExpressionParser.OP_IS, 0); }
		public ITerminalNode NULL() { return GetToken(AqlExpressionParser.NULL, 0); }
		public ITerminalNode NOT() { return GetToken(AqlExpressionParser.NOT, 0); }
		public Is_expressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_is_expression; } }
		public override void EnterRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.EnterIs_expression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.ExitIs_expression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IAqlExpressionVisitor<TResult> typedVisitor = visitor as IAqlExpressionVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitIs_expression(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class Relational_expressionContext : ParserRuleContext {
		public Additive_expressionContext left;
		public IToken op;
		public Additive_expressionContext right;
		public Additive_expressionContext[] additive_expression() {
			return GetRuleContexts<Additive_expressionContext>();
		}
		public Additive_expressionContext additive_expression(int i) {
			return GetRuleContext<Additive_expressionContext>(i);
		}
		public ITerminalNode[] LT() { return GetTokens(AqlExpressionParser.LT); }
		public ITerminalNode LT(int i) {
			return GetToken(AqlExpressionParser.LT, i);
		}
		public ITerminalNode[] GT() { return GetTokens(AqlExpressionParser.GT); }
		public ITerminalNode GT(int i) {
			return GetToken(AqlExpressionParser.GT, i);
		}
		public ITerminalNode[] OP_LE() { return GetTokens(AqlExpressionParser.OP_LE); }
		public ITerminalNode OP_LE(int i) {
			return GetToken(AqlExpressionParser.OP_LE, i);
		}
		public ITerminalNode[] OP_GE() { return GetTokens(AqlExpressionParser.OP_GE); }
		public ITerminalNode OP_GE(int i) {
			return GetToken(AqlExpressionParser.OP_GE, i);
		}
		public Relational_expressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_relational_expression; } }
		public override void EnterRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.EnterRelational_expression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.ExitRelational_expression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IAqlExpressionVisitor<TResult> typedVisitor = visitor as IAqlExpressionVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitRelational_expression(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class In_clauseContext : ParserRuleContext {
		public Additive_expressionContext left;
		public IToken op_not;
		public IToken op;
		public Method_argsContext right;
		public Additive_expressionContext additive_expression() {
			return GetRuleContext<Additive_expressionContext>(0);
		}
		public ITerminalNode OP_IN() { return GetToken(AqlExpressionParser.OP_IN, 0); }
		public Method_argsContext method_args() {
			return GetRuleContext<Method_argsContext>(0);
		}
		public ITerminalNode NOT() { return GetToken(AqlExpressionParser.NOT, 0); }
		public In_clauseContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_in_clause; } }
		public override void EnterRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.EnterIn_clause(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.ExitIn_clause(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IAqlExpressionVisitor<TResult> typedVisitor = visitor as IAqlExpressionVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitIn_clause(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class Like_expressionContext : ParserRuleContext {
		public Additive_expressionContext left;
		public IToken op_not;
		public IToken op;
		public Additive_expressionContext right;
		public Additive_expressionContext[] additive_expression() {
			return GetRuleContexts<Additive_expressionContext>();
		}
		public Additive_expressionContext additive_expression(int i) {
			return GetRuleContext<Additive_expressionContext>(i);
		}
		public ITerminalNode LIKE() { return GetToken(AqlExpressionParser.LIKE, 0); }
		public ITerminalNode NOT() { return GetToken(AqlExpressionParser.NOT, 0); }
		public Like_expressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_like_expression; } }
		public override void EnterRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.EnterLike_expression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.ExitLike_expression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IAqlExpressionVisitor<TResult> typedVisitor = visitor as IAqlExpressionVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitLike_expression(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class Between_expressionContext : ParserRuleContext {
		public Additive_expressionContext left;
		public IToken op_not;
		public IToken op;
		public Additive_expressionContext from;
		public Additive_expressionContext to;
		public ITerminalNode OP_AND() { return GetToken(AqlExpressionParser.OP_AND, 0); }
		public Additive_expressionContext[] additive_expression() {
			return GetRuleContexts<Additive_expressionContext>();
		}
		public Additive_expressionContext additive_expression(int i) {
			return GetRuleContext<Additive_expressionContext>(i);
		}
		public ITerminalNode BETWEEN() { return GetToken(AqlExpressionParser.BETWEEN, 0); }
		public ITerminalNode NOT() { return GetToken(AqlExpressionParser.NOT, 0); }
		public Between_expressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_between_expression; } }
		public override void EnterRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.EnterBetween_expression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.ExitBetween_expression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IAqlExpressionVisitor<TResult> typedVisitor = visitor as IAqlExpressionVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitBetween_expression(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class Additive_expressionContext : ParserRuleContext {
		public Multiplicative_expressionContext left;
		public IToken op;
		public Multiplicative_expressionContext right;
		public Multiplicative_expressionContext[] multiplicative_expression() {
			return GetRuleContexts<Multiplicative_expressionContext>();
		}
		public Multiplicative_expressionContext multiplicative_expression(int i) {
			return GetRuleContext<Multiplicative_expressionContext>(i);
		}
		public ITerminalNode[] PLUS() { return GetTokens(AqlExpressionParser.PLUS); }
		public ITerminalNode PLUS(int i) {
			return GetToken(AqlExpressionParser.PLUS, i);
		}
		public ITerminalNode[] MINUS() { return GetTokens(AqlExpressionParser.MINUS); }
		public ITerminalNode MINUS(int i) {
			return GetToken(AqlExpressionParser.MINUS, i);
		}
		public Additive_expressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_additive_expression; } }
		public override void EnterRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.EnterAdditive_expression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.ExitAdditive_expression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IAqlExpressionVisitor<TResult> typedVisitor = visitor as IAqlExpressionVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitAdditive_expression(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class Multiplicative_expressionContext : ParserRuleContext {
		public Unary_expressionContext left;
		public IToken op;
		public Unary_expressionContext right;
		public Unary_expressionContext[] unary_expression() {
			return GetRuleContexts<Unary_expressionContext>();
		}
		public Unary_expressionContext unary_expression(int i) {
			return GetRuleContext<Unary_expressionContext>(i);
		}
		public ITerminalNode[] STAR() { return GetTokens(AqlExpressionParser.STAR); }
		public ITerminalNode STAR(int i) {
			return GetToken(AqlExpressionParser.STAR, i);
		}
		public ITerminalNode[] DIV() { return GetTokens(AqlExpressionParser.DIV); }
		public ITerminalNode DIV(int i) {
			return GetToken(AqlExpressionParser.DIV, i);
		}
		public ITerminalNode[] PERCENT() { return GetTokens(AqlExpressionParser.PERCENT); }
		public ITerminalNode PERCENT(int i) {
			return GetToken(AqlExpressionParser.PERCENT, i);
		}
		public Multiplicative_expressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_multiplicative_expression; } }
		public override void EnterRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.EnterMultiplicative_expression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.ExitMultiplicative_expression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IAqlExpressionVisitor<TResult> typedVisitor = visitor as IAqlExpressionVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitMultiplicative_expression(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class Unary_expressionContext : ParserRuleContext {
		public Primary_expressionContext pri;
		public IToken op;
		public Unary_expressionContext operand;
		public Primary_expressionContext primary_expression() {
			return GetRuleContext<Primary_expressionContext>(0);
		}
		public ITerminalNode PLUS() { return GetToken(AqlExpressionParser.PLUS, 0); }
		public Unary_expressionContext unary_expression() {
			return GetRuleContext<Unary_expressionContext>(0);
		}
		public ITerminalNode MINUS() { return GetToken(AqlExpressionParser.MINUS, 0); }
		public ITerminalNode OP_NOT() { return GetToken(AqlExpressionParser.OP_NOT, 0); }
		public Unary_expressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_unary_expression; } }
		public override void EnterRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.EnterUnary_expression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.ExitUnary_expression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IAqlExpressionVisitor<TResult> typedVisitor = visitor as IAqlExpressionVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitUnary_expression(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class Primary_expressionContext : ParserRuleContext {
		public LiteralContext literal1;
		public Identifier_expressionContext idex;
		public Parenthesized_expressionContext parentheses;
		public LiteralContext literal() {
			return GetRuleContext<LiteralContext>(0);
		}
		public Identifier_expressionContext identifier_expression() {
			return GetRuleContext<Identifier_expressionContext>(0);
		}
		public Parenthesized_expressionContext parenthesized_expression() {
			return GetRuleContext<Parenthesized_expressionContext>(0);
		}
		public Primary_expressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_primary_expression; } }
		public override void EnterRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.EnterPrimary_expression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.ExitPrimary_expression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IAqlExpressionVisitor<TResult> typedVisitor = visitor as IAqlExpressionVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitPrimary_expression(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class Method_argsContext : ParserRuleContext {
		public Argument_listContext args;
		public ITerminalNode OPEN_PARENS() { return GetToken(AqlExpressionParser.OPEN_PARENS, 0); }
		public ITerminalNode CLOSE_PARENS() { return GetToken(AqlExpressionParser.CLOSE_PARENS, 0); }
		public Argument_listContext argument_list() {
			return GetRuleContext<Argument_listContext>(0);
		}
		public Method_argsContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_method_args; } }
		public override void EnterRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.EnterMethod_args(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.ExitMethod_args(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IAqlExpressionVisitor<TResult> typedVisitor = visitor as IAqlExpressionVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitMethod_args(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class Argument_listContext : ParserRuleContext {
		public Argument_valueContext arg;
		public Argument_valueContext nextarg;
		public Argument_valueContext[] argument_value() {
			return GetRuleContexts<Argument_valueContext>();
		}
		public Argument_valueContext argument_value(int i) {
			return GetRuleContext<Argument_valueContext>(i);
		}
		public ITerminalNode[] COMMA() { return GetTokens(AqlExpressionParser.COMMA); }
		public ITerminalNode COMMA(int i) {
			return GetToken(AqlExpressionParser.COMMA, i);
		}
		public Argument_listContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_argument_list; } }
		public override void EnterRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.EnterArgument_list(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.ExitArgument_list(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IAqlExpressionVisitor<TResult> typedVisitor = visitor as IAqlExpressionVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitArgument_list(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class Identifier_listContext : ParserRuleContext {
		public Identifier_expressionContext nextarg;
		public ITerminalNode OPEN_PARENS() { return GetToken(AqlExpressionParser.OPEN_PARENS, 0); }
		public Identifier_expressionContext[] identifier_expression() {
			return GetRuleContexts<Identifier_expressionContext>();
		}
		public Identifier_expressionContext identifier_expression(int i) {
			return GetRuleContext<Identifier_expressionContext>(i);
		}
		public ITerminalNode CLOSE_PARENS() { return GetToken(AqlExpressionParser.CLOSE_PARENS, 0); }
		public ITerminalNode[] COMMA() { return GetTokens(AqlExpressionParser.COMMA); }
		public ITerminalNode COMMA(int i) {
			return GetToken(AqlExpressionParser.COMMA, i);
		}
		public Identifier_listContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_identifier_list; } }
		public override void EnterRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.EnterIdentifier_list(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.ExitIdentifier_list(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IAqlExpressionVisitor<TResult> typedVisitor = visitor as IAqlExpressionVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitIdentifier_list(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class Argument_valueContext : ParserRuleContext {
		public ExpressionContext expression1;
		public ExpressionContext expression() {
			return GetRuleContext<ExpressionContext>(0);
		}
		public Argument_valueContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_argument_value; } }
		public override void EnterRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.EnterArgument_value(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.ExitArgument_value(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IAqlExpressionVisitor<TResult> typedVisitor = visitor as IAqlExpressionVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitArgument_value(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class Identifier_expressionContext : ParserRuleContext {
		public Identifier2Context id;
		public Member_accessContext ma;
		public Method_argsContext args;
		public Identifier2Context identifier2() {
			return GetRuleContext<Identifier2Context>(0);
		}
		public Member_accessContext[] member_access() {
			return GetRuleContexts<Member_accessContext>();
		}
		public Member_accessContext member_access(int i) {
			return GetRuleContext<Member_accessContext>(i);
		}
		public Method_argsContext method_args() {
			return GetRuleContext<Method_argsContext>(0);
		}
		public Identifier_expressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_identifier_expression; } }
		public override void EnterRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.EnterIdentifier_expression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.ExitIdentifier_expression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IAqlExpressionVisitor<TResult> typedVisitor = visitor as IAqlExpressionVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitIdentifier_expression(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class Identifier2Context : ParserRuleContext {
		public ITerminalNode IDENTIFIER() { return GetToken(AqlExpressionParser.IDENTIFIER, 0); }
		public Identifier2Context(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_identifier2; } }
		public override void EnterRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.EnterIdentifier2(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.ExitIdentifier2(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IAqlExpressionVisitor<TResult> typedVisitor = visitor as IAqlExpressionVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitIdentifier2(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class Member_accessContext : ParserRuleContext {
		public Identifier2Context id;
		public ITerminalNode DOT() { return GetToken(AqlExpressionParser.DOT, 0); }
		public Identifier2Context identifier2() {
			return GetRuleContext<Identifier2Context>(0);
		}
		public Member_accessContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_member_access; } }
		public override void EnterRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.EnterMember_access(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.ExitMember_access(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IAqlExpressionVisitor<TResult> typedVisitor = visitor as IAqlExpressionVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitMember_access(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class Parenthesized_expressionContext : ParserRuleContext {
		public ExpressionContext expression1;
		public ITerminalNode OPEN_PARENS() { return GetToken(AqlExpressionParser.OPEN_PARENS, 0); }
		public ITerminalNode CLOSE_PARENS() { return GetToken(AqlExpressionParser.CLOSE_PARENS, 0); }
		public ExpressionContext expression() {
			return GetRuleContext<ExpressionContext>(0);
		}
		public Parenthesized_expressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_parenthesized_expression; } }
		public override void EnterRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.EnterParenthesized_expression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.ExitParenthesized_expression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IAqlExpressionVisitor<TResult> typedVisitor = visitor as IAqlExpressionVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitParenthesized_expression(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class LiteralContext : ParserRuleContext {
		public Boolean_literalContext boolean;
		public IToken integer;
		public IToken real;
		public IToken string1;
		public Null_literalContext null1;
		public Boolean_literalContext boolean_literal() {
			return GetRuleContext<Boolean_literalContext>(0);
		}
		public ITerminalNode INTEGER_LITERAL() { return GetToken(AqlExpressionParser.INTEGER_LITERAL, 0); }
		public ITerminalNode REAL_LITERAL() { return GetToken(AqlExpressionParser.REAL_LITERAL, 0); }
		public ITerminalNode STRING_LITERAL() { return GetToken(AqlExpressionParser.STRING_LITERAL, 0); }
		public Null_literalContext null_literal() {
			return GetRuleContext<Null_literalContext>(0);
		}
		public LiteralContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_literal; } }
		public override void EnterRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.EnterLiteral(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.ExitLiteral(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IAqlExpressionVisitor<TResult> typedVisitor = visitor as IAqlExpressionVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitLiteral(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class Null_literalContext : ParserRuleContext {
		public IToken literal1;
		public ITerminalNode NULLINTEGER() { return GetToken(AqlExpressionParser.NULLINTEGER, 0); }
		public ITerminalNode NULLREAL() { return GetToken(AqlExpressionParser.NULLREAL, 0); }
		public ITerminalNode NULLBOOLEAN() { return GetToken(AqlExpressionParser.NULLBOOLEAN, 0); }
		public ITerminalNode NULLDATE() { return GetToken(AqlExpressionParser.NULLDATE, 0); }
		public ITerminalNode NULLSTRING() { return GetToken(AqlExpressionParser.NULLSTRING, 0); }
		public ITerminalNode NULL() { return GetToken(AqlExpressionParser.NULL, 0); }
		public Null_literalContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_null_literal; } }
		public override void EnterRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.EnterNull_literal(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.ExitNull_literal(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IAqlExpressionVisitor<TResult> typedVisitor = visitor as IAqlExpressionVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitNull_literal(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class Boolean_literalContext : ParserRuleContext {
		public IToken true1;
		public IToken false1;
		public ITerminalNode TRUE() { return GetToken(AqlExpressionParser.TRUE, 0); }
		public ITerminalNode FALSE() { return GetToken(AqlExpressionParser.FALSE, 0); }
		public Boolean_literalContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_boolean_literal; } }
		public override void EnterRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.EnterBoolean_literal(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IAqlExpressionListener typedListener = listener as IAqlExpressionListener;
			if (typedListener != null) typedListener.ExitBoolean_literal(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IAqlExpressionVisitor<TResult> typedVisitor = visitor as IAqlExpressionVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitBoolean_literal(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public ExpressionContext expression() {
		ExpressionContext _localctx = new ExpressionContext(_ctx, State);
		EnterRule(_localctx, 0, RULE_expression);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 48; conditional_or_expression();
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public Conditional_or_expressionContext conditional_or_expression() {
		Conditional_or_expressionContext _localctx = new Conditional_or_expressionContext(_ctx, State);
		EnterRule(_localctx, 2, RULE_conditional_or_expression);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 50; _localctx.left = conditional_and_expression();
			State = 55;
			_errHandler.Sync(this);
			_la = _input.La(1);
			while (_la==OP_OR) {
				{
				{
				State = 51; _localctx.op = Match(OP_OR);
				State = 52; _localctx.right = conditional_and_expression();
				}
				}
				State = 57;
				_errHandler.Sync(this);
				_la = _input.La(1);
			}
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public Conditional_and_expressionContext conditional_and_expression() {
		Conditional_and_expressionContext _localctx = new Conditional_and_expressionContext(_ctx, State);
		EnterRule(_localctx, 4, RULE_conditional_and_expression);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 58; _localctx.left = equality_expression();
			State = 63;
			_errHandler.Sync(this);
			_la = _input.La(1);
			while (_la==OP_AND) {
				{
				{
				State = 59; _localctx.op = Match(OP_AND);
				State = 60; _localctx.right = equality_expression();
				}
				}
				State = 65;
				_errHandler.Sync(this);
				_la = _input.La(1);
			}
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public Equality_expressionContext equality_expression() {
		Equality_expressionContext _localctx = new Equality_expressionContext(_ctx, State);
		EnterRule(_localctx, 6, RULE_equality_expression);
		int _la;
		try {
			State = 78;
			_errHandler.Sync(this);
			switch ( Interpreter.AdaptivePredict(_input,3,_ctx) ) {
			case 1:
				EnterOuterAlt(_localctx, 1);
				{
				State = 66; _localctx.left = relational_expression();
				State = 71;
				_errHandler.Sync(this);
				_la = _input.La(1);
				while (_la==OP_NE || _la==OP_EQ) {
					{
					{
					State = 67;
					_localctx.op = _input.Lt(1);
					_la = _input.La(1);
					if ( !(_la==OP_NE || _la==OP_EQ) ) {
						_localctx.op = _errHandler.RecoverInline(this);
					}
					else {
						if (_input.La(1) == TokenConstants.Eof) {
							matchedEOF = true;
						}

						_errHandler.ReportMatch(this);
						Consume();
					}
					State = 68; _localctx.right = relational_expression();
					}
					}
					State = 73;
					_errHandler.Sync(this);
					_la = _input.La(1);
				}
				}
				break;

			case 2:
				EnterOuterAlt(_localctx, 2);
				{
				State = 74; is_expression();
				}
				break;

			case 3:
				EnterOuterAlt(_localctx, 3);
				{
				State = 75; in_clause();
				}
				break;

			case 4:
				EnterOuterAlt(_localctx, 4);
				{
				State = 76; like_expression();
				}
				break;

			case 5:
				EnterOuterAlt(_localctx, 5);
				{
				State = 77; between_expression();
				}
				break;
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public Is_expressionContext is_expression() {
		Is_expressionContext _localctx = new Is_expressionContext(_ctx, State);
		EnterRule(_localctx, 8, RULE_is_expression);
		try {
			State = 88;
			_errHandler.Sync(this);
			switch (_input.La(1)) {
			case CLOSE_PARENS:
			case COMMA:
			case OP_AND:
			case OP_OR:
				EnterOuterAlt(_localctx, 1);
				{
				}
				break;
			case T__0:
			case T__1:
			case T__2:
			case T__3:
			case T__4:
			case T__5:
			case T__6:
			case T__7:
			case T__8:
			case T__9:
			case T__10:
			case T__11:
			case T__12:
			case T__13:
			case T__14:
			case T__15:
			case T__16:
			case OPEN_PARENS:
			case PLUS:
			case MINUS:
			case OP_NOT:
			case TRUE:
			case FALSE:
			case BETWEEN:
			case LIKE:
			case NULL:
			case NULLINTEGER:
			case NULLREAL:
			case NULLDATE:
			case NULLBOOLEAN:
			case NULLSTRING:
			case IDENTIFIER:
			case STRING_LITERAL:
			case INTEGER_LITERAL:
			case REAL_LITERAL:
				EnterOuterAlt(_localctx, 2);
				{
				State = 81; _localctx.left = relational_expression();
				State = 82; _localctx.op = Match(OP_IS);
				State = 84;
				_errHandler.Sync(this);
				if (_input.La(1)==NOT) {
					{
					State = 83; _localctx.op_not = Match(NOT);
					}
				}

				State = 86; _localctx.right = Match(NULL);
				}
				break;
			default:
				throw new NoViableAltException(this);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public Relational_expressionContext relational_expression() {
		Relational_expressionContext _localctx = new Relational_expressionContext(_ctx, State);
		EnterRule(_localctx, 10, RULE_relational_expression);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 90; _localctx.left = additive_expression();
			State = 95;
			_errHandler.Sync(this);
			_la = _input.La(1);
			while ((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << LT) | (1L << GT) | (1L << OP_LE) | (1L << OP_GE))) != 0)) {
				{
				{
				State = 91;
				_localctx.op = _input.Lt(1);
				_la = _input.La(1);
				if ( !((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << LT) | (1L << GT) | (1L << OP_LE) | (1L << OP_GE))) != 0)) ) {
					_localctx.op = _errHandler.RecoverInline(this);
				}
				else {
					if (_input.La(1) == TokenConstants.Eof) {
						matchedEOF = true;
					}

					_errHandler.ReportMatch(this);
					Consume();
				}
				State = 92; _localctx.right = additive_expression();
				}
				}
				State = 97;
				_errHandler.Sync(this);
				_la = _input.La(1);
			}
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public In_clauseContext in_clause() {
		In_clauseContext _localctx = new In_clauseContext(_ctx, State);
		EnterRule(_localctx, 12, RULE_in_clause);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 98; _localctx.left = additive_expression();
			State = 100;
			_errHandler.Sync(this);
			if (_input.La(1)==NOT) {
				{
				State = 99; _localctx.op_not = Match(NOT);
				}
			}

			State = 102; _localctx.op = Match(OP_IN);
			State = 103; _localctx.right = method_args();
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public Like_expressionContext like_expression() {
		Like_expressionContext _localctx = new Like_expressionContext(_ctx, State);
		EnterRule(_localctx, 14, RULE_like_expression);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 105; _localctx.left = additive_expression();
			State = 107;
			_errHandler.Sync(this);
			if (_input.La(1)==NOT) {
				{
				State = 106; _localctx.op_not = Match(NOT);
				}
			}

			State = 109; _localctx.op = Match(LIKE);
			State = 110; _localctx.right = additive_expression();
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public Between_expressionContext between_expression() {
		Between_expressionContext _localctx = new Between_expressionContext(_ctx, State);
		EnterRule(_localctx, 16, RULE_between_expression);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 112; _localctx.left = additive_expression();
			State = 114;
			_errHandler.Sync(this);
			if (_input.La(1)==NOT) {
				{
				State = 113; _localctx.op_not = Match(NOT);
				}
			}

			State = 116; _localctx.op = Match(BETWEEN);
			State = 117; _localctx.from = additive_expression();
			State = 118; Match(OP_AND);
			State = 119; _localctx.to = additive_expression();
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public Additive_expressionContext additive_expression() {
		Additive_expressionContext _localctx = new Additive_expressionContext(_ctx, State);
		EnterRule(_localctx, 18, RULE_additive_expression);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 121; _localctx.left = multiplicative_expression();
			State = 126;
			_errHandler.Sync(this);
			_la = _input.La(1);
			while (_la==PLUS || _la==MINUS) {
				{
				{
				State = 122;
				_localctx.op = _input.Lt(1);
				_la = _input.La(1);
				if ( !(_la==PLUS || _la==MINUS) ) {
					_localctx.op = _errHandler.RecoverInline(this);
				}
				else {
					if (_input.La(1) == TokenConstants.Eof) {
						matchedEOF = true;
					}

					_errHandler.ReportMatch(this);
					Consume();
				}
				State = 123; _localctx.right = multiplicative_expression();
				}
				}
				State = 128;
				_errHandler.Sync(this);
				_la = _input.La(1);
			}
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public Multiplicative_expressionContext multiplicative_expression() {
		Multiplicative_expressionContext _localctx = new Multiplicative_expressionContext(_ctx, State);
		EnterRule(_localctx, 20, RULE_multiplicative_expression);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 129; _localctx.left = unary_expression();
			State = 134;
			_errHandler.Sync(this);
			_la = _input.La(1);
			while ((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << STAR) | (1L << DIV) | (1L << PERCENT))) != 0)) {
				{
				{
				State = 130;
				_localctx.op = _input.Lt(1);
				_la = _input.La(1);
				if ( !((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << STAR) | (1L << DIV) | (1L << PERCENT))) != 0)) ) {
					_localctx.op = _errHandler.RecoverInline(this);
				}
				else {
					if (_input.La(1) == TokenConstants.Eof) {
						matchedEOF = true;
					}

					_errHandler.ReportMatch(this);
					Consume();
				}
				State = 131; _localctx.right = unary_expression();
				}
				}
				State = 136;
				_errHandler.Sync(this);
				_la = _input.La(1);
			}
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public Unary_expressionContext unary_expression() {
		Unary_expressionContext _localctx = new Unary_expressionContext(_ctx, State);
		EnterRule(_localctx, 22, RULE_unary_expression);
		try {
			State = 144;
			_errHandler.Sync(this);
			switch (_input.La(1)) {
			case T__0:
			case T__1:
			case T__2:
			case T__3:
			case T__4:
			case T__5:
			case T__6:
			case T__7:
			case T__8:
			case T__9:
			case T__10:
			case T__11:
			case T__12:
			case T__13:
			case T__14:
			case T__15:
			case T__16:
			case OPEN_PARENS:
			case TRUE:
			case FALSE:
			case BETWEEN:
			case LIKE:
			case NULL:
			case NULLINTEGER:
			case NULLREAL:
			case NULLDATE:
			case NULLBOOLEAN:
			case NULLSTRING:
			case IDENTIFIER:
			case STRING_LITERAL:
			case INTEGER_LITERAL:
			case REAL_LITERAL:
				EnterOuterAlt(_localctx, 1);
				{
				State = 137; _localctx.pri = primary_expression();
				}
				break;
			case PLUS:
				EnterOuterAlt(_localctx, 2);
				{
				State = 138; _localctx.op = Match(PLUS);
				State = 139; _localctx.operand = unary_expression();
				}
				break;
			case MINUS:
				EnterOuterAlt(_localctx, 3);
				{
				State = 140; _localctx.op = Match(MINUS);
				State = 141; _localctx.operand = unary_expression();
				}
				break;
			case OP_NOT:
				EnterOuterAlt(_localctx, 4);
				{
				State = 142; _localctx.op = Match(OP_NOT);
				State = 143; _localctx.operand = unary_expression();
				}
				break;
			default:
				throw new NoViableAltException(this);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public Primary_expressionContext primary_expression() {
		Primary_expressionContext _localctx = new Primary_expressionContext(_ctx, State);
		EnterRule(_localctx, 24, RULE_primary_expression);
		try {
			State = 149;
			_errHandler.Sync(this);
			switch (_input.La(1)) {
			case TRUE:
			case FALSE:
			case NULL:
			case NULLINTEGER:
			case NULLREAL:
			case NULLDATE:
			case NULLBOOLEAN:
			case NULLSTRING:
			case STRING_LITERAL:
			case INTEGER_LITERAL:
			case REAL_LITERAL:
				EnterOuterAlt(_localctx, 1);
				{
				State = 146; _localctx.literal1 = literal();
				}
				break;
			case T__0:
			case T__1:
			case T__2:
			case T__3:
			case T__4:
			case T__5:
			case T__6:
			case T__7:
			case T__8:
			case T__9:
			case T__10:
			case T__11:
			case T__12:
			case T__13:
			case T__14:
			case T__15:
			case T__16:
			case BETWEEN:
			case LIKE:
			case IDENTIFIER:
				EnterOuterAlt(_localctx, 2);
				{
				State = 147; _localctx.idex = identifier_expression();
				}
				break;
			case OPEN_PARENS:
				EnterOuterAlt(_localctx, 3);
				{
				State = 148; _localctx.parentheses = parenthesized_expression();
				}
				break;
			default:
				throw new NoViableAltException(this);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public Method_argsContext method_args() {
		Method_argsContext _localctx = new Method_argsContext(_ctx, State);
		EnterRule(_localctx, 26, RULE_method_args);
		try {
			State = 157;
			_errHandler.Sync(this);
			switch ( Interpreter.AdaptivePredict(_input,14,_ctx) ) {
			case 1:
				EnterOuterAlt(_localctx, 1);
				{
				State = 151; Match(OPEN_PARENS);
				State = 152; Match(CLOSE_PARENS);
				}
				break;

			case 2:
				EnterOuterAlt(_localctx, 2);
				{
				State = 153; Match(OPEN_PARENS);
				State = 154; _localctx.args = argument_list();
				State = 155; Match(CLOSE_PARENS);
				}
				break;
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public Argument_listContext argument_list() {
		Argument_listContext _localctx = new Argument_listContext(_ctx, State);
		EnterRule(_localctx, 28, RULE_argument_list);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 159; _localctx.arg = argument_value();
			State = 164;
			_errHandler.Sync(this);
			_la = _input.La(1);
			while (_la==COMMA) {
				{
				{
				State = 160; Match(COMMA);
				State = 161; _localctx.nextarg = argument_value();
				}
				}
				State = 166;
				_errHandler.Sync(this);
				_la = _input.La(1);
			}
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public Identifier_listContext identifier_list() {
		Identifier_listContext _localctx = new Identifier_listContext(_ctx, State);
		EnterRule(_localctx, 30, RULE_identifier_list);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 167; Match(OPEN_PARENS);
			State = 168; identifier_expression();
			State = 173;
			_errHandler.Sync(this);
			_la = _input.La(1);
			while (_la==COMMA) {
				{
				{
				State = 169; Match(COMMA);
				State = 170; _localctx.nextarg = identifier_expression();
				}
				}
				State = 175;
				_errHandler.Sync(this);
				_la = _input.La(1);
			}
			State = 176; Match(CLOSE_PARENS);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public Argument_valueContext argument_value() {
		Argument_valueContext _localctx = new Argument_valueContext(_ctx, State);
		EnterRule(_localctx, 32, RULE_argument_value);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 178; _localctx.expression1 = expression();
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public Identifier_expressionContext identifier_expression() {
		Identifier_expressionContext _localctx = new Identifier_expressionContext(_ctx, State);
		EnterRule(_localctx, 34, RULE_identifier_expression);
		int _la;
		try {
			State = 190;
			_errHandler.Sync(this);
			switch ( Interpreter.AdaptivePredict(_input,18,_ctx) ) {
			case 1:
				EnterOuterAlt(_localctx, 1);
				{
				State = 180; _localctx.id = identifier2();
				State = 184;
				_errHandler.Sync(this);
				_la = _input.La(1);
				while (_la==DOT) {
					{
					{
					State = 181; _localctx.ma = member_access();
					}
					}
					State = 186;
					_errHandler.Sync(this);
					_la = _input.La(1);
				}
				}
				break;

			case 2:
				EnterOuterAlt(_localctx, 2);
				{
				State = 187; _localctx.id = identifier2();
				State = 188; _localctx.args = method_args();
				}
				break;
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public Identifier2Context identifier2() {
		Identifier2Context _localctx = new Identifier2Context(_ctx, State);
		EnterRule(_localctx, 36, RULE_identifier2);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 192;
			_la = _input.La(1);
			if ( !((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << T__0) | (1L << T__1) | (1L << T__2) | (1L << T__3) | (1L << T__4) | (1L << T__5) | (1L << T__6) | (1L << T__7) | (1L << T__8) | (1L << T__9) | (1L << T__10) | (1L << T__11) | (1L << T__12) | (1L << T__13) | (1L << T__14) | (1L << T__15) | (1L << T__16) | (1L << BETWEEN) | (1L << LIKE))) != 0) || _la==IDENTIFIER) ) {
				_errHandler.RecoverInline(this);
			}
			else {
				if (_input.La(1) == TokenConstants.Eof) {
					matchedEOF = true;
				}

				_errHandler.ReportMatch(this);
				Consume();
			}
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public Member_accessContext member_access() {
		Member_accessContext _localctx = new Member_accessContext(_ctx, State);
		EnterRule(_localctx, 38, RULE_member_access);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 194; Match(DOT);
			State = 195; _localctx.id = identifier2();
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public Parenthesized_expressionContext parenthesized_expression() {
		Parenthesized_expressionContext _localctx = new Parenthesized_expressionContext(_ctx, State);
		EnterRule(_localctx, 40, RULE_parenthesized_expression);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 197; Match(OPEN_PARENS);
			State = 198; _localctx.expression1 = expression();
			State = 199; Match(CLOSE_PARENS);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public LiteralContext literal() {
		LiteralContext _localctx = new LiteralContext(_ctx, State);
		EnterRule(_localctx, 42, RULE_literal);
		try {
			State = 206;
			_errHandler.Sync(this);
			switch (_input.La(1)) {
			case TRUE:
			case FALSE:
				EnterOuterAlt(_localctx, 1);
				{
				State = 201; _localctx.boolean = boolean_literal();
				}
				break;
			case INTEGER_LITERAL:
				EnterOuterAlt(_localctx, 2);
				{
				State = 202; _localctx.integer = Match(INTEGER_LITERAL);
				}
				break;
			case REAL_LITERAL:
				EnterOuterAlt(_localctx, 3);
				{
				State = 203; _localctx.real = Match(REAL_LITERAL);
				}
				break;
			case STRING_LITERAL:
				EnterOuterAlt(_localctx, 4);
				{
				State = 204; _localctx.string1 = Match(STRING_LITERAL);
				}
				break;
			case NULL:
			case NULLINTEGER:
			case NULLREAL:
			case NULLDATE:
			case NULLBOOLEAN:
			case NULLSTRING:
				EnterOuterAlt(_localctx, 5);
				{
				State = 205; _localctx.null1 = null_literal();
				}
				break;
			default:
				throw new NoViableAltException(this);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public Null_literalContext null_literal() {
		Null_literalContext _localctx = new Null_literalContext(_ctx, State);
		EnterRule(_localctx, 44, RULE_null_literal);
		try {
			State = 214;
			_errHandler.Sync(this);
			switch (_input.La(1)) {
			case NULLINTEGER:
				EnterOuterAlt(_localctx, 1);
				{
				State = 208; _localctx.literal1 = Match(NULLINTEGER);
				}
				break;
			case NULLREAL:
				EnterOuterAlt(_localctx, 2);
				{
				State = 209; _localctx.literal1 = Match(NULLREAL);
				}
				break;
			case NULLBOOLEAN:
				EnterOuterAlt(_localctx, 3);
				{
				State = 210; _localctx.literal1 = Match(NULLBOOLEAN);
				}
				break;
			case NULLDATE:
				EnterOuterAlt(_localctx, 4);
				{
				State = 211; _localctx.literal1 = Match(NULLDATE);
				}
				break;
			case NULLSTRING:
				EnterOuterAlt(_localctx, 5);
				{
				State = 212; _localctx.literal1 = Match(NULLSTRING);
				}
				break;
			case NULL:
				EnterOuterAlt(_localctx, 6);
				{
				State = 213; _localctx.literal1 = Match(NULL);
				}
				break;
			default:
				throw new NoViableAltException(this);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public Boolean_literalContext boolean_literal() {
		Boolean_literalContext _localctx = new Boolean_literalContext(_ctx, State);
		EnterRule(_localctx, 46, RULE_boolean_literal);
		try {
			State = 218;
			_errHandler.Sync(this);
			switch (_input.La(1)) {
			case TRUE:
				EnterOuterAlt(_localctx, 1);
				{
				State = 216; _localctx.true1 = Match(TRUE);
				}
				break;
			case FALSE:
				EnterOuterAlt(_localctx, 2);
				{
				State = 217; _localctx.false1 = Match(FALSE);
				}
				break;
			default:
				throw new NoViableAltException(this);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	public static readonly string _serializedATN = "";

	public static readonly ATN _ATN =
		new ATNDeserializer().Deserialize(_serializedATN.ToCharArray());
}
