/*
 * Compiles an XmlSchema through an XmlSchemaSet whose resolver is an XmlTextResolver, then returns
 * that resolver's CompiledSchemas as a new SchemaUriTextPairList. Any validation event, warning or
 * error alike, aborts compilation by throwing XmlObjectBuilderException with the localized
 * message.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    public static class XmlExtensionMethods
    {
        public static SchemaUriTextPairList CompileSchema(this XmlSchema schema)
        {
            var set = new XmlSchemaSet();
            var resolver = new XmlTextResolver();
            set.XmlResolver = resolver;
            set.ValidationEventHandler += ValidationCallbackOne;
            set.Add(schema);
            set.Compile();
            return new SchemaUriTextPairList(resolver.CompiledSchemas);
        }

        private static void ValidationCallbackOne(object sender, ValidationEventArgs args)
        {
            throw new XmlObjectBuilderException(string.Format(Localizable.Messages.SchemaValidationErrors_P0.Text, args.Message), args.Exception);
        }
    }
}
