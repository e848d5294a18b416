/*
 * Node for a database schema, labelled with the schema name and shown with the schema image.
 */
using static Selmerel.Localization.Localizable;


namespace Selmerel.TransferFlowUI
{
    public class SchemaNode : BaseNode
    {
        public string Schema;

        public SchemaNode(string schema)
            : base(schema)
        {
            Schema = schema;
            ImageKey = Images.SchemaType;
        }
    }
}
