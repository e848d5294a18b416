/*
 * Collects regression results as Visual Studio test cases and serializes them to a .trx XML file.
 * The constructor fills a TestRunType with fresh ids and creation and start times. AddVSTestCase
 * turns one DataflowRegressionResults into a result, a definition and a test entry that share a
 * new execution id and test id. WriteVSTestResults assembles the gathered lists into the run and
 * writes it as indented UTF-8 XML, and failed cases carry error text from
 * RegressionResultsStringTableBuilder plus, for data differences, an attached text file. State
 * lives in the private lists, so each AddVSTestCase must come before the write that should include
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using VSTestResults;

namespace Selmerel.Transfer
{
  public class RegressionResultsFile
  {
    /// <summary>
    /// Root object handed to the serializer; its Items are only filled in by VSPostSetup.
    /// </summary>
    private TestRunType _VSTestRun;
    private TestRunTypeTimes _VSRunTime;
    private ResultsType _VSResults;
    /// <summary>
    /// These three lists grow together, one entry each per AddVSTestCase, and are copied into
    /// arrays at write time.
    /// </summary>
    private List<UnitTestResultType> _VSUnitTestResults;
    private List<UnitTestType> _VSUnitTestDefinitions;
    private List<TestEntryType> _VSUnitTestEntries;

    /// <summary>
    /// The same test type and test list id are stamped on every result and entry of this run.
    /// </summary>
    private string _testType;
    private string _testListId;

    public RegressionResultsFile()
    {
      InitializeVSTestResults();
    }

    private void InitializeVSTestResults()
    {
      _VSTestRun = new TestRunType
      {
        id = Guid.NewGuid().ToString(),
        name = Strings.Regression_Results
      };

      _VSRunTime = new TestRunTypeTimes
      {
        creation = DateTime.Now.ToString("O"),
        start = DateTime.Now.ToString("O")
      };

      _VSResults = new ResultsType();
      _VSUnitTestResults = [];
      _VSUnitTestDefinitions = [];
      _VSUnitTestEntries = [];

      _testType = "13cdc9d9-ddb5-4fa4-a97d-d965ccfc6d4b";
      _testListId = Guid.NewGuid().ToString();
    }

    #region Adding Test case

    /// <summary>
    /// ids holds the execution id at index 0 and the test id at index 1. GetTestDefinition and
    /// GetTestEntry read the same order, so the result, definition and entry of one case refer to
    /// each other.
    /// </summary>
    private UnitTestResultType GetTestCase(IEnumerable<string> ids, DataflowRegressionResults regresult)
    {
      return new UnitTestResultType
      {
        executionId = ids.GetAt(0),
        testId = ids.GetAt(1),
        testName = regresult.DataflowFilePath,
        ExtensionResult = new XmlDocument(),
        computerName = Environment.MachineName,
        testType = _testType,
        testListId = _testListId,
      };
    }

    private static UnitTestType GetTestDefinition(IEnumerable<string> ids, DataflowRegressionResults regresult)
    {
      var testDefnition = new UnitTestType();

      testDefnition.name = regresult.DataflowFilePath;
      testDefnition.id = ids.GetAt(1);
      testDefnition.Extension = new XmlDocument();
      // The execution id is repeated here so the definition points at the same execution as its
      // result.
      testDefnition.Items = new object[] { new BaseTestTypeExecution { id = ids.GetAt(0) } };
      testDefnition.TestMethod = new UnitTestTypeTestMethod
      {
        codeBase = string.Format(Strings.LorlaviaFiles, Common.GetProductName()),
        className = Strings.Regression_Results,
        name = regresult.DataflowFilePath,
      };

      return testDefnition;
    }

    private TestEntryType GetTestEntry(IEnumerable<string> ids)
    {
      return new TestEntryType
      {
        testId = ids.GetAt(1),
        executionId = ids.GetAt(0),
        testListId = _testListId
      };
    }

    public void AddVSTestCase(DataflowRegressionResults regresult, RegressionProperties regproperties)
    {
      // Two new GUIDs per case: element 0 is the execution id, element 1 the test id.
      var ids = new List<string>() {Guid.NewGuid().ToString(), Guid.NewGuid().ToString()};
      BuildTestCaseDefinitionEntry(ids, regresult, regproperties);
    }

    /// <summary>
    /// All three parts are built before any is added, so a failure while building leaves the lists
    /// unchanged and still aligned. An IndexOutOfRangeException is replaced by an exception
    /// carrying a localized message.
    /// </summary>
    private void BuildTestCaseDefinitionEntry(IEnumerable<string> ids, DataflowRegressionResults regresult, RegressionProperties regproperties)
    {
      try
      {
        var unitTestResults = BuildTestCase(ids, regresult, regproperties);
        var unitTestDefinitions = GetTestDefinition(ids, regresult);
        var testEntry = GetTestEntry(ids);

        _VSUnitTestResults.Add(unitTestResults);
        _VSUnitTestDefinitions.Add(unitTestDefinitions);
        _VSUnitTestEntries.Add(testEntry);
      }
      catch (IndexOutOfRangeException)
      {
        throw new Exception(Messages.TestAndExecutionIDsCouldNotBeGeneratedTestResultsFileNotGenerated.Text);
      }
    }

    private UnitTestResultType BuildTestCase(IEnumerable<string> ids, DataflowRegressionResults regresult, RegressionProperties regproperties)
    {
      var regtest = GetTestCase(ids, regresult);

      // Only an Identical result passes; every other result type is marked Failed and gets output
      // items.
      if (CheckSuccess(regresult))
      {
        regtest.outcome = Strings.Passed;
      }
      else
      {
        regtest.outcome = Strings.Failed;
        regtest.Items = GetTestCaseItems(regresult, regproperties);
      }

      return regtest;
    }

    private static object[] GetTestCaseItems(DataflowRegressionResults regresult, RegressionProperties regproperties)
    {
      var items = new List<object>();
      string errorDetailsString = RegressionResultsStringTableBuilder.GetErrorDetailsString(regresult, regproperties);

      // The output item always comes first; the attachment is added only for a data difference
      // with non-blank details.
      OutputType outputOnError = GetOutputOnError(errorDetailsString, regresult);
      items.Add(outputOnError);

      if (CheckDataDifferentError(errorDetailsString, regresult.ResultType))
      {
        ResultFilesType testCaseAttachment = GetTestCaseAttachment(errorDetailsString, regresult, regproperties);
        items.Add(testCaseAttachment);
      }

      return items.ToArray();
    }

    private static OutputType GetOutputOnError(string errorDetailsString, DataflowRegressionResults regresult)
    {
      string errorMessageString = RegressionResultsStringTableBuilder.GetErrorMessageString(regresult);
      
      var output = new OutputTypeErrorInfo
      {
        Message = errorMessageString,
        StackTrace = errorDetailsString
      };


      return new OutputType()
      {
        ErrorInfo = output,
        TextMessages = new[] { errorMessageString }
      };
    }

    private static ResultFilesType GetTestCaseAttachment(string errorDetailsString, DataflowRegressionResults regresult, RegressionProperties regproperties)
    {
      // Writes the details to a text file at the path the properties give for this flow, then
      // references that path in the result.
      var errorDetailsPath = regproperties.GetTextTableResultFilePath(regresult.DataflowFilePath);
      WriteErrorDetailsToFile(errorDetailsString, errorDetailsPath);

      var resultFile = new ResultFilesTypeResultFile { path = errorDetailsPath };

      return new ResultFilesType { ResultFile = new[] { resultFile } };

    }

    private static bool CheckDataDifferentError(string errorDetailsString, DataflowRegressionResultTypes resultType)
    {
      // Example: DataDifferent with an empty details string, as returned when a job did not
      // complete, gives false, so no attachment is written.
      return !string.IsNullOrWhiteSpace(errorDetailsString) && resultType == DataflowRegressionResultTypes.DataDifferent;
    }

    private static bool CheckSuccess(DataflowRegressionResults regresult)
    {
      return regresult.ResultType == DataflowRegressionResultTypes.Identical;
    }

    #endregion

    public void VSPostSetup()
    {
      _VSRunTime.finish = DateTime.Now.ToString("O");
      _VSResults.Items = _VSUnitTestResults.ToArray();
      // ItemsElementName must be as long as Items, with one UnitTestResult tag per result, so the
      // serializer knows which element each item becomes.
      _VSResults.ItemsElementName = Enumerable.Repeat(ItemsChoiceType3.UnitTestResult, _VSUnitTestResults.Count).ToArray();

      var testEntries = new TestEntriesType1 { TestEntry = _VSUnitTestEntries.ToArray() };
      var testDefn = new TestDefinitionType
      {
        Items = _VSUnitTestDefinitions.ToArray(),
        ItemsElementName = Enumerable.Repeat(ItemsChoiceType4.UnitTest, _VSUnitTestDefinitions.Count).ToArray()
      };

      // The run's children are written in this order: times, results, definitions, entries.
      _VSTestRun.Items = new object[]{ _VSRunTime, _VSResults, testDefn, testEntries};
    }
    
    public void WriteVSTestResults(string filepath)
    {
      // This runs on every write, so the finish time and arrays reflect the cases added up to that
      // point.
      VSPostSetup();
      var methodInfo = typeof(XmlSerializer)
        .GetMethod("set_Mode",
          System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);

      try
      {
        // A static setting of XmlSerializer is set through reflection to 1 for this serialization.
        // The finally block sets it to 0, so it does not stay changed even when writing throws.
        methodInfo.Invoke(null, [1]);

        var serializer = new XmlSerializer(typeof(TestRunType));
        var writer = new StringWriterWithEncoding(Encoding.UTF8);
        var namespaces = new XmlSerializerNamespaces();

        SerializeTestResults(serializer, writer, namespaces);
        FilePath.WriteAllText(filepath, writer.ToString());
      }
      finally
      {
        methodInfo.Invoke(null, new object[] { 0 });
      }
      
    }

    private void SerializeTestResults(XmlSerializer serializer, StringWriterWithEncoding stringWriter, XmlSerializerNamespaces namespaces)
    {
      // An empty prefix mapped to an empty namespace keeps the serializer from adding its default
      // xsi and xsd declarations to the root element.
      namespaces.Add(string.Empty, string.Empty);

      using (stringWriter)
      using (var xmlWriter = new XmlTextWriter(stringWriter))
      {
        xmlWriter.Formatting = Formatting.Indented;
        xmlWriter.Indentation = 4;

        serializer.Serialize(xmlWriter, _VSTestRun, namespaces);        
      }
    }

    private static void WriteErrorDetailsToFile(string errorDetails, string filePath)
    {
      FilePath.WriteAllText(filePath, errorDetails);
    }

    /// <summary>
    /// StringWriter reports UTF-16 by default; overriding Encoding lets the XML writer declare the
    /// chosen encoding, UTF-8 here, in the XML declaration. The parameterless constructor leaves
    /// Encoding unset.
    /// </summary>
    public sealed class StringWriterWithEncoding : System.IO.StringWriter
    {
      public StringWriterWithEncoding() { }
      public StringWriterWithEncoding(Encoding encoding) { Encoding = encoding; }
      public override Encoding Encoding { get; }
    }
  }
}
