namespace Selmerel.Parsers.Monarch {
    using System;
    using System.CodeDom.Compiler;
    using Antlr4.Runtime;
    using Antlr4.Runtime.Atn;
    using Antlr4.Runtime.Misc;
    using Antlr4.Runtime.Tree;
    using DFA = Antlr4.Runtime.Dfa.DFA;

    [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
    [System.CLSCompliant(false)]
    public class ParamStringParser : Parser {
        public const int
            T__0=1, T__1=2, T__2=3, T__3=4, T__4=5, T__5=6, T__6=7, T__7=8, T__8=9,
            T__9=10, T__10=11, T__11=12, T__12=13, T__13=14, T__14=15, T__15=16,
            T__16=17, DELIMITED_COMMENT=18, SINGLE_LINE_COMMENT=19, OPEN_BRACKET=20,
            CLOSE_BRACKET=21, OPEN_PARENS=22, CLOSE_PARENS=23, SINGLE_QUOTE=24, OPEN_BRACE=25,
            CLOSE_BRACE=26, DOT=27, COMMA=28, COLON=29, SEMICOLON=30, PLUS=31, MINUS=32,
            STAR=33, DIV=34, PERCENT=35, CARET=36, OP_NE=37, LT=38, GT=39, OP_AND=40,
            OP_OR=41, OP_NOT=42, NOT=43, OP_IN=44, OP_EQ=45, OP_LE=46, OP_GE=47, OP_IS=48,
            DOLLAR=49, TRUE=50, FALSE=51, BETWEEN=52, LIKE=53, NULL=54, NULLINTEGER=55,
            NULLREAL=56, NULLDATE=57, NULLBOOLEAN=58, NULLSTRING=59, QUOTE=60, DOUBLE_QUOTE=61,
            BACK_SLASH=62, DOUBLE_BACK_SLASH=63, WHITESPACE=64, IDENTIFIER=65, STRING_LITERAL=66,
            INTEGER_LITERAL=67, REAL_LITERAL=68;
        public const int
            RULE_parameter = 0, RULE_expression = 1, RULE_conditional_or_expression = 2,
            RULE_conditional_and_expression = 3, RULE_equality_expression = 4, RULE_is_expression = 5,
            RULE_relational_expression = 6, RULE_in_clause = 7, RULE_like_expression = 8,
            RULE_between_expression = 9, RULE_additive_expression = 10, RULE_multiplicative_expression = 11,
            RULE_unary_expression = 12, RULE_primary_expression = 13, RULE_method_args = 14,
            RULE_argument_list = 15, RULE_identifier_list = 16, RULE_argument_value = 17,
            RULE_identifier_expression = 18, RULE_identifier2 = 19, RULE_member_access = 20,
            RULE_parenthesized_expression = 21, RULE_literal = 22, RULE_null_literal = 23,
            RULE_boolean_literal = 24;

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
        public override string[] TokenNames {
            get { return tokenNames; }
        }

        [NotNull]
        public override IVocabulary Vocabulary {
            get { return DefaultVocabulary; }
        }

        public override string GrammarFileName { get { return "ParamString.g4"; } }

        public override string[] RuleNames { get { return ruleNames; } }

        public override string SerializedAtn { get { return _serializedATN; } }

        public ParamStringParser(ITokenStream input)
            : base(input)
        {
            _interp = new ParserATNSimulator(this, _ATN);
        }

        [RuleVersion(0)]
        public ParameterContext parameter() {
            ParameterContext _localctx = new ParameterContext(_ctx, State);
            EnterRule(_localctx, 0, RULE_parameter);
            try {
                EnterOuterAlt(_localctx, 1);
                State = 50; Match(OPEN_BRACE);
                State = 51; additive_expression();
                State = 52; Match(CLOSE_BRACE);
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
        public ExpressionContext expression() {
            ExpressionContext _localctx = new ExpressionContext(_ctx, State);
            EnterRule(_localctx, 2, RULE_expression);
            try {
                EnterOuterAlt(_localctx, 1);
                State = 54; conditional_or_expression();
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
            EnterRule(_localctx, 4, RULE_conditional_or_expression);
            int _la;
            try {
                EnterOuterAlt(_localctx, 1);
                State = 56; _localctx.left = conditional_and_expression();
                State = 61;
                _errHandler.Sync(this);
                _la = _input.La(1);
                while (_la == OP_OR) {
                    State = 57; _localctx.op = Match(OP_OR);
                    State = 58; _localctx.right = conditional_and_expression();
                    State = 63;
                    _errHandler.Sync(this);
                    _la = _input.La(1);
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
            EnterRule(_localctx, 6, RULE_conditional_and_expression);
            int _la;
            try {
                EnterOuterAlt(_localctx, 1);
                State = 64; _localctx.left = equality_expression();
                State = 69;
                _errHandler.Sync(this);
                _la = _input.La(1);
                while (_la == OP_AND) {
                    State = 65; _localctx.op = Match(OP_AND);
                    State = 66; _localctx.right = equality_expression();
                    State = 71;
                    _errHandler.Sync(this);
                    _la = _input.La(1);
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
            EnterRule(_localctx, 8, RULE_equality_expression);
            int _la;
            try {
                State = 84;
                _errHandler.Sync(this);
                switch (Interpreter.AdaptivePredict(_input, 3, _ctx)) {
                case 1:
                    EnterOuterAlt(_localctx, 1);
                    State = 72; _localctx.left = relational_expression();
                    State = 77;
                    _errHandler.Sync(this);
                    _la = _input.La(1);
                    while (_la == OP_NE || _la == OP_EQ) {
                        State = 73;
                        _localctx.op = _input.Lt(1);
                        _la = _input.La(1);
                        if (!(_la == OP_NE || _la == OP_EQ)) {
                            _localctx.op = _errHandler.RecoverInline(this);
                        }
                        else {
                            if (_input.La(1) == TokenConstants.Eof) {
                                matchedEOF = true;
                            }
                            _errHandler.ReportMatch(this);
                            Consume();
                        }
                        State = 74; _localctx.right = relational_expression();
                        State = 79;
                        _errHandler.Sync(this);
                        _la = _input.La(1);
                    }
                    break;
                case 2:
                    EnterOuterAlt(_localctx, 2);
                    State = 80; is_expression();
                    break;
                case 3:
                    EnterOuterAlt(_localctx, 3);
                    State = 81; in_clause();
                    break;
                case 4:
                    EnterOuterAlt(_localctx, 4);
                    State = 82; like_expression();
                    break;
                case 5:
                    EnterOuterAlt(_localctx, 5);
                    State = 83; between_expression();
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
            EnterRule(_localctx, 10, RULE_is_expression);
            try {
                State = 94;
                _errHandler.Sync(this);
                switch (_input.La(1)) {
                case CLOSE_PARENS:
                case COMMA:
                case OP_AND:
                case OP_OR:
                    EnterOuterAlt(_localctx, 1);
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
                    State = 87; _localctx.left = relational_expression();
                    State = 88; _localctx.op = Match(OP_IS);
                    State = 90;
                    _errHandler.Sync(this);
                    if (_input.La(1) == NOT) {
                        State = 89; _localctx.op_not = Match(NOT);
                    }
                    State = 92; _localctx.right = Match(NULL);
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
            EnterRule(_localctx, 12, RULE_relational_expression);
            int _la;
            try {
                EnterOuterAlt(_localctx, 1);
                State = 96; _localctx.left = additive_expression();
                State = 101;
                _errHandler.Sync(this);
                _la = _input.La(1);
                while ((_la & ~0x3f) == 0 && ((1L << _la) & ((1L << LT) | (1L << GT) | (1L << OP_LE) | (1L << OP_GE))) != 0) {
                    State = 97;
                    _localctx.op = _input.Lt(1);
                    _la = _input.La(1);
                    if (!((_la & ~0x3f) == 0 && ((1L << _la) & ((1L << LT) | (1L << GT) | (1L << OP_LE) | (1L << OP_GE))) != 0)) {
                        _localctx.op = _errHandler.RecoverInline(this);
                    }
                    else {
                        if (_input.La(1) == TokenConstants.Eof) {
                            matchedEOF = true;
                        }
                        _errHandler.ReportMatch(this);
                        Consume();
                    }
                    State = 98; _localctx.right = additive_expression();
                    State = 103;
                    _errHandler.Sync(this);
                    _la = _input.La(1);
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
            EnterRule(_localctx, 14, RULE_in_clause);
            try {
                EnterOuterAlt(_localctx, 1);
                State = 104; _localctx.left = additive_expression();
                State = 106;
                _errHandler.Sync(this);
                if (_input.La(1) == NOT) {
                    State = 105; _localctx.op_not = Match(NOT);
                }
                State = 108; _localctx.op = Match(OP_IN);
                State = 109; _localctx.right = method_args();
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
            EnterRule(_localctx, 16, RULE_like_expression);
            try {
                EnterOuterAlt(_localctx, 1);
                State = 111; _localctx.left = additive_expression();
                State = 113;
                _errHandler.Sync(this);
                if (_input.La(1) == NOT) {
                    State = 112; _localctx.op_not = Match(NOT);
                }
                State = 115; _localctx.op = Match(LIKE);
                State = 116; _localctx.right = additive_expression();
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
            EnterRule(_localctx, 18, RULE_between_expression);
            try {
                EnterOuterAlt(_localctx, 1);
                State = 118; _localctx.left = additive_expression();
                State = 120;
                _errHandler.Sync(this);
                if (_input.La(1) == NOT) {
                    State = 119; _localctx.op_not = Match(NOT);
                }
                State = 122; _localctx.op = Match(BETWEEN);
                State = 123; _localctx.from = additive_expression();
                State = 124; Match(OP_AND);
                State = 125; _localctx.to = additive_expression();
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
            EnterRule(_localctx, 20, RULE_additive_expression);
            int _la;
            try {
                EnterOuterAlt(_localctx, 1);
                State = 127; _localctx.left = multiplicative_expression();
                State = 132;
                _errHandler.Sync(this);
                _la = _input.La(1);
                while (_la == PLUS || _la == MINUS) {
                    State = 128;
                    _localctx.op = _input.Lt(1);
                    _la = _input.La(1);
                    if (!(_la == PLUS || _la == MINUS)) {
                        _localctx.op = _errHandler.RecoverInline(this);
                    }
                    else {
                        if (_input.La(1) == TokenConstants.Eof) {
                            matchedEOF = true;
                        }
                        _errHandler.ReportMatch(this);
                        Consume();
                    }
                    State = 129; _localctx.right = multiplicative_expression();
                    State = 134;
                    _errHandler.Sync(this);
                    _la = _input.La(1);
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
            EnterRule(_localctx, 22, RULE_multiplicative_expression);
            int _la;
            try {
                EnterOuterAlt(_localctx, 1);
                State = 135; _localctx.left = unary_expression();
                State = 140;
                _errHandler.Sync(this);
                _la = _input.La(1);
                while ((_la & ~0x3f) == 0 && ((1L << _la) & ((1L << STAR) | (1L << DIV) | (1L << PERCENT))) != 0) {
                    State = 136;
                    _localctx.op = _input.Lt(1);
                    _la = _input.La(1);
                    if (!((_la & ~0x3f) == 0 && ((1L << _la) & ((1L << STAR) | (1L << DIV) | (1L << PERCENT))) != 0)) {
                        _localctx.op = _errHandler.RecoverInline(this);
                    }
                    else {
                        if (_input.La(1) == TokenConstants.Eof) {
                            matchedEOF = true;
                        }
                        _errHandler.ReportMatch(this);
                        Consume();
                    }
                    State = 137; _localctx.right = unary_expression();
                    State = 142;
                    _errHandler.Sync(this);
                    _la = _input.La(1);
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
            EnterRule(_localctx, 24, RULE_unary_expression);
            try {
                State = 150;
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
                    State = 143; _localctx.pri = primary_expression();
                    break;
                case PLUS:
                    EnterOuterAlt(_localctx, 2);
                    State = 144; _localctx.op = Match(PLUS);
                    State = 145; _localctx.operand = unary_expression();
                    break;
                case MINUS:
                    EnterOuterAlt(_localctx, 3);
                    State = 146; _localctx.op = Match(MINUS);
                    State = 147; _localctx.operand = unary_expression();
                    break;
                case OP_NOT:
                    EnterOuterAlt(_localctx, 4);
                    State = 148; _localctx.op = Match(OP_NOT);
                    State = 149; _localctx.operand = unary_expression();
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
            EnterRule(_localctx, 26, RULE_primary_expression);
            try {
                State = 155;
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
                    State = 152; _localctx.literal1 = literal();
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
                    State = 153; _localctx.idex = identifier_expression();
                    break;
                case OPEN_PARENS:
                    EnterOuterAlt(_localctx, 3);
                    State = 154; _localctx.parentheses = parenthesized_expression();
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
            EnterRule(_localctx, 28, RULE_method_args);
            try {
                State = 163;
                _errHandler.Sync(this);
                switch (Interpreter.AdaptivePredict(_input, 14, _ctx)) {
                case 1:
                    EnterOuterAlt(_localctx, 1);
                    State = 157; Match(OPEN_PARENS);
                    State = 158; Match(CLOSE_PARENS);
                    break;
                case 2:
                    EnterOuterAlt(_localctx, 2);
                    State = 159; Match(OPEN_PARENS);
                    State = 160; _localctx.args = argument_list();
                    State = 161; Match(CLOSE_PARENS);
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
            EnterRule(_localctx, 30, RULE_argument_list);
            int _la;
            try {
                EnterOuterAlt(_localctx, 1);
                State = 165; _localctx.arg = argument_value();
                State = 170;
                _errHandler.Sync(this);
                _la = _input.La(1);
                while (_la == COMMA) {
                    State = 166; Match(COMMA);
                    State = 167; _localctx.nextarg = argument_value();
                    State = 172;
                    _errHandler.Sync(this);
                    _la = _input.La(1);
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
            EnterRule(_localctx, 32, RULE_identifier_list);
            int _la;
            try {
                EnterOuterAlt(_localctx, 1);
                State = 173; Match(OPEN_PARENS);
                State = 174; identifier_expression();
                State = 179;
                _errHandler.Sync(this);
                _la = _input.La(1);
                while (_la == COMMA) {
                    State = 175; Match(COMMA);
                    State = 176; _localctx.nextarg = identifier_expression();
                    State = 181;
                    _errHandler.Sync(this);
                    _la = _input.La(1);
                }
                State = 182; Match(CLOSE_PARENS);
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
            EnterRule(_localctx, 34, RULE_argument_value);
            try {
                EnterOuterAlt(_localctx, 1);
                State = 184; _localctx.expression1 = expression();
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
            EnterRule(_localctx, 36, RULE_identifier_expression);
            int _la;
            try {
                State = 196;
                _errHandler.Sync(this);
                switch (Interpreter.AdaptivePredict(_input, 18, _ctx)) {
                case 1:
                    EnterOuterAlt(_localctx, 1);
                    State = 186; _localctx.id = identifier2();
                    State = 190;
                    _errHandler.Sync(this);
                    _la = _input.La(1);
                    while (_la == DOT) {
                        State = 187; _localctx.ma = member_access();
                        State = 192;
                        _errHandler.Sync(this);
                        _la = _input.La(1);
                    }
                    break;
                case 2:
                    EnterOuterAlt(_localctx, 2);
                    State = 193; _localctx.id = identifier2();
                    State = 194; _localctx.args = method_args();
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
            EnterRule(_localctx, 38, RULE_identifier2);
            int _la;
            try {
                EnterOuterAlt(_localctx, 1);
                State = 198;
                _la = _input.La(1);
                if (!(((_la & ~0x3f) == 0 && ((1L << _la) & ((1L << T__0) | (1L << T__1) | (1L << T__2) | (1L << T__3) | (1L << T__4) | (1L << T__5) | (1L << T__6) | (1L << T__7) | (1L << T__8) | (1L << T__9) | (1L << T__10) | (1L << T__11) | (1L << T__12) | (1L << T__13) | (1L << T__14) | (1L << T__15) | (1L << T__16) | (1L << BETWEEN) | (1L << LIKE))) != 0) || _la == IDENTIFIER)) {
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
            EnterRule(_localctx, 40, RULE_member_access);
            try {
                EnterOuterAlt(_localctx, 1);
                State = 200; Match(DOT);
                State = 201; _localctx.id = identifier2();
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
            EnterRule(_localctx, 42, RULE_parenthesized_expression);
            try {
                EnterOuterAlt(_localctx, 1);
                State = 203; Match(OPEN_PARENS);
                State = 204; _localctx.expression1 = expression();
                State = 205; Match(CLOSE_PARENS);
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
            EnterRule(_localctx, 44, RULE_literal);
            try {
                State = 212;
                _errHandler.Sync(this);
                switch (_input.La(1)) {
                case TRUE:
                case FALSE:
                    EnterOuterAlt(_localctx, 1);
                    State = 207; _localctx.boolean = boolean_literal();
                    break;
                case INTEGER_LITERAL:
                    EnterOuterAlt(_localctx, 2);
                    State = 208; _localctx.integer = Match(INTEGER_LITERAL);
                    break;
                case REAL_LITERAL:
                    EnterOuterAlt(_localctx, 3);
                    State = 209; _localctx.real = Match(REAL_LITERAL);
                    break;
                case STRING_LITERAL:
                    EnterOuterAlt(_localctx, 4);
                    State = 210; _localctx.string1 = Match(STRING_LITERAL);
                    break;
                case NULL:
                case NULLINTEGER:
                case NULLREAL:
                case NULLDATE:
                case NULLBOOLEAN:
                case NULLSTRING:
                    EnterOuterAlt(_localctx, 5);
                    State = 211; _localctx.null1 = null_literal();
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
            EnterRule(_localctx, 46, RULE_null_literal);
            try {
                State = 220;
                _errHandler.Sync(this);
                switch (_input.La(1)) {
                case NULLINTEGER:
                    EnterOuterAlt(_localctx, 1);
                    State = 214; _localctx.literal1 = Match(NULLINTEGER);
                    break;
                case NULLREAL:
                    EnterOuterAlt(_localctx, 2);
                    State = 215; _localctx.literal1 = Match(NULLREAL);
                    break;
                case NULLBOOLEAN:
                    EnterOuterAlt(_localctx, 3);
                    State = 216; _localctx.literal1 = Match(NULLBOOLEAN);
                    break;
                case NULLDATE:
                    EnterOuterAlt(_localctx, 4);
                    State = 217; _localctx.literal1 = Match(NULLDATE);
                    break;
                case NULLSTRING:
                    EnterOuterAlt(_localctx, 5);
                    State = 218; _localctx.literal1 = Match(NULLSTRING);
                    break;
                case NULL:
                    EnterOuterAlt(_localctx, 6);
                    State = 219; _localctx.literal1 = Match(NULL);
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
            EnterRule(_localctx, 48, RULE_boolean_literal);
            try {
                State = 224;
                _errHandler.Sync(this);
                switch (_input.La(1)) {
                case TRUE:
                    EnterOuterAlt(_localctx, 1);
                    State = 222; _localctx.true1 = Match(TRUE);
                    break;
                case FALSE:
                    EnterOuterAlt(_localctx, 2);
                    State = 223; _localctx.false1 = Match(FALSE);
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

        public static readonly string[] ruleNames = {
            "parameter", "expression", "conditional_or_expression", "conditional_and_expression",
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

        [Obsolete("Use Vocabulary instead.")]
        public static readonly string[] tokenNames = GenerateTokenNames(DefaultVocabulary, _SymbolicNames.Length);

        public static readonly string _serializedATN = "";
        public static readonly ATN _ATN =
            new ATNDeserializer().Deserialize(_serializedATN.ToCharArray());

        public class ParameterContext : ParserRuleContext {
            public ITerminalNode OPEN_BRACE() { return GetToken(ParamStringParser.OPEN_BRACE, 0); }
            public Additive_expressionContext additive_expression() {
                return GetRuleContext<Additive_expressionContext>(0);
            }
            public ITerminalNode CLOSE_BRACE() { return GetToken(ParamStringParser.CLOSE_BRACE, 0); }
            public ParameterContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_parameter; } }
            public override void EnterRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.EnterParameter(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.ExitParameter(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IParamStringVisitor<TResult> typedVisitor = visitor as IParamStringVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitParameter(this);
                else return visitor.VisitChildren(this);
            }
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
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.EnterExpression(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.ExitExpression(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IParamStringVisitor<TResult> typedVisitor = visitor as IParamStringVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitExpression(this);
                else return visitor.VisitChildren(this);
            }
        }

        public class Conditional_or_expressionContext : ParserRuleContext {
            public Conditional_and_expressionContext left;
            public IToken op;
            public Conditional_and_expressionContext right;
            public Conditional_and_expressionContext[] conditional_and_expression() {
                return GetRuleContexts<Conditional_and_expressionContext>();
            }
            public Conditional_and_expressionContext conditional_and_expression(int i) {
                return GetRuleContext<Conditional_and_expressionContext>(i);
            }
            public ITerminalNode[] OP_OR() { return GetTokens(ParamStringParser.OP_OR); }
		public ITerminalNode OP_OR(int i) {
			return GetToken(ParamStringParser.OP_OR, i);
		}
            public Conditional_or_expressionContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_conditional_or_expression; } }
            public override void EnterRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.EnterConditional_or_expression(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.ExitConditional_or_expression(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IParamStringVisitor<TResult> typedVisitor = visitor as IParamStringVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitConditional_or_expression(this);
                else return visitor.VisitChildren(this);
            }
        }

        public class Conditional_and_expressionContext : ParserRuleContext {
            public Equality_expressionContext left;
            public IToken op;
            public Equality_expressionContext right;
            public Equality_expressionContext[] equality_expression() {
                return GetRuleContexts<Equality_expressionContext>();
            }
            public Equality_expressionContext equality_expression(int i) {
                return GetRuleContext<Equality_expressionContext>(i);
            }
            public ITerminalNode[] OP_AND() { return GetTokens(ParamStringParser.OP_AND); }
		public ITerminalNode OP_AND(int i) {
			return GetToken(ParamStringParser.OP_AND, i);
		}
            public Conditional_and_expressionContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_conditional_and_expression; } }
            public override void EnterRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.EnterConditional_and_expression(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.ExitConditional_and_expression(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IParamStringVisitor<TResult> typedVisitor = visitor as IParamStringVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitConditional_and_expression(this);
                else return visitor.VisitChildren(this);
            }
        }

        public class Equality_expressionContext : ParserRuleContext {
            public Relational_expressionContext left;
            public IToken op; // Token
            public Relational_expressionContext right;
            public Relational_expressionContext[] relational_expression() {
                return GetRuleContexts<Relational_expressionContext>();
            }
            public Relational_expressionContext relational_expression(int i) {
                return GetRuleContext<Relational_expressionContext>(i);
            }
            public ITerminalNode[] OP_EQ() { return GetTokens(ParamStringParser.OP_EQ); }
		public ITerminalNode OP_EQ(int i) {
			return GetToken(ParamStringParser.OP_EQ, i);
		}
		public ITerminalNode[] OP_NE() { return GetTokens(ParamStringParser.OP_NE); }
		public ITerminalNode OP_NE(int i) {
			return GetToken(ParamStringParser.OP_NE, i);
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
            public Equality_expressionContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_equality_expression; } }
            public override void EnterRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.EnterEquality_expression(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.ExitEquality_expression(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IParamStringVisitor<TResult> typedVisitor = visitor as IParamStringVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitEquality_expression(this);
                else return visitor.VisitChildren(this);
            }
        }

        public class Is_expressionContext : ParserRuleContext {
            public Relational_expressionContext left;
            public IToken op;
            public IToken op_not;
            public IToken right;
            public Relational_expressionContext relational_expression() {
                return GetRuleContext<Relational_expressionContext>(0);
            }
            public ITerminalNode OP_IS() { return GetToken(ParamStringParser.OP_IS, 0); }
            public ITerminalNode NULL() { return GetToken(ParamStringParser.NULL, 0); }
            public ITerminalNode NOT() { return GetToken(ParamStringParser.NOT, 0); }
            public Is_expressionContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_is_expression; } }
            public override void EnterRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.EnterIs_expression(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.ExitIs_expression(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IParamStringVisitor<TResult> typedVisitor = visitor as IParamStringVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitIs_expression(this);
                else return visitor.VisitChildren(this);
            }
        }

        public class Relational_expressionContext : ParserRuleContext {
            public Additive_expressionContext left;
            public IToken op; // Token
            public Additive_expressionContext right;
            public Additive_expressionContext[] additive_expression() {
                return GetRuleContexts<Additive_expressionContext>();
            }
            public Additive_expressionContext additive_expression(int i) {
                return GetRuleContext<Additive_expressionContext>(i);
            }
            public ITerminalNode[] LT() { return GetTokens(ParamStringParser.LT); }
		public ITerminalNode LT(int i) {
			return GetToken(ParamStringParser.LT, i);
		}
		public ITerminalNode[] GT() { return GetTokens(ParamStringParser.GT); }
		public ITerminalNode GT(int i) {
			return GetToken(ParamStringParser.GT, i);
		}
		public ITerminalNode[] OP_LE() { return GetTokens(ParamStringParser.OP_LE); }
		public ITerminalNode OP_LE(int i) {
			return GetToken(ParamStringParser.OP_LE, i);
		}
		public ITerminalNode[] OP_GE() { return GetTokens(ParamStringParser.OP_GE); }
		public ITerminalNode OP_GE(int i) {
			return GetToken(ParamStringParser.OP_GE, i);
		}
            public Relational_expressionContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_relational_expression; } }
            public override void EnterRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.EnterRelational_expression(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.ExitRelational_expression(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IParamStringVisitor<TResult> typedVisitor = visitor as IParamStringVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitRelational_expression(this);
                else return visitor.VisitChildren(this);
            }
        }

        public class In_clauseContext : ParserRuleContext {
            public Additive_expressionContext left;
            public IToken op_not;
            public IToken op;
            public Method_argsContext right;
            public Additive_expressionContext additive_expression() {
                return GetRuleContext<Additive_expressionContext>(0);
            }
            public ITerminalNode OP_IN() { return GetToken(ParamStringParser.OP_IN, 0); }
            public Method_argsContext method_args() {
                return GetRuleContext<Method_argsContext>(0);
            }
            public ITerminalNode NOT() { return GetToken(ParamStringParser.NOT, 0); }
            public In_clauseContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_in_clause; } }
            public override void EnterRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.EnterIn_clause(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.ExitIn_clause(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IParamStringVisitor<TResult> typedVisitor = visitor as IParamStringVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitIn_clause(this);
                else return visitor.VisitChildren(this);
            }
        }

        public class Like_expressionContext : ParserRuleContext {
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
            public ITerminalNode LIKE() { return GetToken(ParamStringParser.LIKE, 0); }
            public ITerminalNode NOT() { return GetToken(ParamStringParser.NOT, 0); }
            public Like_expressionContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_like_expression; } }
            public override void EnterRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.EnterLike_expression(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.ExitLike_expression(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IParamStringVisitor<TResult> typedVisitor = visitor as IParamStringVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitLike_expression(this);
                else return visitor.VisitChildren(this);
            }
        }

        public class Between_expressionContext : ParserRuleContext {
            public Additive_expressionContext left;
            public IToken op_not;
            public IToken op;
            public Additive_expressionContext from;
            public Additive_expressionContext to;
            public ITerminalNode OP_AND() { return GetToken(ParamStringParser.OP_AND, 0); }
            public Additive_expressionContext[] additive_expression() {
                return GetRuleContexts<Additive_expressionContext>();
            }
            public Additive_expressionContext additive_expression(int i) {
                return GetRuleContext<Additive_expressionContext>(i);
            }
            public ITerminalNode BETWEEN() { return GetToken(ParamStringParser.BETWEEN, 0); }
            public ITerminalNode NOT() { return GetToken(ParamStringParser.NOT, 0); }
            public Between_expressionContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_between_expression; } }
            public override void EnterRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.EnterBetween_expression(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.ExitBetween_expression(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IParamStringVisitor<TResult> typedVisitor = visitor as IParamStringVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitBetween_expression(this);
                else return visitor.VisitChildren(this);
            }
        }

        public class Additive_expressionContext : ParserRuleContext {
            public Multiplicative_expressionContext left;
            public IToken op; // Token
            public Multiplicative_expressionContext right;
            public Multiplicative_expressionContext[] multiplicative_expression() {
                return GetRuleContexts<Multiplicative_expressionContext>();
            }
            public Multiplicative_expressionContext multiplicative_expression(int i) {
                return GetRuleContext<Multiplicative_expressionContext>(i);
            }
            public ITerminalNode[] PLUS() { return GetTokens(ParamStringParser.PLUS); }
		public ITerminalNode PLUS(int i) {
			return GetToken(ParamStringParser.PLUS, i);
		}
		public ITerminalNode[] MINUS() { return GetTokens(ParamStringParser.MINUS); }
		public ITerminalNode MINUS(int i) {
			return GetToken(ParamStringParser.MINUS, i);
		}
            public Additive_expressionContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_additive_expression; } }
            public override void EnterRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.EnterAdditive_expression(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.ExitAdditive_expression(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IParamStringVisitor<TResult> typedVisitor = visitor as IParamStringVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitAdditive_expression(this);
                else return visitor.VisitChildren(this);
            }
        }

        public class Multiplicative_expressionContext : ParserRuleContext {
            public Unary_expressionContext left;
            public IToken op; // Token
            public Unary_expressionContext right;
            public Unary_expressionContext[] unary_expression() {
                return GetRuleContexts<Unary_expressionContext>();
            }
            public Unary_expressionContext unary_expression(int i) {
                return GetRuleContext<Unary_expressionContext>(i);
            }
            public ITerminalNode[] STAR() { return GetTokens(ParamStringParser.STAR); }
		public ITerminalNode STAR(int i) {
			return GetToken(ParamStringParser.STAR, i);
		}
		public ITerminalNode[] DIV() { return GetTokens(ParamStringParser.DIV); }
		public ITerminalNode DIV(int i) {
			return GetToken(ParamStringParser.DIV, i);
		}
		public ITerminalNode[] PERCENT() { return GetTokens(ParamStringParser.PERCENT); }
		public ITerminalNode PERCENT(int i) {
			return GetToken(ParamStringParser.PERCENT, i);
		}
            public Multiplicative_expressionContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_multiplicative_expression; } }
            public override void EnterRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.EnterMultiplicative_expression(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.ExitMultiplicative_expression(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IParamStringVisitor<TResult> typedVisitor = visitor as IParamStringVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitMultiplicative_expression(this);
                else return visitor.VisitChildren(this);
            }
        }

        public class Unary_expressionContext : ParserRuleContext {
            public Primary_expressionContext pri;
            public IToken op; // Token
            public Unary_expressionContext operand;
            public Primary_expressionContext primary_expression() {
                return GetRuleContext<Primary_expressionContext>(0);
            }
            public ITerminalNode PLUS() { return GetToken(ParamStringParser.PLUS, 0); }
            public Unary_expressionContext unary_expression() {
                return GetRuleContext<Unary_expressionContext>(0);
            }
            public ITerminalNode MINUS() { return GetToken(ParamStringParser.MINUS, 0); }
            public ITerminalNode OP_NOT() { return GetToken(ParamStringParser.OP_NOT, 0); }
            public Unary_expressionContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_unary_expression; } }
            public override void EnterRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.EnterUnary_expression(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.ExitUnary_expression(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IParamStringVisitor<TResult> typedVisitor = visitor as IParamStringVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitUnary_expression(this);
                else return visitor.VisitChildren(this);
            }
        }

        public class Primary_expressionContext : ParserRuleContext {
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
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.EnterPrimary_expression(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.ExitPrimary_expression(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IParamStringVisitor<TResult> typedVisitor = visitor as IParamStringVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitPrimary_expression(this);
                else return visitor.VisitChildren(this);
            }
        }

        public class Method_argsContext : ParserRuleContext {
            public Argument_listContext args;
            public ITerminalNode OPEN_PARENS() { return GetToken(ParamStringParser.OPEN_PARENS, 0); }
            public ITerminalNode CLOSE_PARENS() { return GetToken(ParamStringParser.CLOSE_PARENS, 0); }
            public Argument_listContext argument_list() {
                return GetRuleContext<Argument_listContext>(0);
            }
            public Method_argsContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_method_args; } }
            public override void EnterRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.EnterMethod_args(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.ExitMethod_args(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IParamStringVisitor<TResult> typedVisitor = visitor as IParamStringVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitMethod_args(this);
                else return visitor.VisitChildren(this);
            }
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
            public ITerminalNode[] COMMA() { return GetTokens(ParamStringParser.COMMA); }
		public ITerminalNode COMMA(int i) {
			return GetToken(ParamStringParser.COMMA, i);
		}
            public Argument_listContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_argument_list; } }
            public override void EnterRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.EnterArgument_list(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.ExitArgument_list(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IParamStringVisitor<TResult> typedVisitor = visitor as IParamStringVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitArgument_list(this);
                else return visitor.VisitChildren(this);
            }
        }

        public class Identifier_listContext : ParserRuleContext {
            public Identifier_expressionContext nextarg;
            public ITerminalNode OPEN_PARENS() { return GetToken(ParamStringParser.OPEN_PARENS, 0); }
            public Identifier_expressionContext[] identifier_expression() {
                return GetRuleContexts<Identifier_expressionContext>();
            }
            public Identifier_expressionContext identifier_expression(int i) {
                return GetRuleContext<Identifier_expressionContext>(i);
            }
            public ITerminalNode CLOSE_PARENS() { return GetToken(ParamStringParser.CLOSE_PARENS, 0); }
            public ITerminalNode[] COMMA() { return GetTokens(ParamStringParser.COMMA); }
		public ITerminalNode COMMA(int i) {
			return GetToken(ParamStringParser.COMMA, i);
		}
            public Identifier_listContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_identifier_list; } }
            public override void EnterRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.EnterIdentifier_list(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.ExitIdentifier_list(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IParamStringVisitor<TResult> typedVisitor = visitor as IParamStringVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitIdentifier_list(this);
                else return visitor.VisitChildren(this);
            }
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
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.EnterArgument_value(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.ExitArgument_value(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IParamStringVisitor<TResult> typedVisitor = visitor as IParamStringVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitArgument_value(this);
                else return visitor.VisitChildren(this);
            }
        }

        public class Identifier_expressionContext : ParserRuleContext {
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
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.EnterIdentifier_expression(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.ExitIdentifier_expression(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IParamStringVisitor<TResult> typedVisitor = visitor as IParamStringVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitIdentifier_expression(this);
                else return visitor.VisitChildren(this);
            }
        }

        public class Identifier2Context : ParserRuleContext {
            public ITerminalNode IDENTIFIER() { return GetToken(ParamStringParser.IDENTIFIER, 0); }
            public Identifier2Context(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_identifier2; } }
            public override void EnterRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.EnterIdentifier2(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.ExitIdentifier2(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IParamStringVisitor<TResult> typedVisitor = visitor as IParamStringVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitIdentifier2(this);
                else return visitor.VisitChildren(this);
            }
        }

        public class Member_accessContext : ParserRuleContext {
            public Identifier2Context id;
            public ITerminalNode DOT() { return GetToken(ParamStringParser.DOT, 0); }
            public Identifier2Context identifier2() {
                return GetRuleContext<Identifier2Context>(0);
            }
            public Member_accessContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_member_access; } }
            public override void EnterRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.EnterMember_access(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.ExitMember_access(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IParamStringVisitor<TResult> typedVisitor = visitor as IParamStringVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitMember_access(this);
                else return visitor.VisitChildren(this);
            }
        }

        public class Parenthesized_expressionContext : ParserRuleContext {
            public ExpressionContext expression1;
            public ITerminalNode OPEN_PARENS() { return GetToken(ParamStringParser.OPEN_PARENS, 0); }
            public ITerminalNode CLOSE_PARENS() { return GetToken(ParamStringParser.CLOSE_PARENS, 0); }
            public ExpressionContext expression() {
                return GetRuleContext<ExpressionContext>(0);
            }
            public Parenthesized_expressionContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_parenthesized_expression; } }
            public override void EnterRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.EnterParenthesized_expression(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.ExitParenthesized_expression(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IParamStringVisitor<TResult> typedVisitor = visitor as IParamStringVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitParenthesized_expression(this);
                else return visitor.VisitChildren(this);
            }
        }

        public class LiteralContext : ParserRuleContext {
            public Boolean_literalContext boolean;
            public IToken integer; // Token
            public IToken real; // Token
            public IToken string1; // Token
            public Null_literalContext null1;
            public Boolean_literalContext boolean_literal() {
                return GetRuleContext<Boolean_literalContext>(0);
            }
            public ITerminalNode INTEGER_LITERAL() { return GetToken(ParamStringParser.INTEGER_LITERAL, 0); }
            public ITerminalNode REAL_LITERAL() { return GetToken(ParamStringParser.REAL_LITERAL, 0); }
            public ITerminalNode STRING_LITERAL() { return GetToken(ParamStringParser.STRING_LITERAL, 0); }
            public Null_literalContext null_literal() {
                return GetRuleContext<Null_literalContext>(0);
            }
            public LiteralContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_literal; } }
            public override void EnterRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.EnterLiteral(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.ExitLiteral(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IParamStringVisitor<TResult> typedVisitor = visitor as IParamStringVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitLiteral(this);
                else return visitor.VisitChildren(this);
            }
        }

        public class Null_literalContext : ParserRuleContext {
            public IToken literal1;
            public ITerminalNode NULLINTEGER() { return GetToken(ParamStringParser.NULLINTEGER, 0); }
            public ITerminalNode NULLREAL() { return GetToken(ParamStringParser.NULLREAL, 0); }
            public ITerminalNode NULLBOOLEAN() { return GetToken(ParamStringParser.NULLBOOLEAN, 0); }
            public ITerminalNode NULLDATE() { return GetToken(ParamStringParser.NULLDATE, 0); }
            public ITerminalNode NULLSTRING() { return GetToken(ParamStringParser.NULLSTRING, 0); }
            public ITerminalNode NULL() { return GetToken(ParamStringParser.NULL, 0); }
            public Null_literalContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_null_literal; } }
            public override void EnterRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.EnterNull_literal(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.ExitNull_literal(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IParamStringVisitor<TResult> typedVisitor = visitor as IParamStringVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitNull_literal(this);
                else return visitor.VisitChildren(this);
            }
        }

        public class Boolean_literalContext : ParserRuleContext {
            public IToken true1;
            public IToken false1;
            public ITerminalNode TRUE() { return GetToken(ParamStringParser.TRUE, 0); }
            public ITerminalNode FALSE() { return GetToken(ParamStringParser.FALSE, 0); }
            public Boolean_literalContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_boolean_literal; } }
            public override void EnterRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.EnterBoolean_literal(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IParamStringListener typedListener = listener as IParamStringListener;
                if (typedListener != null) typedListener.ExitBoolean_literal(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IParamStringVisitor<TResult> typedVisitor = visitor as IParamStringVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitBoolean_literal(this);
                else return visitor.VisitChildren(this);
            }
        }
    }
}
