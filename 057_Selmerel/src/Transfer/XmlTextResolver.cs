/*
 * Resolves external schema documents while keeping their text per relative URI in CompiledSchemas.
 * ResolveUri registers each new relative URI with no text. GetEntity then serves the stored text
 * when there is some; otherwise it loads the document through XmlUrlResolver, stores its text and
 * encoding name, and returns a new memory stream. A URI that CompiledSchemas can't map to a
 * relative path is rejected.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

internal class XmlTextResolver : XmlUrlResolver
{
    private Hashtable _Schemas;
    private Hashtable _Uris;

    public XmlTextResolver()
    {
        _Schemas = new();
        _Uris = new();

        CompiledSchemas = new SchemaUriTextPairList();
    }

    /// <summary>
    /// Stores the given list instead of the empty one made by this(), so text already in it is
    /// reused and newly read text is added to it.
    /// </summary>
    public XmlTextResolver(SchemaUriTextPairList compiledSchemas) : this()
    {
        CompiledSchemas = compiledSchemas;
    }

    public SchemaUriTextPairList CompiledSchemas { get; }

    /// <summary>
    /// Errors abort by throwing a TransferException; warnings are ignored.
    /// </summary>
    private void ValidationHandler(object sender, ValidationEventArgs e)
    {
        if (e.Severity == XmlSeverityType.Error)
            throw new TransferException(
                String.Format(Localizable.Messages.ErrorReadingSchema_P0.Text, e.Message),
                e.Exception
            );
    }

    public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
    {
        string text;

        string relPath = CompiledSchemas.GetRelativePath(absoluteUri);

        var encoding = Encoding.Default;

        // Stored text is encoded again with its saved encoding, or with Encoding.Default when no
        // name was saved.
        if (relPath != null && CompiledSchemas[relPath].SchemaText != null)
        {
            SchemaUriTextPair pair = CompiledSchemas[relPath];
            text = pair.SchemaText;

            if (!String.IsNullOrWhiteSpace(pair.EncodingName))
                encoding = Encoding.GetEncoding(pair.EncodingName);
        }
        else
        {
            object retObj;

            if (relPath != null)
                retObj = base.GetEntity(absoluteUri, role, ofObjectToReturn);
            else
            {
                throw new TransferException($"{absoluteUri} could not be resolved.");
            }

            // Entities that aren't streams are returned unchanged and are not cached.
            if (retObj is not Stream stream)
                return retObj;

            using (StreamReader reader = CPStreamReader.Create(stream))
            {
                encoding = reader.CurrentEncoding;
                text = reader.ReadToEnd();
                CompiledSchemas[relPath].SchemaText = text;
                // BodyName is saved so a later call can rebuild the same encoding through
                // Encoding.GetEncoding.
                CompiledSchemas[relPath].EncodingName = encoding.BodyName;
            }
        }

        // A new stream is made on each call, so each reader starts at its own position.
        var stringStream = new MemoryStream(encoding.GetBytes(text));

        return stringStream;
    }

    private string GetTextFromStream(Stream stream)
    {
        using (StreamReader reader = CPStreamReader.Create(stream))
        {
            Encoding enc = Encoding.Default;

            enc = reader.CurrentEncoding;
            return reader.ReadToEnd();
        }
    }

    public override Uri ResolveUri(Uri baseUri, string relativeUri)
    {
        Uri newUri = base.ResolveUri(baseUri, relativeUri);

        // This registration is what lets GetEntity find the entry later; its text stays null until
        // it is first loaded.
        if (!CompiledSchemas.ContainsUri(relativeUri))
            CompiledSchemas.Add(relativeUri, null);

        return newUri;
    }
}
