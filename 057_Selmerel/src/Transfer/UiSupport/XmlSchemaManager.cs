using Selmerel.Core;
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.UiSupport
{
    /// <summary>
    /// This class helps Write a Xml Schema Set to a File Path
    /// </summary>
    public class XmlSchemaManager
    {
        /// <summary>
        /// Writes an Xml Schema Set to a File Path
        /// </summary>
        /// <param name="set">Set of XmlSchemas to write</param>
        /// <param name="schemaFilePath">File path of teh schema file to write to</param>
        /// <param name="context">FileContext for the file to write</param>
        public static void WriteSchema(XmlSchemaSet set, string schemaFilePath,  IFileContext context = null)
        {
            try
            {
                // A schema imported by another schema in the set is written to the location named
                // by that import, relative to the folder of the given path; others go to the given path.
                foreach (XmlSchema schema in set.Schemas())
                {
                    WriteSchema(schema, GetSchemaFilePath(set, schema, schemaFilePath), context);
                }
            }
            catch (Exception ex)
            {
                throw new TransferException(string.Format(Messages.ErrorWritingSchemaToFile_P0.Text, ex.Message), ex);
                
            }
        }

        public static void WriteSchema(XmlSchema schema, string schemaFilePath, IFileContext context = null)
        {
            StreamWriter writer = null;
            try
            {
                // The writer owns the stream, and closing the writer in finally releases the file
                // even if the write fails.
                writer = new StreamWriter(CPFileStream.CreateWrite(schemaFilePath, context));
                WriteSchema(schema, writer);
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

        public static void WriteSchema(XmlSchema schema, TextWriter writer)
        {
            try
            {
                schema.Write(writer);
            }
            catch (Exception ex)
            {
                throw new TransferException(string.Format(Messages.ErrorWritingSchemaToFile_P0.Text, ex.Message), ex);
            }
        }

        public static void WriteSchema(XmlSchemaSet set, TextWriter writer)
        {
            try
            {
                foreach (XmlSchema schema in set.Schemas())
                {
                    // All schemas are written one after another to the same writer.
                    schema.Write(writer);
                }
            }
            catch (Exception ex)
            {
                throw new TransferException(string.Format(Messages.ErrorWritingSchemaToFile_P0.Text, ex.Message), ex);
            }
        }

        private static string GetSchemaFilePath(XmlSchemaSet set, XmlSchema schema, string schemaFilePath)
        {
            foreach (XmlSchema other in set.Schemas())
            {
                if (other == schema)
                {
                    continue;
                }
                foreach (XmlSchemaObject include in other.Includes)
                {
                    var import = include as XmlSchemaImport;
                    if (import != null && !string.IsNullOrEmpty(import.SchemaLocation) &&
                        (import.Schema == schema || (import.Namespace ?? string.Empty) == (schema.TargetNamespace ?? string.Empty)))
                    {
                        return Path.Combine(Path.GetDirectoryName(schemaFilePath) ?? string.Empty, import.SchemaLocation);
                    }
                }
            }
            return schemaFilePath;
        }

        private bool DoesElementBelongToSchema(XmlSchema schema, Element element)
        {
            return schema.TargetNamespace == element.namespaceUri ||
                   (string.IsNullOrEmpty(schema.TargetNamespace) && string.IsNullOrEmpty(element.namespaceUri));
        }
       

       
       
        private bool DoesSchemaContainINamespace(XmlSchema schema, string namespaceName)
        {
            var namespaces = schema.Namespaces.ToArray();
            foreach (var name in namespaces)
            {
                if (name.Namespace == namespaceName)
                {
                    return true;
                }
            }

            return false;
        }

    }
}
