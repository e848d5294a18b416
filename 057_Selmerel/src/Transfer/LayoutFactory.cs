

/*
 * Creates a new, empty layout of the class that matches a record type. Record types without a case
 * get null.
 */
namespace Selmerel.Transfer
{
	class LayoutFactory
	{
        public static BaseLayout Create(RecordType type)
        {
            // MessageQueue gets the general RecordLayout. The default for a reference type is
            // null, so callers must check the result before use.
            return type switch
            {
                RecordType.Database => new DbLayout(),
                RecordType.Delimited => new DelimitedLayout(),
                RecordType.Query => new QueryLayout(),
                RecordType.ExcelSheet => new ExcelLayout(),
                RecordType.FixedLength => new FixedLayout(),
                RecordType.Xml => new XmlLayout(),
                RecordType.SQLQuery => new SqlQueryLayout(),
                RecordType.ReportMiningDefinition => new ReportLayout(),
                RecordType.MessageQueue => new RecordLayout(),
                _ => default
            };
        }
    }
}
