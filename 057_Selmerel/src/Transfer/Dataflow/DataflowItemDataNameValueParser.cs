/*
 * Holds the settings for parsing name/value text into a flat RecordLayout and creates a
 * NameValueParserProcessor that receives this item at run time. None of the separators or flags
 * get defaults here, so the strings start as null and the qualifier as '\0' until set.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("NVParser")]
    public class DataflowItemDataNameValueParser : DataflowItemDataParserBase
    {
        public DataflowItemDataNameValueParser()
        {
            Layout = new RecordLayout();
            Layout.SuppressLayoutBuilding = true;
        }

        public override TextOperationType TextOperationType => TextOperationType.Parse;

        public bool IsHttpUrl { get; set; }

        public string ValueSeparator { get; set; } 

        public string PairSeparator { get; set; } 

        public string RecordSeparator { get; set; } 

        public char TextQualifier { get; set; }

        public bool ValueMustBeSurroundedWithQualifier { get; set; }

        public bool AllFieldsMustBePresent { get; set; }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new NameValueParserProcessor(this, context);
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            // Adds no checks of its own; validation is whatever the base class performs.
            base.Verify(name, verifier);
        }
    }    
}
