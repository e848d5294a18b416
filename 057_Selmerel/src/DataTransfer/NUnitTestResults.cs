using System.Xml.Serialization;

namespace NUnitTestResults
{
    // The result file of the NUnit 2 schema (results.xsd), which build servers read:
    // <test-results> holds one <test-suite>, whose <results> hold the <test-case> elements.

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
        public decimal errors { get; set; }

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
        public string type { get; set; }

        [XmlAttribute]
        public string name { get; set; }

        [XmlAttribute]
        public string executed { get; set; }

        [XmlAttribute]
        public string result { get; set; }

        [XmlAttribute]
        public string success { get; set; }

        [XmlAttribute]
        public string time { get; set; }
    }

    public class resultsType
    {
        [XmlElement("test-case", typeof(testcaseType))]
        [XmlElement("test-suite", typeof(testsuiteType))]
        public object[] Items { get; set; }
    }

    public class testcaseType
    {
        /// <summary>
        /// A failureType for a failed case; null for one that passed.
        /// </summary>
        [XmlElement("failure", typeof(failureType))]
        public object Item { get; set; }

        [XmlAttribute]
        public string name { get; set; }

        [XmlAttribute]
        public string executed { get; set; }

        [XmlAttribute]
        public string result { get; set; }

        [XmlAttribute]
        public string success { get; set; }
    }

    public class failureType
    {
        public string message { get; set; }

        [XmlElement("stack-trace")]
        public string stacktrace { get; set; }
    }
}
