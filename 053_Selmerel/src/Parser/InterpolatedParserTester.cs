/*
 * Smoke tests for InterpolatedParser: each test parses a literal and passes as long as
 * ParseInterpolated throws nothing, since no result is inspected.
 */
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Parser
{
    [TestClass]
    public class InterpolatedParserTester : LangTesterBase
    {
        /// <summary>
        /// Left empty because these tests construct the parser directly instead of going through
        /// RunTest.
        /// </summary>
        protected override void OnRunTest(TextReader reader)
        {
        }
        [TestMethod]
        public void StringWithoutParameter()
        {
            var parser = new InterpolatedParser("this is a test");
            parser.ParseInterpolated();
        }
        [TestMethod]
        public void StringWithParameter()
        {
            var parser = new InterpolatedParser("this is a test {abc}");
            parser.ParseInterpolated();
        }
    }
}
