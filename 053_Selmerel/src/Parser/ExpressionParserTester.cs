/*
 * MSTest cases for ExpressionParser, each driven through RunTest from LangTesterBase with the
 * input text, the expected LangErrorType and, for failures, either a ParserProductType or the
 * token kinds expected. OnRunTest parses the input and then parses the AST's ExpressionText a
 * second time. As a result, every case that parses also checks that printing a tree and reading it
 * back yields an equal tree.
 */
using System;
using System.IO;


using Microsoft.VisualStudio.TestTools.UnitTesting;

using Selmerel.RulesEngine;

namespace Selmerel.Parser
{
	[TestClass]
	public class ExpressionParserTester : LangTesterBase
	{
		/// <summary>
		/// n1 comes from the test input and n2 from the text regenerated out of n1. A printer that
		/// dropped needed parentheses or reordered operands would make AstComparer report a
		/// difference. An exception thrown by either parse leaves the method before the assertion
		/// runs.
		/// </summary>
		protected override void OnRunTest(TextReader reader)
		{
			var p = new ExpressionParser(reader);
			var n1 = p.ParseExpression();
			var p2= new ExpressionParser(new StringReader(n1.ExpressionText));
			var n2 = p2.ParseExpression();
			Assert.IsTrue(AstComparer.AreAstsEqual(n1, n2));
		}

#region			Valid Expressions

