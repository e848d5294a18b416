/*
 * Base class for parser tests. Derived classes implement OnRunTest to feed a reader to the
 * component under test. Each RunTest overload wraps the expression in a StringReader and runs it.
 * When a LangException escapes, the overload compares the exception's error type and its first
 * message info with the expected values; when nothing is thrown, no assertion runs.
 */
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Parser
{
    [TestClass]
    public abstract class LangTesterBase
    {
        protected abstract void OnRunTest(TextReader reader);

        /// <summary>
        /// Only LangException is caught, so any other exception fails the test.
        /// </summary>
        protected void RunTest(string expr, LangErrorType errorType = LangErrorType.None, string message = null)
        {
            try
            {
                using (var reader = new StringReader(expr))
                {
                    OnRunTest(reader);
                }
            }
            catch (LangException ex)
            {
                Assert.AreEqual(errorType, ex.ErrorType, ex.Message);
            }
        }

        protected void RunTest(string expr, LangErrorType errorType, params IExpectedToken[] expectedTokens)
        {
            try
            {
                using (var reader = new StringReader(expr))
                {
                    OnRunTest(reader);
                }
            }
            catch (LangException ex)
            {
                Assert.IsTrue(ex.ErrorType == errorType);
                var info = ex.LangErrorInfos.First();
                // Each expected kind must appear among the first info's expected tokens; extra
                // tokens in the info are allowed.
                foreach (var et in expectedTokens)
                {
                    Assert.IsTrue(info.ExpectedTokens.Any(item => item.Kind == et.Kind));
                }
            }
        }

        /// <summary>
        /// Checks that the exception is thrown with specified info.
        /// </summary>
        /// <param name="expr">Test expression.</param>
        /// <param name="errorType">Expected error type.</param>
        /// <param name="expectedProduct">Expected parser product.</param>
        protected void RunTest(string expr, LangErrorType errorType, ParserProductType expectedProduct)
        {
            try
            {
                using (var reader = new StringReader(expr))
                {
                    OnRunTest(reader);
                }
            }
            catch (LangException ex)
            {
                Assert.IsTrue(ex.ErrorType == errorType);
                Assert.IsTrue(ex.LangErrorInfos.First().ExpectedProduct == expectedProduct);
            }
        }

        /// <summary>
        /// Kind is always compared, text only when a value is given.
        /// </summary>
        protected void CheckToken(LexerToken token, LexerTokenKind kind, string? text = null)
        {
            Assert.IsTrue(token.Kind == kind);
            if (text != null)
                Assert.IsTrue(token.Text == text);
        }
    }
}
