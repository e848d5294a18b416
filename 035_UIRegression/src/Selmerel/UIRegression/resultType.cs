using System.Xml.Serialization;

namespace Selmerel.UIRegression
{
    // The UI regression result file (TestCaseResults.xml), in the shape of the NUnit 2 result file:
    // <test-results> holds one <test-suite>, whose <results> hold the <test-case> elements. The
    // designer's results window reads it back.

    [XmlRoot("test-results", Namespace = "", IsNullable = false)]
    public class resultType
    {
        [XmlElement("test-suite")]
        public testsuiteType testsuite { get; set; }

        [XmlAttribute]
        public string name { get; set; }

        [XmlAttribute]
        public decimal total { get; set; }

        [XmlAttribute]
        public decimal failures { get; set; }

        [XmlAttribute]
        public string date { get; set; }
    }

    public class testsuiteType
    {
        [XmlElement("results")]
        public resultsType results { get; set; }

        [XmlAttribute]
        public string name { get; set; }

        [XmlAttribute]
        public string result { get; set; }

        [XmlAttribute]
        public string time { get; set; }
    }

    public class resultsType
    {
        [XmlElement("test-case", typeof(testcaseType))]
        public object[] Items { get; set; }
    }

    public class testcaseType
    {
        /// <summary>
        /// A failureType for a failed case; null for one that passed.
        /// </summary>
        [XmlElement("failure", typeof(failureType))]
        public object failureresult { get; set; }

        [XmlAttribute]
        public string name { get; set; }

        [XmlAttribute]
        public string testType { get; set; }

        [XmlAttribute]
        public string result { get; set; }

        [XmlAttribute]
        public string startTime { get; set; }

        [XmlAttribute]
        public string duration { get; set; }
    }

    public class failureType
    {
        public string message { get; set; }

        [XmlElement("stack-trace")]
        public string stacktrace { get; set; }
    }
}
