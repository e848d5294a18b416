namespace Selmerel.Parsers.Monarch {
// Generated from Monarch.g4 by ANTLR 4.6.6
#pragma warning disable 0162
#pragma warning disable 1591
using System;
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using DFA = Antlr4.Runtime.Dfa.DFA;

[System.CodeDom.Compiler.GeneratedCodeAttribute("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public class MonarchParser : Parser {
	public const int
		DELIMITED_COMMENT=1, SINGLE_LINE_COMMENT=2, OPEN_BRACKET=3, CLOSE_BRACKET=4, 
		OPEN_PARENS=5, CLOSE_PARENS=6, SINGLE_QUOTE=7, DOT=8, COMMA=9, COLON=10, 
		SEMICOLON=11, PLUS=12, MINUS=13, STAR=14, DIV=15, PERCENT=16, CARET=17, 
		BANG=18, OP_NE=19, LT=20, GT=21, OP_AND=22, OP_OR=23, OP_NOT=24, OP_IN=25, 
		OP_NOTIN=26, OP_EQ=27, OP_LE=28, OP_GE=29, TRUE=30, FALSE=31, NULL=32, 
		NULLINTEGER=33, NULLREAL=34, NULLSTRING=35, NULLBOOLEAN=36, NULLDATE=37, 
		QUOTE=38, DOUBLE_QUOTE=39, BACK_SLASH=40, DOUBLE_BACK_SLASH=41, WHITESPACE=42, 
		IDENTIFIER=43, STRING_LITERAL=44, INTEGER_LITERAL=45, REAL_LITERAL=46;
	public const int
		RULE_prog = 0, RULE_expression = 1, RULE_conditional_or_expression = 2, 
		RULE_conditional_and_expression = 3, RULE_equality_expression = 4, RULE_relational_expression = 5, 
		RULE_in_clause = 6, RULE_additive_expression = 7, RULE_multiplicative_expression = 8, 
		RULE_unary_expression = 9, RULE_primary_expression = 10, RULE_primary_expression_start = 11, 
		RULE_in_clause_args = 12, RULE_method_invocation = 13, RULE_argument_list = 14, 
		RULE_argument_value = 15, RULE_member_access = 16, RULE_parenthesized_expression = 17, 
		RULE_literal = 18, RULE_null_literal = 19, RULE_boolean_literal = 20;
	public static readonly string[] ruleNames = {
		"prog", "expression", "conditional_or_expression", "conditional_and_expression", 
		"equality_expression", "relational_expression", "in_clause", "additive_expression", 
		"multiplicative_expression", "unary_expression", "primary_expression", 
		"primary_expression_start", "in_clause_args", "method_invocation", "argument_list", 
		"argument_value", "member_access", "parenthesized_expression", "literal", 
		"null_literal", "boolean_literal"
	};

	private static readonly string[] _LiteralNames = {
		null, null, null, "'['", "']'", "'('", "')'", null, "'.'", "','", "':'", 
		"';'", "'+'", "'-'", "'*'", "'/'", "'%'", "'^'", "'!'", null, "'<'", "'>'", 
		"'.and.'", "'.or.'", "'.not.'", "'.in.'", "'.notin.'", "'='", "'<='", 
		"'>='", "'true'", "'false'", "'null'", "'null_integer'", "'null_real'", 
		"'null_string'", "'null_boolean'", "'null_date'", null, "'\"'", "'\\'", 
		"'\\\\'"
	};
	private static readonly string[] _SymbolicNames = {
		null, "DELIMITED_COMMENT", "SINGLE_LINE_COMMENT", "OPEN_BRACKET", "CLOSE_BRACKET", 
		"OPEN_PARENS", "CLOSE_PARENS", "SINGLE_QUOTE", "DOT", "COMMA", "COLON", 
		"SEMICOLON", "PLUS", "MINUS", "STAR", "DIV", "PERCENT", "CARET", "BANG", 
		"OP_NE", "LT", "GT", "OP_AND", "OP_OR", "OP_NOT", "OP_IN", "OP_NOTIN", 
		"OP_EQ", "OP_LE", "OP_GE", "TRUE", "FALSE", "NULL", "NULLINTEGER", "NULLREAL", 
		"NULLSTRING", "NULLBOOLEAN", "NULLDATE", "QUOTE", "DOUBLE_QUOTE", "BACK_SLASH", 
		"DOUBLE_BACK_SLASH", "WHITESPACE", "IDENTIFIER", "STRING_LITERAL", "INTEGER_LITERAL", 
		"REAL_LITERAL"
	};
	public static readonly IVocabulary DefaultVocabulary = new Vocabulary(_LiteralNames, _SymbolicNames);

	[Obsolete("Use Vocabulary instead.")]
	public static readonly string[] tokenNames = GenerateTokenNames(DefaultVocabulary, _SymbolicNames.Length);

	private static string[] GenerateTokenNames(IVocabulary vocabulary, int length) {
		string[] names = new string[length];
		for (int i = 0; i < names.Length; i++) {
			names[i] = vocabulary.GetLiteralName(i);
			if (names[i] == null) {
				names[i] = vocabulary.GetSymbolicName(i);
			}
			if (names[i] == null) {
				names[i] = "<INVALID>";
			}
		}
		return names;
	}

	[Obsolete("Use IRecognizer.Vocabulary instead.")]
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

	public override string GrammarFileName { get { return "Monarch.g4"; } }

	public override string[] RuleNames { get { return ruleNames; } }

	public override string SerializedAtn { get { return _serializedATN; } }

	public MonarchParser(ITokenStream input)
		: base(input)
	{
		_interp = new ParserATNSimulator(this, _ATN);
	}
	public class ProgContext : ParserRuleContext {
		public ExpressionContext expression() {
			return GetRuleContext<ExpressionContext>(0);
		}
		public ProgContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_prog; } }
		public override void EnterRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.EnterProg(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.ExitProg(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IMonarchVisitor<TResult> typedVisitor = visitor as IMonarchVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitProg(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public ProgContext prog() {
		ProgContext _localctx = new ProgContext(_ctx, State);
		EnterRule(_localctx, 0, RULE_prog);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 42;
			expression();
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

	public class ExpressionContext : ParserRuleContext {
		public Conditional_or_expressionContext conditional_or_expression() {
			return GetRuleContext<Conditional_or_expressionContext>(0);
		}
		public ExpressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_expression; } }
		public override void EnterRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.EnterExpression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.ExitExpression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IMonarchVisitor<TResult> typedVisitor = visitor as IMonarchVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitExpression(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public ExpressionContext expression() {
		ExpressionContext _localctx = new ExpressionContext(_ctx, State);
		EnterRule(_localctx, 2, RULE_expression);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 44;
			conditional_or_expression();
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

	public class Conditional_or_expressionContext : ParserRuleContext {
		public IToken op;
		public Conditional_and_expressionContext left;
		public Conditional_and_expressionContext right;
		public Conditional_and_expressionContext[] conditional_and_expression() {
			return GetRuleContexts<Conditional_and_expressionContext>();
		}
		public Conditional_and_expressionContext conditional_and_expression(int i) {
			return GetRuleContext<Conditional_and_expressionContext>(i);
		}
		public ITerminalNode[] OP_OR() { return GetTokens(MonarchParser.OP_OR); }
		public ITerminalNode OP_OR(int i) {
			return GetToken(MonarchParser.OP_OR, i);
		}
		public Conditional_or_expressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_conditional_or_expression; } }
		public override void EnterRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.EnterConditional_or_expression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.ExitConditional_or_expression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IMonarchVisitor<TResult> typedVisitor = visitor as IMonarchVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitConditional_or_expression(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public Conditional_or_expressionContext conditional_or_expression() {
		Conditional_or_expressionContext _localctx = new Conditional_or_expressionContext(_ctx, State);
		EnterRule(_localctx, 4, RULE_conditional_or_expression);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 46;
			_localctx.left = conditional_and_expression();
			State = 51;
			_errHandler.Sync(this);
			_la = _input.La(1);
			while (_la==OP_OR) {
				{
				{
				State = 47;
				_localctx.op = Match(OP_OR);
				State = 48;
				_localctx.right = conditional_and_expression();
				}
				}
				State = 53;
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

	public class Conditional_and_expressionContext : ParserRuleContext {
		public IToken op;
		public Equality_expressionContext left;
		public Equality_expressionContext right;
		public Equality_expressionContext[] equality_expression() {
			return GetRuleContexts<Equality_expressionContext>();
		}
		public Equality_expressionContext equality_expression(int i) {
			return GetRuleContext<Equality_expressionContext>(i);
		}
		public ITerminalNode[] OP_AND() { return GetTokens(MonarchParser.OP_AND); }
		public ITerminalNode OP_AND(int i) {
			return GetToken(MonarchParser.OP_AND, i);
		}
		public Conditional_and_expressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_conditional_and_expression; } }
		public override void EnterRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.EnterConditional_and_expression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.ExitConditional_and_expression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IMonarchVisitor<TResult> typedVisitor = visitor as IMonarchVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitConditional_and_expression(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public Conditional_and_expressionContext conditional_and_expression() {
		Conditional_and_expressionContext _localctx = new Conditional_and_expressionContext(_ctx, State);
		EnterRule(_localctx, 6, RULE_conditional_and_expression);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 54;
			_localctx.left = equality_expression();
			State = 59;
			_errHandler.Sync(this);
			_la = _input.La(1);
			while (_la==OP_AND) {
				{
				{
				State = 55;
				_localctx.op = Match(OP_AND);
				State = 56;
				_localctx.right = equality_expression();
				}
				}
				State = 61;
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

	public class Equality_expressionContext : ParserRuleContext {
		public IToken op;
		public Relational_expressionContext left;
		public Relational_expressionContext right;
		public Relational_expressionContext[] relational_expression() {
			return GetRuleContexts<Relational_expressionContext>();
		}
		public Relational_expressionContext relational_expression(int i) {
			return GetRuleContext<Relational_expressionContext>(i);
		}
		public ITerminalNode[] OP_EQ() { return GetTokens(MonarchParser.OP_EQ); }
		public ITerminalNode OP_EQ(int i) {
			return GetToken(MonarchParser.OP_EQ, i);
		}
		public ITerminalNode[] OP_NE() { return GetTokens(MonarchParser.OP_NE); }
		public ITerminalNode OP_NE(int i) {
			return GetToken(MonarchParser.OP_NE, i);
		}
		public In_clauseContext in_clause() {
			return GetRuleContext<In_clauseContext>(0);
		}
		public Equality_expressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_equality_expression; } }
		public override void EnterRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.EnterEquality_expression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.ExitEquality_expression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IMonarchVisitor<TResult> typedVisitor = visitor as IMonarchVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitEquality_expression(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public Equality_expressionContext equality_expression() {
		Equality_expressionContext _localctx = new Equality_expressionContext(_ctx, State);
		EnterRule(_localctx, 8, RULE_equality_expression);
		int _la;
		try {
			State = 71;
			_errHandler.Sync(this);
			switch ( Interpreter.AdaptivePredict(_input,3,_ctx) ) {
			case 1:
				EnterOuterAlt(_localctx, 1);
				{
				State = 62;
				_localctx.left = relational_expression();
				State = 67;
				_errHandler.Sync(this);
				_la = _input.La(1);
				while (_la==OP_NE || _la==OP_EQ) {
					{
					{
					State = 63;
					_localctx.op = _input.Lt(1);
					_la = _input.La(1);
					if ( !(_la==OP_NE || _la==OP_EQ) ) {
						_localctx.op = _errHandler.RecoverInline(this);
					}
					else {
						if ( _input.La(1)==TokenConstants.Eof ) matchedEOF = true;
						_errHandler.ReportMatch(this);
						Consume();
					}
					State = 64;
					_localctx.right = relational_expression();
					}
					}
					State = 69;
					_errHandler.Sync(this);
					_la = _input.La(1);
				}
				}
				break;
			case 2:
				EnterOuterAlt(_localctx, 2);
				{
				State = 70;
				in_clause();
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

	public class Relational_expressionContext : ParserRuleContext {
		public IToken op;
		public Additive_expressionContext left;
		public Additive_expressionContext right;
		public Additive_expressionContext[] additive_expression() {
			return GetRuleContexts<Additive_expressionContext>();
		}
		public Additive_expressionContext additive_expression(int i) {
			return GetRuleContext<Additive_expressionContext>(i);
		}
		public ITerminalNode[] LT() { return GetTokens(MonarchParser.LT); }
		public ITerminalNode LT(int i) {
			return GetToken(MonarchParser.LT, i);
		}
		public ITerminalNode[] GT() { return GetTokens(MonarchParser.GT); }
		public ITerminalNode GT(int i) {
			return GetToken(MonarchParser.GT, i);
		}
		public ITerminalNode[] OP_LE() { return GetTokens(MonarchParser.OP_LE); }
		public ITerminalNode OP_LE(int i) {
			return GetToken(MonarchParser.OP_LE, i);
		}
		public ITerminalNode[] OP_GE() { return GetTokens(MonarchParser.OP_GE); }
		public ITerminalNode OP_GE(int i) {
			return GetToken(MonarchParser.OP_GE, i);
		}
		public Relational_expressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_relational_expression; } }
		public override void EnterRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.EnterRelational_expression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.ExitRelational_expression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IMonarchVisitor<TResult> typedVisitor = visitor as IMonarchVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitRelational_expression(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public Relational_expressionContext relational_expression() {
		Relational_expressionContext _localctx = new Relational_expressionContext(_ctx, State);
		EnterRule(_localctx, 10, RULE_relational_expression);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 73;
			_localctx.left = additive_expression();
			State = 78;
			_errHandler.Sync(this);
			_la = _input.La(1);
			while ((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << LT) | (1L << GT) | (1L << OP_LE) | (1L << OP_GE))) != 0)) {
				{
				{
				State = 74;
				_localctx.op = _input.Lt(1);
				_la = _input.La(1);
				if ( !((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << LT) | (1L << GT) | (1L << OP_LE) | (1L << OP_GE))) != 0)) ) {
					_localctx.op = _errHandler.RecoverInline(this);
				}
				else {
					if ( _input.La(1)==TokenConstants.Eof ) matchedEOF = true;
					_errHandler.ReportMatch(this);
					Consume();
				}
				State = 75;
				_localctx.right = additive_expression();
				}
				}
				State = 80;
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

	public class In_clauseContext : ParserRuleContext {
		public IToken op;
		public Additive_expressionContext left;
		public In_clause_argsContext right;
		public Additive_expressionContext additive_expression() {
			return GetRuleContext<Additive_expressionContext>(0);
		}
		public In_clause_argsContext in_clause_args() {
			return GetRuleContext<In_clause_argsContext>(0);
		}
		public ITerminalNode OP_IN() { return GetToken(MonarchParser.OP_IN, 0); }
		public ITerminalNode OP_NOTIN() { return GetToken(MonarchParser.OP_NOTIN, 0); }
		public In_clauseContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_in_clause; } }
		public override void EnterRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.EnterIn_clause(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.ExitIn_clause(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IMonarchVisitor<TResult> typedVisitor = visitor as IMonarchVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitIn_clause(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public In_clauseContext in_clause() {
		In_clauseContext _localctx = new In_clauseContext(_ctx, State);
		EnterRule(_localctx, 12, RULE_in_clause);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 81;
			_localctx.left = additive_expression();
			State = 82;
			_localctx.op = _input.Lt(1);
			_la = _input.La(1);
			if ( !(_la==OP_IN || _la==OP_NOTIN) ) {
				_localctx.op = _errHandler.RecoverInline(this);
			}
			else {
				if ( _input.La(1)==TokenConstants.Eof ) matchedEOF = true;
				_errHandler.ReportMatch(this);
				Consume();
			}
			State = 83;
			_localctx.right = in_clause_args();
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

	public class Additive_expressionContext : ParserRuleContext {
		public IToken op;
		public Multiplicative_expressionContext left;
		public Multiplicative_expressionContext right;
		public Multiplicative_expressionContext[] multiplicative_expression() {
			return GetRuleContexts<Multiplicative_expressionContext>();
		}
		public Multiplicative_expressionContext multiplicative_expression(int i) {
			return GetRuleContext<Multiplicative_expressionContext>(i);
		}
		public ITerminalNode[] PLUS() { return GetTokens(MonarchParser.PLUS); }
		public ITerminalNode PLUS(int i) {
			return GetToken(MonarchParser.PLUS, i);
		}
		public ITerminalNode[] MINUS() { return GetTokens(MonarchParser.MINUS); }
		public ITerminalNode MINUS(int i) {
			return GetToken(MonarchParser.MINUS, i);
		}
		public Additive_expressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_additive_expression; } }
		public override void EnterRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.EnterAdditive_expression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.ExitAdditive_expression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IMonarchVisitor<TResult> typedVisitor = visitor as IMonarchVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitAdditive_expression(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public Additive_expressionContext additive_expression() {
		Additive_expressionContext _localctx = new Additive_expressionContext(_ctx, State);
		EnterRule(_localctx, 14, RULE_additive_expression);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 85;
			_localctx.left = multiplicative_expression();
			State = 90;
			_errHandler.Sync(this);
			_la = _input.La(1);
			while (_la==PLUS || _la==MINUS) {
				{
				{
				State = 86;
				_localctx.op = _input.Lt(1);
				_la = _input.La(1);
				if ( !(_la==PLUS || _la==MINUS) ) {
					_localctx.op = _errHandler.RecoverInline(this);
				}
				else {
					if ( _input.La(1)==TokenConstants.Eof ) matchedEOF = true;
					_errHandler.ReportMatch(this);
					Consume();
				}
				State = 87;
				_localctx.right = multiplicative_expression();
				}
				}
				State = 92;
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

	public class Multiplicative_expressionContext : ParserRuleContext {
		public IToken op;
		public Unary_expressionContext left;
		public Unary_expressionContext right;
		public Unary_expressionContext[] unary_expression() {
			return GetRuleContexts<Unary_expressionContext>();
		}
		public Unary_expressionContext unary_expression(int i) {
			return GetRuleContext<Unary_expressionContext>(i);
		}
		public ITerminalNode[] STAR() { return GetTokens(MonarchParser.STAR); }
		public ITerminalNode STAR(int i) {
			return GetToken(MonarchParser.STAR, i);
		}
		public ITerminalNode[] DIV() { return GetTokens(MonarchParser.DIV); }
		public ITerminalNode DIV(int i) {
			return GetToken(MonarchParser.DIV, i);
		}
		public ITerminalNode[] PERCENT() { return GetTokens(MonarchParser.PERCENT); }
		public ITerminalNode PERCENT(int i) {
			return GetToken(MonarchParser.PERCENT, i);
		}
		public Multiplicative_expressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_multiplicative_expression; } }
		public override void EnterRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.EnterMultiplicative_expression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.ExitMultiplicative_expression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IMonarchVisitor<TResult> typedVisitor = visitor as IMonarchVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitMultiplicative_expression(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public Multiplicative_expressionContext multiplicative_expression() {
		Multiplicative_expressionContext _localctx = new Multiplicative_expressionContext(_ctx, State);
		EnterRule(_localctx, 16, RULE_multiplicative_expression);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 93;
			_localctx.left = unary_expression();
			State = 98;
			_errHandler.Sync(this);
			_la = _input.La(1);
			while ((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << STAR) | (1L << DIV) | (1L << PERCENT))) != 0)) {
				{
				{
				State = 94;
				_localctx.op = _input.Lt(1);
				_la = _input.La(1);
				if ( !((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << STAR) | (1L << DIV) | (1L << PERCENT))) != 0)) ) {
					_localctx.op = _errHandler.RecoverInline(this);
				}
				else {
					if ( _input.La(1)==TokenConstants.Eof ) matchedEOF = true;
					_errHandler.ReportMatch(this);
					Consume();
				}
				State = 95;
				_localctx.right = unary_expression();
				}
				}
				State = 100;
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

	public class Unary_expressionContext : ParserRuleContext {
		public Primary_expressionContext pri;
		public IToken op;
		public Unary_expressionContext operand;
		public Primary_expressionContext primary_expression() {
			return GetRuleContext<Primary_expressionContext>(0);
		}
		public ITerminalNode PLUS() { return GetToken(MonarchParser.PLUS, 0); }
		public Unary_expressionContext unary_expression() {
			return GetRuleContext<Unary_expressionContext>(0);
		}
		public ITerminalNode MINUS() { return GetToken(MonarchParser.MINUS, 0); }
		public ITerminalNode OP_NOT() { return GetToken(MonarchParser.OP_NOT, 0); }
		public Unary_expressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_unary_expression; } }
		public override void EnterRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.EnterUnary_expression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.ExitUnary_expression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IMonarchVisitor<TResult> typedVisitor = visitor as IMonarchVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitUnary_expression(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public Unary_expressionContext unary_expression() {
		Unary_expressionContext _localctx = new Unary_expressionContext(_ctx, State);
		EnterRule(_localctx, 18, RULE_unary_expression);
		try {
			State = 108;
			_errHandler.Sync(this);
			switch (_input.La(1)) {
			case TRUE:
			case FALSE:
			case NULL:
			case NULLINTEGER:
			case NULLREAL:
			case NULLSTRING:
			case NULLBOOLEAN:
			case NULLDATE:
			case IDENTIFIER:
			case STRING_LITERAL:
			case INTEGER_LITERAL:
			case REAL_LITERAL:
			case OPEN_PARENS:
				EnterOuterAlt(_localctx, 1);
				{
				State = 101;
				_localctx.pri = primary_expression();
				}
				break;
			case PLUS:
				EnterOuterAlt(_localctx, 2);
				{
				State = 102;
				_localctx.op = Match(PLUS);
				State = 103;
				_localctx.operand = unary_expression();
				}
				break;
			case MINUS:
				EnterOuterAlt(_localctx, 3);
				{
				State = 104;
				_localctx.op = Match(MINUS);
				State = 105;
				_localctx.operand = unary_expression();
				}
				break;
			case OP_NOT:
				EnterOuterAlt(_localctx, 4);
				{
				State = 106;
				_localctx.op = Match(OP_NOT);
				State = 107;
				_localctx.operand = unary_expression();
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

	public class Primary_expressionContext : ParserRuleContext {
		public Primary_expression_startContext pes;
		public Member_accessContext member;
		public Method_invocationContext method;
		public Primary_expression_startContext primary_expression_start() {
			return GetRuleContext<Primary_expression_startContext>(0);
		}
		public Member_accessContext member_access() {
			return GetRuleContext<Member_accessContext>(0);
		}
		public Method_invocationContext method_invocation() {
			return GetRuleContext<Method_invocationContext>(0);
		}
		public Primary_expressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_primary_expression; } }
		public override void EnterRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.EnterPrimary_expression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.ExitPrimary_expression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IMonarchVisitor<TResult> typedVisitor = visitor as IMonarchVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitPrimary_expression(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public Primary_expressionContext primary_expression() {
		Primary_expressionContext _localctx = new Primary_expressionContext(_ctx, State);
		EnterRule(_localctx, 20, RULE_primary_expression);
		try {
			State = 117;
			_errHandler.Sync(this);
			switch ( Interpreter.AdaptivePredict(_input,8,_ctx) ) {
			case 1:
				EnterOuterAlt(_localctx, 1);
				{
				State = 110;
				_localctx.pes = primary_expression_start();
				}
				break;
			case 2:
				EnterOuterAlt(_localctx, 2);
				{
				State = 111;
				_localctx.pes = primary_expression_start();
				State = 112;
				_localctx.member = member_access();
				}
				break;
			case 3:
				EnterOuterAlt(_localctx, 3);
				{
				State = 114;
				_localctx.pes = primary_expression_start();
				State = 115;
				_localctx.method = method_invocation();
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

	public class Primary_expression_startContext : ParserRuleContext {
		public LiteralContext literal1;
		public IToken identifier1;
		public Parenthesized_expressionContext parentheses;
		public LiteralContext literal() {
			return GetRuleContext<LiteralContext>(0);
		}
		public ITerminalNode IDENTIFIER() { return GetToken(MonarchParser.IDENTIFIER, 0); }
		public Parenthesized_expressionContext parenthesized_expression() {
			return GetRuleContext<Parenthesized_expressionContext>(0);
		}
		public Primary_expression_startContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_primary_expression_start; } }
		public override void EnterRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.EnterPrimary_expression_start(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.ExitPrimary_expression_start(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IMonarchVisitor<TResult> typedVisitor = visitor as IMonarchVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitPrimary_expression_start(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public Primary_expression_startContext primary_expression_start() {
		Primary_expression_startContext _localctx = new Primary_expression_startContext(_ctx, State);
		EnterRule(_localctx, 22, RULE_primary_expression_start);
		try {
			State = 122;
			_errHandler.Sync(this);
			switch (_input.La(1)) {
			case TRUE:
			case FALSE:
			case NULL:
			case NULLINTEGER:
			case NULLREAL:
			case NULLSTRING:
			case NULLBOOLEAN:
			case NULLDATE:
			case STRING_LITERAL:
			case INTEGER_LITERAL:
			case REAL_LITERAL:
				EnterOuterAlt(_localctx, 1);
				{
				State = 119;
				_localctx.literal1 = literal();
				}
				break;
			case IDENTIFIER:
				EnterOuterAlt(_localctx, 2);
				{
				State = 120;
				_localctx.identifier1 = Match(IDENTIFIER);
				}
				break;
			case OPEN_PARENS:
				EnterOuterAlt(_localctx, 3);
				{
				State = 121;
				_localctx.parentheses = parenthesized_expression();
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

	public class In_clause_argsContext : ParserRuleContext {
		public Argument_listContext args;
		public ITerminalNode OPEN_PARENS() { return GetToken(MonarchParser.OPEN_PARENS, 0); }
		public ITerminalNode CLOSE_PARENS() { return GetToken(MonarchParser.CLOSE_PARENS, 0); }
		public Argument_listContext argument_list() {
			return GetRuleContext<Argument_listContext>(0);
		}
		public In_clause_argsContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_in_clause_args; } }
		public override void EnterRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.EnterIn_clause_args(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.ExitIn_clause_args(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IMonarchVisitor<TResult> typedVisitor = visitor as IMonarchVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitIn_clause_args(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public In_clause_argsContext in_clause_args() {
		In_clause_argsContext _localctx = new In_clause_argsContext(_ctx, State);
		EnterRule(_localctx, 24, RULE_in_clause_args);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 124;
			Match(OPEN_PARENS);
			State = 125;
			_localctx.args = argument_list();
			State = 126;
			Match(CLOSE_PARENS);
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

	public class Method_invocationContext : ParserRuleContext {
		public Argument_listContext args;
		public ITerminalNode OPEN_PARENS() { return GetToken(MonarchParser.OPEN_PARENS, 0); }
		public ITerminalNode CLOSE_PARENS() { return GetToken(MonarchParser.CLOSE_PARENS, 0); }
		public Argument_listContext argument_list() {
			return GetRuleContext<Argument_listContext>(0);
		}
		public Method_invocationContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_method_invocation; } }
		public override void EnterRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.EnterMethod_invocation(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.ExitMethod_invocation(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IMonarchVisitor<TResult> typedVisitor = visitor as IMonarchVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitMethod_invocation(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public Method_invocationContext method_invocation() {
		Method_invocationContext _localctx = new Method_invocationContext(_ctx, State);
		EnterRule(_localctx, 26, RULE_method_invocation);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 128;
			Match(OPEN_PARENS);
			State = 130;
			_errHandler.Sync(this);
			_la = _input.La(1);
			if ((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << TRUE) | (1L << FALSE) | (1L << NULL) | (1L << NULLINTEGER) | (1L << NULLREAL) | (1L << NULLSTRING) | (1L << NULLBOOLEAN) | (1L << NULLDATE) | (1L << PLUS) | (1L << MINUS) | (1L << OP_NOT) | (1L << IDENTIFIER) | (1L << STRING_LITERAL) | (1L << INTEGER_LITERAL) | (1L << REAL_LITERAL) | (1L << OPEN_PARENS))) != 0)) {
				{
				State = 129;
				_localctx.args = argument_list();
				}
			}

			State = 132;
			Match(CLOSE_PARENS);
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

	public class Argument_listContext : ParserRuleContext {
		public Argument_valueContext arg;
		public Argument_valueContext nextarg;
		public Argument_valueContext[] argument_value() {
			return GetRuleContexts<Argument_valueContext>();
		}
		public Argument_valueContext argument_value(int i) {
			return GetRuleContext<Argument_valueContext>(i);
		}
		public ITerminalNode[] COMMA() { return GetTokens(MonarchParser.COMMA); }
		public ITerminalNode COMMA(int i) {
			return GetToken(MonarchParser.COMMA, i);
		}
		public Argument_listContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_argument_list; } }
		public override void EnterRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.EnterArgument_list(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.ExitArgument_list(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IMonarchVisitor<TResult> typedVisitor = visitor as IMonarchVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitArgument_list(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public Argument_listContext argument_list() {
		Argument_listContext _localctx = new Argument_listContext(_ctx, State);
		EnterRule(_localctx, 28, RULE_argument_list);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 134;
			_localctx.arg = argument_value();
			State = 139;
			_errHandler.Sync(this);
			_la = _input.La(1);
			while (_la==COMMA) {
				{
				{
				State = 135;
				Match(COMMA);
				State = 136;
				_localctx.nextarg = argument_value();
				}
				}
				State = 141;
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

	public class Argument_valueContext : ParserRuleContext {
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
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.EnterArgument_value(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.ExitArgument_value(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IMonarchVisitor<TResult> typedVisitor = visitor as IMonarchVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitArgument_value(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public Argument_valueContext argument_value() {
		Argument_valueContext _localctx = new Argument_valueContext(_ctx, State);
		EnterRule(_localctx, 30, RULE_argument_value);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 142;
			_localctx.expression1 = expression();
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

	public class Member_accessContext : ParserRuleContext {
		public IToken id;
		public ITerminalNode[] DOT() { return GetTokens(MonarchParser.DOT); }
		public ITerminalNode DOT(int i) {
			return GetToken(MonarchParser.DOT, i);
		}
		public ITerminalNode[] IDENTIFIER() { return GetTokens(MonarchParser.IDENTIFIER); }
		public ITerminalNode IDENTIFIER(int i) {
			return GetToken(MonarchParser.IDENTIFIER, i);
		}
		public Member_accessContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_member_access; } }
		public override void EnterRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.EnterMember_access(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.ExitMember_access(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IMonarchVisitor<TResult> typedVisitor = visitor as IMonarchVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitMember_access(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public Member_accessContext member_access() {
		Member_accessContext _localctx = new Member_accessContext(_ctx, State);
		EnterRule(_localctx, 32, RULE_member_access);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 146;
			_errHandler.Sync(this);
			_la = _input.La(1);
			do {
				{
				State = 144;
				Match(DOT);
				State = 145;
				_localctx.id = Match(IDENTIFIER);
				}
				State = 148;
				_errHandler.Sync(this);
				_la = _input.La(1);
			} while ( _la==DOT );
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

	public class Parenthesized_expressionContext : ParserRuleContext {
		public ExpressionContext expression1;
		public ITerminalNode OPEN_PARENS() { return GetToken(MonarchParser.OPEN_PARENS, 0); }
		public ITerminalNode CLOSE_PARENS() { return GetToken(MonarchParser.CLOSE_PARENS, 0); }
		public ExpressionContext expression() {
			return GetRuleContext<ExpressionContext>(0);
		}
		public Parenthesized_expressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_parenthesized_expression; } }
		public override void EnterRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.EnterParenthesized_expression(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.ExitParenthesized_expression(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IMonarchVisitor<TResult> typedVisitor = visitor as IMonarchVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitParenthesized_expression(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public Parenthesized_expressionContext parenthesized_expression() {
		Parenthesized_expressionContext _localctx = new Parenthesized_expressionContext(_ctx, State);
		EnterRule(_localctx, 34, RULE_parenthesized_expression);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 150;
			Match(OPEN_PARENS);
			State = 151;
			_localctx.expression1 = expression();
			State = 152;
			Match(CLOSE_PARENS);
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

	public class LiteralContext : ParserRuleContext {
		public Boolean_literalContext boolean;
		public IToken integer;
		public IToken real;
		public IToken string1;
		public Null_literalContext null1;
		public Boolean_literalContext boolean_literal() {
			return GetRuleContext<Boolean_literalContext>(0);
		}
		public ITerminalNode INTEGER_LITERAL() { return GetToken(MonarchParser.INTEGER_LITERAL, 0); }
		public ITerminalNode REAL_LITERAL() { return GetToken(MonarchParser.REAL_LITERAL, 0); }
		public ITerminalNode STRING_LITERAL() { return GetToken(MonarchParser.STRING_LITERAL, 0); }
		public Null_literalContext null_literal() {
			return GetRuleContext<Null_literalContext>(0);
		}
		public LiteralContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_literal; } }
		public override void EnterRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.EnterLiteral(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.ExitLiteral(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IMonarchVisitor<TResult> typedVisitor = visitor as IMonarchVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitLiteral(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public LiteralContext literal() {
		LiteralContext _localctx = new LiteralContext(_ctx, State);
		EnterRule(_localctx, 36, RULE_literal);
		try {
			State = 159;
			_errHandler.Sync(this);
			switch (_input.La(1)) {
			case TRUE:
			case FALSE:
				EnterOuterAlt(_localctx, 1);
				{
				State = 154;
				_localctx.boolean = boolean_literal();
				}
				break;
			case INTEGER_LITERAL:
				EnterOuterAlt(_localctx, 2);
				{
				State = 155;
				_localctx.integer = Match(INTEGER_LITERAL);
				}
				break;
			case REAL_LITERAL:
				EnterOuterAlt(_localctx, 3);
				{
				State = 156;
				_localctx.real = Match(REAL_LITERAL);
				}
				break;
			case STRING_LITERAL:
				EnterOuterAlt(_localctx, 4);
				{
				State = 157;
				_localctx.string1 = Match(STRING_LITERAL);
				}
				break;
			case NULL:
			case NULLINTEGER:
			case NULLREAL:
			case NULLSTRING:
			case NULLBOOLEAN:
			case NULLDATE:
				EnterOuterAlt(_localctx, 5);
				{
				State = 158;
				_localctx.null1 = null_literal();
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

	public class Null_literalContext : ParserRuleContext {
		public IToken literal1;
		public ITerminalNode NULLINTEGER() { return GetToken(MonarchParser.NULLINTEGER, 0); }
		public ITerminalNode NULLREAL() { return GetToken(MonarchParser.NULLREAL, 0); }
		public ITerminalNode NULLBOOLEAN() { return GetToken(MonarchParser.NULLBOOLEAN, 0); }
		public ITerminalNode NULLDATE() { return GetToken(MonarchParser.NULLDATE, 0); }
		public ITerminalNode NULLSTRING() { return GetToken(MonarchParser.NULLSTRING, 0); }
		public ITerminalNode NULL() { return GetToken(MonarchParser.NULL, 0); }
		public Null_literalContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_null_literal; } }
		public override void EnterRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.EnterNull_literal(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.ExitNull_literal(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IMonarchVisitor<TResult> typedVisitor = visitor as IMonarchVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitNull_literal(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public Null_literalContext null_literal() {
		Null_literalContext _localctx = new Null_literalContext(_ctx, State);
		EnterRule(_localctx, 38, RULE_null_literal);
		try {
			State = 167;
			_errHandler.Sync(this);
			switch (_input.La(1)) {
			case NULLINTEGER:
				EnterOuterAlt(_localctx, 1);
				{
				State = 161;
				_localctx.literal1 = Match(NULLINTEGER);
				}
				break;
			case NULLREAL:
				EnterOuterAlt(_localctx, 2);
				{
				State = 162;
				_localctx.literal1 = Match(NULLREAL);
				}
				break;
			case NULLBOOLEAN:
				EnterOuterAlt(_localctx, 3);
				{
				State = 163;
				_localctx.literal1 = Match(NULLBOOLEAN);
				}
				break;
			case NULLDATE:
				EnterOuterAlt(_localctx, 4);
				{
				State = 164;
				_localctx.literal1 = Match(NULLDATE);
				}
				break;
			case NULLSTRING:
				EnterOuterAlt(_localctx, 5);
				{
				State = 165;
				_localctx.literal1 = Match(NULLSTRING);
				}
				break;
			case NULL:
				EnterOuterAlt(_localctx, 6);
				{
				State = 166;
				_localctx.literal1 = Match(NULL);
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

	public class Boolean_literalContext : ParserRuleContext {
		public IToken true1;
		public IToken false1;
		public ITerminalNode TRUE() { return GetToken(MonarchParser.TRUE, 0); }
		public ITerminalNode FALSE() { return GetToken(MonarchParser.FALSE, 0); }
		public Boolean_literalContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_boolean_literal; } }
		public override void EnterRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.EnterBoolean_literal(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IMonarchListener typedListener = listener as IMonarchListener;
			if (typedListener != null) typedListener.ExitBoolean_literal(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IMonarchVisitor<TResult> typedVisitor = visitor as IMonarchVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitBoolean_literal(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public Boolean_literalContext boolean_literal() {
		Boolean_literalContext _localctx = new Boolean_literalContext(_ctx, State);
		EnterRule(_localctx, 40, RULE_boolean_literal);
		try {
			State = 171;
			_errHandler.Sync(this);
			switch (_input.La(1)) {
			case TRUE:
				EnterOuterAlt(_localctx, 1);
				{
				State = 169;
				_localctx.true1 = Match(TRUE);
				}
				break;
			case FALSE:
				EnterOuterAlt(_localctx, 2);
				{
				State = 170;
				_localctx.false1 = Match(FALSE);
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

	public static readonly string _serializedATN = @"";
	public static readonly ATN _ATN = new ATNDeserializer().Deserialize(_serializedATN.ToCharArray());
}
}
