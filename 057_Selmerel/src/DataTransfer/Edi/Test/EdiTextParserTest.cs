/*
 * Unit tests for the segment matching of EdiTextParser under X12 options. Each test builds a
 * segment reference and a Moq-mocked DelimitedLine, then checks either IsMatchingSegment or the
 * static ValueMatchesLoopValueOptions. Together they pin down the expected rules. A line matches a
 * segment reference when its first field equals the reference's item name and, when a loop element
 * index is given, the value at that index is one of the listed options. Groups and composite
 * elements never match a line.
 */
using System;
using System.Linq.Expressions;
using Selmerel.Transfer;
using Selmerel.Edi;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;

namespace Selmerel.DataTransfer.Edi.Test;

[TestClass]
public class EdiTextParserTest
{
    /// <summary>
    /// Never assigned, so every parser is built with a null runtime context.
    /// </summary>
    public IFlowRuntimeContext flowRuntimeContext;
    public EdiMessage ediMessage = new EdiMessage();
    public EdiReaderWriterOptions ediReaderWriterOptions = new EdiReaderWriterOptions("X12");

    private EdiTextParser parser;

    [TestInitialize]
    public void TestSetup()
    {
        // MSTest runs this before each test on a new instance of the class, so every test gets its
        // own parser, message and options.
        parser = new EdiTextParser(ediMessage, ediReaderWriterOptions, flowRuntimeContext);
    }

    private EdiSegmentRef GetEdiSegmentRefForTest(string dictionaryItemValue, int loopElementIndex, string loopElementValue)
    {
        var ediSegRef = new EdiSegmentRef();
        ediSegRef.DictionaryItemName = dictionaryItemValue;
        ediSegRef.LoopElementIndex = loopElementIndex;
        ediSegRef.LoopElementValue = loopElementValue;
        return ediSegRef;
    }

    /// <summary>
    /// Moq can only set up overridable members, so FirstField and GetValueSafe have to be virtual
    /// or abstract on DelimitedLine.
    /// </summary>
    private DelimitedLine GetDelimitedLineForTest(string firstField, int loopElementIndex, string loopElementValue)
    {
        var mockDelimitedLine = new Mock<DelimitedLine>();
        mockDelimitedLine.Setup(s => s.FirstField).Returns(firstField);
        // Returns loopElementValue at the chosen index and "XYZ" at every other index, so only the
        // value at that index can decide a match.
        mockDelimitedLine.Setup(s => s.GetValueSafe(It.IsAny<int>())).Returns((int idx) =>
        {
            if (idx == loopElementIndex)
                return loopElementValue;
            return "XYZ";
        });
        return mockDelimitedLine.Object;
    }

    [TestMethod]
    public void IsMatchingSegmentTestMatchingFistFieldLoopValueNullNegitive()
    {
        // Index -1 with a null loop value means only the first field is compared, so "ST" against
        // "BGN" has to fail.
        EdiSegmentRef ediSegRef = GetEdiSegmentRefForTest("BGN", -1, null);
        DelimitedLine delimitedLine = GetDelimitedLineForTest("ST", -1, "XYZ");
        bool isMatchingSegmentTest = parser.IsMatchingSegment(delimitedLine, ediSegRef);
        Assert.IsFalse(isMatchingSegmentTest);
    }

    [TestMethod]
    public void IsMatchingSegmentTestMatchingFistFieldLoopValueNullPositive()
    {
        EdiSegmentRef ediSegRef = GetEdiSegmentRefForTest("BGN", -1, null);
        DelimitedLine delimitedLine = GetDelimitedLineForTest("BGN", -1, "XYZ");
        bool isMatchingSegmentTest = parser.IsMatchingSegment(delimitedLine, ediSegRef);
        Assert.IsTrue(isMatchingSegmentTest);
    }

    [TestMethod]
    public void IsMatchingSegmentTestMatchingFieldLoopValueNegative()
    {
        // The first field matches, but the value at index 1 is IN rather than the required P5, so
        // there is no match.
        EdiSegmentRef ediSegRef = GetEdiSegmentRefForTest("N1", 1, "P5");
        DelimitedLine delimitedLine = GetDelimitedLineForTest("N1", 1, "IN");
        bool isMatchingSegmentTest = parser.IsMatchingSegment(delimitedLine, ediSegRef);
        Assert.IsFalse(isMatchingSegmentTest);
    }

    [TestMethod]
    public void IsMatchingSegmentTestMatchingFieldLoopValuePositive()
    {
        EdiSegmentRef ediSegRef = GetEdiSegmentRefForTest("N1", 1, "IN");
        DelimitedLine delimitedLine = GetDelimitedLineForTest("N1", 1, "IN");
        bool isMatchingSegmentTest = parser.IsMatchingSegment(delimitedLine, ediSegRef);
        Assert.IsTrue(isMatchingSegmentTest);
    }

    [TestMethod]
    public void IsMatchingSegmentTestMatchingFieldDoubleLoopValuePositive1()
    {
        // Pipe-separated options accept either value: BO in this test and TV in the next one.
        EdiSegmentRef ediSegRef = GetEdiSegmentRefForTest("N1", 1, "BO|TV");
        DelimitedLine delimitedLine = GetDelimitedLineForTest("N1", 1, "BO");
        bool isMatchingSegmentTest = parser.IsMatchingSegment(delimitedLine, ediSegRef);
        Assert.IsTrue(isMatchingSegmentTest);
    }

