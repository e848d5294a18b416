using Selmerel.Core;

namespace Selmerel.UIRegression.UITEST
{
    /// <summary>
    /// Collects the outcome of every test case of a run and writes them as one result file; the
    /// suite fails once any case fails.
    /// </summary>
    internal class TestResultFile
    {
        private readonly resultType _result;
        private readonly List<testcaseType> _testCases = new List<testcaseType>();
        private readonly DateTime _startTime;

        public TestResultFile()
        {
            _startTime = DateTime.Now;
            _result = new resultType
            {
                name = "UIRegression_Results",
                date = _startTime.ToString(),
                testsuite = new testsuiteType
                {
                    name = "UITest",
                    result = "Success",
                    results = new resultsType()
                }
            };
        }

        public void AddTestCase(TestCaseObject testCaseObject)
        {
            _result.total++;
            var testCase = new testcaseType
            {
                name = testCaseObject.FilePath,
                testType = testCaseObject.TestType.ToString(),
                startTime = testCaseObject.StartTime.ToString(),
                duration = testCaseObject.Duration.ToString(),
                result = testCaseObject.TestCaseResult ? "Success" : "Failure"
            };
            if (!testCaseObject.TestCaseResult)
            {
                _result.failures++;
                _result.testsuite.result = "Failure";
                testCase.failureresult = new failureType
                {
                    message = testCaseObject.ResultType,
                    stacktrace = testCaseObject.ErrorTrace
                };
            }
            _testCases.Add(testCase);
        }

        /// <summary>
        /// The suite time is measured from construction to this call.
        /// </summary>
        public void WriteTestResults(string filePath)
        {
            _result.testsuite.results.Items = _testCases.ToArray();
            _result.testsuite.time = (DateTime.Now - _startTime).ToString();
            XmlConverter.ClassObjectToXmlFile(_result, filePath);
        }
    }
}