		[TestMethod]
		public void Addition()
		{
			var sql = "a + b";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void AdditionAndMultiplication()
		{
			// This mixes + and *, so whatever grouping the parser chooses has to survive printing
			// and reparsing.
			var sql = "a + b * c";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void Comparison()
		{
			// The input has a trailing space. ParseExpression throws unless the token after the
			// expression is Eof, so the whitespace must be passed over without producing a token.
			var sql = "20 > a + b * c ";
			RunTest(sql, LangErrorType.None);
		}

		/// <summary>
		/// This test and the five below it each compare a numeric literal against an identifier,
		/// covering one comparison operator apiece.
		/// </summary>
		[TestMethod]
		public void ComparisonGt()
		{
			var sql = "20 > a";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void ComparisonGte()
		{
			var sql = "20 >= a";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void ComparisonLt()
		{
			var sql = "20 < a";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void ComparisonLte()
		{
			var sql = "20 <= a";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void ComparisonNe()
		{
			var sql = "20 != a";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void ComparisonEq()
		{
			var sql = "20 = a";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void And()
		{
			var sql = "20 > a + b * c and 50 <= 20";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void Or()
		{
			var sql = "20 > a + b * c or 50 <= 20";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void AndWithOr()
		{
			// Four comparisons are chained with alternating and/or. The printed form must keep the
			// same and-versus-or grouping, or the two trees differ.
			var sql = "20 > a and 50 <= 20 or a = b and b = c or e != f";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void Parentheses()
		{
			// Parentheses change the grouping here, so the regenerated text must reproduce that
			// grouping for n1 and n2 to compare equal.
			var sql = "(a + b) * c";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void InClause()
		{
			var sql = "abc in (\"a\",\"b\",\"c\")";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void NotInClause()
		{
			// not can prefix in, between and like; NotLike below also shows that these keywords
			// are accepted in upper case.
			var sql = "abc not in (\"a\",\"b\",\"c\")";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void Between()
		{
			// The word and separates the two bounds here, the same word that is the logical
			// operator in the And test.
			var sql = "abc between 2 and 5";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void NotBetween()
		{
			var sql = "abc not between 2 and 22";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void Like()
		{
			var sql = "abc like \"%abc\"";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void NotLike()
		{
			var sql = "abc NOT LIKE \"xyz%\"";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void UnaryMinus()
		{
			// A unary sign directly after a binary operator is accepted on either side of + and /.
			var sql = "abc + -255";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void UnaryMinus2()
		{
			var sql = "abc / -255";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void UnaryPlus()
		{
			var sql = "abc + +255";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void UnaryPlus2()
		{
			var sql = "abc * +255";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void UnaryNot()
		{
			var sql = "!abc or !def";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void FunctionNoParams()
		{
			var sql = "Now()";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void FunctionWithOneParam()
		{
			var sql = "LENGTH(abc)";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void FunctionWithMoreParams()
		{
			var sql = "SUBSTRING(abc, 4, 10)";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void MissingRightParen()
		{
		    // Input ends after 50 with no closing parenthesis, so the expected kinds are a further
		    // argument separator or the close.
		    var sql = "SUBSTR(abc, 24, 50";
			RunTest(sql, LangErrorType.SyntaxError, ExpectedTokenTypes.Kind(LexerTokenKind.Comma, LexerTokenKind.CloseParen));
		}

		[TestMethod]
		public void MissingSecondBinaryOperand()
		{
			var sql = "abc + def + ";
			RunTest(sql, LangErrorType.SyntaxError, ParserProductType.Expression);
		}

		/// <summary>
		/// A between expression can fail in three places, each reported differently: no lower bound
		/// (FromExpression), no upper bound after and (ToExpression), and no and keyword (an And
		/// token expected).
		/// </summary>
		[TestMethod]
		public void BetweenFromMissing()
		{
			var sql = "abc between ";
			RunTest(sql, LangErrorType.SyntaxError, ParserProductType.FromExpression);
		}

		[TestMethod]
		public void BetweenToMissing()
		{
			var sql = "abc between 25 and     ";
			RunTest(sql, LangErrorType.SyntaxError, ParserProductType.ToExpression);
		}

		[TestMethod]
		public void BetweenAndMissing()
		{
			var sql = "abc between 25      ";
			RunTest(sql, LangErrorType.SyntaxError, ExpectedTokenTypes.Kind(LexerTokenKind.And));
		}

		[TestMethod]
		public void MultipleUnaryOperators()
		{
			// Doubled and mixed signs must parse and round-trip without error.
			var sql = "--1234 + +-+4567";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void MultipleNotOperators()
		{
			var sql = "!!1234 and !!!4567";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void Parantheses2()
		{
			var sql = "(((((((((((abc)))))))))))";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void IdentifierSimple()
		{
			var sql = "abc";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void Identifier2Nodes()
		{
			var sql = "abc.def";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void IdentifierManyNodes()
		{
			var sql = "abc.def.ghi.jkl.mno.pqr.stu.wzy";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void IdentifierWithMissingLastNode()
		{
			// An empty segment, either at the end or between two dots, makes the parser expect an
			// Identifier token.
			var sql = "abc.def.";
			RunTest(sql, LangErrorType.SyntaxError, ExpectedTokenTypes.Kind(LexerTokenKind.Identifier));
		}

		[TestMethod]
		public void IdentifierWithTwoDots()
		{
			var sql = "abc..def";
			RunTest(sql, LangErrorType.SyntaxError, ExpectedTokenTypes.Kind(LexerTokenKind.Identifier));
		}

		[TestMethod]
		public void EnclosedIdentifier()
		{
			var sql = "[abc]";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void EnclosedIdentifierTwoNodes()
		{
			var sql = "[abc].[def]";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void EnclosedIdentifierManyNodes()
		{
			var sql = "[abc].[def].[ghi].lmn.[jkh]";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void Is()
		{
			var sql = "[abc] is null";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void IsNot()
		{
			var sql = "[abc] is not null";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void IsWithError()
		{
			// After is, or is not, only null is accepted; a string or the end of the input both
			// report Null as the expected kind.
			var sql = "[abc] is \"test\"";
			RunTest(sql, LangErrorType.SyntaxError, ExpectedTokenTypes.Kind(LexerTokenKind.Null));
		}

		[TestMethod]
		public void IsNotWithError()
		{
			var sql = "[abc] is not \"test\"";
			RunTest(sql, LangErrorType.SyntaxError, ExpectedTokenTypes.Kind(LexerTokenKind.Null));
		}

		[TestMethod]
		public void IsNotWithError2()
		{
			var sql = "[abc] is not";
			RunTest(sql, LangErrorType.SyntaxError, ExpectedTokenTypes.Kind(LexerTokenKind.Null));
		}

		[TestMethod]
		public void BadExpressionFunctionWithoutComma()
		{
			// In this test and the next three, parsing stops at the first string that follows an
			// argument with no comma before it. Anything later, such as the trailing comma or a
			// comma between the strings, is never reached, so all four expect Comma.
			var sql = "If([a] = [b] \"true\" \"false\")";
			RunTest(sql, LangErrorType.SyntaxError, ExpectedTokenTypes.Kind(LexerTokenKind.Comma));
		}

		[TestMethod]
		public void BadExpressionFunctionWithCommaEnding()
		{
			var sql = "If([a] = [b] \"true\" \"false\",)";
			RunTest(sql, LangErrorType.SyntaxError, ExpectedTokenTypes.Kind(LexerTokenKind.Comma));
		}

		[TestMethod]
		public void BadExpressionFunctionWithSingleCommaInMiddle()
		{
			var sql = "If([a] = [b] \"true\" ,\"false\")";
			RunTest(sql, LangErrorType.SyntaxError, ExpectedTokenTypes.Kind(LexerTokenKind.Comma));
		}

		[TestMethod]
		public void BadExpressionFunctionWithSingleCommaInMiddleSecondCase()
		{
			var sql = "If([a] = [b], \"true\" \"false\")";
			RunTest(sql, LangErrorType.SyntaxError, ExpectedTokenTypes.Kind(LexerTokenKind.Comma));
		}

		[TestMethod]
		public void BadExpression1()
		{
			// A lone not or or is an UnexpectedToken, whereas a lone - or + is a SyntaxError; both
			// are reported against the Expression product.
			var sql = "not";
			RunTest(sql, LangErrorType.UnexpectedToken, ParserProductType.Expression);
		}

		[TestMethod]
		public void BadExpression2()
		{
			var sql = "or";
			RunTest(sql, LangErrorType.UnexpectedToken, ParserProductType.Expression);
		}

		[TestMethod]
		public void BadExpression3()
		{
			var sql = "-";
			RunTest(sql, LangErrorType.SyntaxError, ParserProductType.Expression);
		}

		[TestMethod]
		public void BadExpression4()
		{
			var sql = "+";
			RunTest(sql, LangErrorType.SyntaxError, ParserProductType.Expression);
		}

		[TestMethod]
		public void BadExpression5()
		{
			var sql = ")";
			RunTest(sql, LangErrorType.UnexpectedToken, ParserProductType.Expression);
		}

		[TestMethod]
		public void BadExpression6()
		{
			var sql = "}";
			RunTest(sql, LangErrorType.UnexpectedToken, ParserProductType.Expression);
		}

		[TestMethod]
		public void InterpolatedString()
		{
			// Braces inside $"…" enclose an expression between plain text parts.
			var sql = "$\"header {expression} trailer\"";
			RunTest(sql, LangErrorType.None);
		}

		[TestMethod]
		public void InterpolatedString2()
		{
			var sql = "$\"abc{Discount}\"";
			RunTest(sql, LangErrorType.None);
		}

		#region   NullReal
		[TestMethod]
		public void NullReal()
		{
			// Typed null literals are compared using both <> and = as operators.
			var sql = "OccupancyRate <> null_real";
			RunTest(sql, LangErrorType.None);
		}
#endregion

		#region NullInteger
		[TestMethod]
		public void NullInteger()
		{
			var sql = "OccupancyRate = null_integer";
			RunTest(sql, LangErrorType.None);
		}
#endregion

		#region NullString
		[TestMethod]
		public void NullString()
		{
			var sql = "OccupancyRate <> null_string";
			RunTest(sql, LangErrorType.None);
		}
        #endregion

		#region NullBoolean
        [TestMethod]
        public void NullBoolean()
		{
			var sql = "OccupancyRate <> null_boolean";
			RunTest(sql, LangErrorType.None);
		}
        #endregion

        [TestMethod]
        public void BadInterpolated1()
        {
            // Only the error kind is checked here; no product or token expectation is given.
            var sql = "$ \"Jane /\\@@~$  Doe\"";
            RunTest(sql, LangErrorType.SyntaxError);
        }
#endregion

        #region Verbatim identifier
        
        [TestMethod]
		public void VerbatimIdentifier()
		{
			// A verbatim identifier is valid on its own. A bare @, one inside interpolation
			// braces, or one on the left of a dot gives UnexpectedToken, while one on the right of
			// a dot gets the dedicated VerbatimIdentifiersAreNotSupportedInMemberAccess error.
			var sql = "@var1";
			RunTest(sql, LangErrorType.None);
		}
		
		[TestMethod]
		public void EmptyVerbatimIdentifierUnExpectedToken()
		{
			var sql = "@";
			RunTest(sql, LangErrorType.UnexpectedToken);
		}
		
		[TestMethod]
		public void VerbatimIdentifierWithinStringLiteral()
		{
			var sql = "$\"header {@expression} trailer\"";
			RunTest(sql, LangErrorType.UnexpectedToken);
		}
		
		[TestMethod]
		public void VerbatimIdentifiersWithinMemberAccessUnExpectedToken()
		{
			var sql = "@var1.@var2";
			RunTest(sql, LangErrorType.UnexpectedToken);
		}
		
		[TestMethod]
		public void VerbatimIdentifierWithinMemberAccessAtLeftUnExpectedToken()
		{
			var sql = "@var1.var2";
			RunTest(sql, LangErrorType.UnexpectedToken);
		}
		
		[TestMethod]
		public void VerbatimIdentifierWithinMemberAccessAtRightUnExpectedToken()
		{
			var sql = "var1.@var2";
			RunTest(sql, LangErrorType.VerbatimIdentifiersAreNotSupportedInMemberAccess);
		}
		
		#endregion
	}
}