    [TestMethod]
    public void IsMatchingSegmentTestMatchingFieldDoubleLoopValuePositive2()
    {
        EdiSegmentRef ediSegRef = GetEdiSegmentRefForTest("N1", 1, "BO|TV");
        DelimitedLine delimitedLine = GetDelimitedLineForTest("N1", 1, "TV");
        bool isMatchingSegmentTest = parser.IsMatchingSegment(delimitedLine, ediSegRef);
        Assert.IsTrue(isMatchingSegmentTest);
    }

    [TestMethod]
    public void IsMatchingSegmentTestMatchingFieldDoubleLoopValueNegitive1()
    {
        EdiSegmentRef ediSegRef = GetEdiSegmentRefForTest("N1", 1, "BO|TV");
        DelimitedLine delimitedLine = GetDelimitedLineForTest("N1", 1, "IN");
        bool isMatchingSegmentTest = parser.IsMatchingSegment(delimitedLine, ediSegRef);
        Assert.IsFalse(isMatchingSegmentTest);
    }

    [TestMethod]
    public void IsMatchingSegmentTestMatchingFieldDoubleLoopValueNegitive2()
    {
        EdiSegmentRef ediSegRef = GetEdiSegmentRefForTest("N1", 1, "BO|TV");
        // The option string is split, so the literal text "BO|TV" is not itself an option and must
        // not match.
        DelimitedLine delimitedLine = GetDelimitedLineForTest("N1", 1, "BO|TV");
        bool isMatchingSegmentTest = parser.IsMatchingSegment(delimitedLine, ediSegRef);
        Assert.IsFalse(isMatchingSegmentTest);
    }

    [TestMethod]
    public void IsMatchingSegmentTestEdiGroup()
    {
        EdiGroup ediGroup = new EdiGroup();
        // A mock with no setups is used; the test expects a group reference never to match a line.
        DelimitedLine delimitedLine = new Mock<DelimitedLine>().Object;
        bool isMatchingSegmentTest = parser.IsMatchingSegment(delimitedLine, ediGroup);
        Assert.IsFalse(isMatchingSegmentTest);
    }

    [TestMethod]
    public void IsMatchingSegmentTestEdiComposite()
    {
        EdiCompositeElement EdiComp = new EdiCompositeElement();
        DelimitedLine delimitedLine = new Mock<DelimitedLine>().Object;
        bool isMatchingSegmentTest = parser.IsMatchingSegment(delimitedLine, EdiComp);
        Assert.IsFalse(isMatchingSegmentTest);
    }

    [TestMethod]
    public void ValueMatchesLoopValueOptionsTestSingleValuePositive()
    {
        string optionSString = "IN";
        string lineValue = "IN";
        bool isMatchingSegmentTest = EdiTextParser.ValueMatchesLoopValueOptions(optionSString, lineValue);
        Assert.IsTrue(isMatchingSegmentTest);
    }

    [TestMethod]
    public void ValueMatchesLoopValueOptionsTestSingleValueNegitive()
    {
        string optionSString = "IN";
        string lineValue = "P5";
        bool isMatchingSegmentTest = EdiTextParser.ValueMatchesLoopValueOptions(optionSString, lineValue);
        Assert.IsFalse(isMatchingSegmentTest);
    }

    [TestMethod]
    public void ValueMatchesLoopValueOptionsTestNullValue()
    {
        // An empty option list matches no value.
        string optionSString = "";
        string lineValue = "P5";
        bool isMatchingSegmentTest = EdiTextParser.ValueMatchesLoopValueOptions(optionSString, lineValue);
        Assert.IsFalse(isMatchingSegmentTest);
    }

    [TestMethod]
    public void ValueMatchesLoopValueOptionsTestMultipleleValuePositive1()
    {
        // Both | and , separate options here, so BO, TV and IN each match, as the next tests
        // check, while P5 does not.
        string optionSString = "BO|TV,IN";
        string lineValue = "BO";
        bool isMatchingSegmentTest = EdiTextParser.ValueMatchesLoopValueOptions(optionSString, lineValue);
        Assert.IsTrue(isMatchingSegmentTest);
    }

    [TestMethod]
    public void ValueMatchesLoopValueOptionsTestMultipleleValuePositive2()
    {
        string optionSString = "BO|TV,IN";
        string lineValue = "TV";
        bool isMatchingSegmentTest = EdiTextParser.ValueMatchesLoopValueOptions(optionSString, lineValue);
        Assert.IsTrue(isMatchingSegmentTest);
    }

    [TestMethod]
    public void ValueMatchesLoopValueOptionsTestMultipleleValuePositive3()
    {
        string optionSString = "BO|TV,IN";
        string lineValue = "IN";
        bool isMatchingSegmentTest = EdiTextParser.ValueMatchesLoopValueOptions(optionSString, lineValue);
        Assert.IsTrue(isMatchingSegmentTest);
    }

    [TestMethod]
    public void ValueMatchesLoopValueOptionsTestMultipleleValueNegitive1()
    {
        string optionSString = "BO|TV,IN";
        string lineValue = "P5";
        bool isMatchingSegmentTest = EdiTextParser.ValueMatchesLoopValueOptions(optionSString, lineValue);
        Assert.IsFalse(isMatchingSegmentTest);
    }
}
