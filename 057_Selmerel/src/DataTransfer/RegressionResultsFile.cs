/*
 * Builds an NUnit-schema result document from regression results and writes it as indented UTF-8
 * XML. The constructor links the result, suite and results blocks into one tree and records a
 * start time. AddTestCase then appends one case per flow and updates the counters and suite
 * status. WriteTestResults first copies the cases into the results block and stamps the elapsed
 * time, then serializes, so cases added later reach the file only if it is written again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using NUnitTestResults;

namespace Selmerel.DataTransfer
{
    public class RegressionResultsFile
    {
        //This class is used to create a Resultfile which can be consumed by build servers properly
        //The NUnit result schema is followed.

        //Following are the Different blocks of the NUnit xml generated

        private resultType _Result;
        private testsuiteType _TestSuite;
        private resultsType _Results;
        private List<testcaseType> _TestCases;
        private DateTime _StartTime;

        public RegressionResultsFile()
        {
            _Result = new resultType();
            _Result.name = "Regression_Results";
            _StartTime = DateTime.Now;
            // The date string uses the current culture's default DateTime format.
            _Result.date = _StartTime.ToString();
            _TestSuite = new testsuiteType();
            _TestSuite.type = "Constants";
            _TestSuite.name = "MainTest";
            _TestSuite.executed = "True";
            // The suite starts as passing; only AddTestCase sets it to failure, and nothing sets
            // it back.
            _TestSuite.result = "Success";
            _TestSuite.success = "True";
            _TestCases = new List<testcaseType>();
            _Results = new resultsType();
            _TestSuite.results = _Results;
            _Result.testsuite = _TestSuite;
        }

        public void AddTestCase(DataflowRegressionResults regresult)
        {
            _Result.total++;
            var testCase = new testcaseType();
            testCase.name = regresult.DataflowFilePath;
            testCase.executed = "True";
            if (CheckSuccess(regresult))
            {
                testCase.result = "Success";
                testCase.success = "True";
            }
            else
            {
                // Each failed case counts as both an error and a failure, while total counts every
                // case.
                _Result.errors++;
                _Result.failures++;
                _TestSuite.result = "Failure";
                _TestSuite.success = "False";
                testCase.result = "Failure";
                testCase.success = "False";
                var failure = new failureType();
                failure.message = regresult.ResultType.ToString();
                // When CurrentError is null both parts are null, and the trace is just a newline.
                failure.stacktrace = regresult.CurrentError?.Message + "\n" + regresult.CurrentError?.StackTrace;
                testCase.Item = failure;
            }
            _TestCases.Add(testCase);
        }

        private static bool CheckSuccess(DataflowRegressionResults regresult)
        {
            // Only the Identical result type passes; every other type is a failure.
            return regresult.ResultType is DataflowRegressionResultTypes.Identical;
        }

        public void PostSetup()
        {
            _Results.Items = _TestCases.ToArray();
            // The time is measured from construction, not from the first test case.
            _TestSuite.time = (DateTime.Now - _StartTime).ToString();
        }

        public void WriteTestResults(string filepath)
        {
            PostSetup();
            XmlSerializer s = new XmlSerializer(_Result.GetType());
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // Mapping an empty prefix stops XmlSerializer from writing its default xsi and xsd
            // namespace declarations.
            ns.Add("", "");
            // Overriding Encoding makes the XML declaration say utf-8 instead of the utf-16 a
            // plain StringWriter reports.
            var sw = new StringWriterWithEncoding(Encoding.UTF8);
            using (sw)
            using (XmlTextWriter wr = new XmlTextWriter(sw)
            {
                Formatting = Formatting.Indented,
                Indentation = 4
            })
            {
                s.Serialize(wr, _Result, ns);
            }
            // File.WriteAllText without an encoding argument writes UTF-8, which matches that
            // declaration.
            File.WriteAllText(filepath, sw.ToString());
        }

        public sealed class StringWriterWithEncoding : StringWriter
        {
            private readonly Encoding encoding;

            public StringWriterWithEncoding()
            {
            }

            public StringWriterWithEncoding(Encoding encoding)
            {
                this.encoding = encoding;
            }

            public override Encoding Encoding => encoding;
        }
    }
}
