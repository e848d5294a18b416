/*
 * Holds schema texts keyed by URI path, filled from a resolver's compiled schemas, and maps an
 * absolute URI back to the stored relative form.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Transfer
{
    [Serializable]
    public class SchemaUriTextPair
    {
        public SchemaUriTextPair()
        {
        }

        public SchemaUriTextPair(string uriPath, string schemaText)
        {
            UriPath = uriPath;
            SchemaText = schemaText;
        }

        public string UriPath { get; set; }
        public string SchemaText { get; set; }
        /// <summary>
        /// Not carried over by the copying constructor.
        /// </summary>
        public string EncodingName { get; set; }
    }

    [Serializable]
    public class SchemaUriTextPairList : List<SchemaUriTextPair>
    {
        public SchemaUriTextPairList()
        {
        }

        /// <summary>
        /// Copies each pair's URI and text into new pairs, so edits to the new list's pairs leave
        /// the source unchanged; EncodingName is dropped.
        /// </summary>
        public SchemaUriTextPairList(IEnumerable<SchemaUriTextPair> other)
        {
            foreach (var item in other)
            {
                Add(new SchemaUriTextPair(item.UriPath, item.SchemaText));
            }
        }

        /// <summary>
        /// Returns the first pair with exactly this URI text, or null.
        /// </summary>
        public SchemaUriTextPair this[string uriPath]
        {
            get { return Find(pair => pair.UriPath == uriPath); }
        }

        public void Add(string uriPath, string schemaText)
        {
            Add(new SchemaUriTextPair(uriPath, schemaText));
        }

        public bool ContainsUri(string uriPath)
        {
            return this[uriPath] != null;
        }

        /// <summary>
        /// Scans from the last entry backward and returns the stored text of the first entry that
        /// is a short form of the absolute URI, so later entries win. Returns null for a null URI
        /// or when nothing matches.
        /// </summary>
        public string GetRelativePath(Uri absoluteURI)
        {
            if (absoluteURI == null)
                return null;

            for (int i = Count - 1; i >= 0; i--)
            {
                Uri relativeUri = new Uri(this[i].UriPath, UriKind.RelativeOrAbsolute);
                if (IsRelativeUriShortFormOfAbsolute(relativeUri, absoluteURI))
                {
                    return relativeUri.OriginalString;
                }
            }

            return null;
        }

        /// <summary>
        /// A relative path counts as a short form when the common path it shares with the absolute
        /// path has as many nodes as the relative path after its relative markers are removed. Any
        /// parse failure counts as no match.
        /// </summary>
        private bool IsRelativeUriShortFormOfAbsolute(Uri relative, Uri absolute)
        {
            try
            {
                var relativeUriPath = new Core.UriPath(relative.OriginalString);
                var absoluteUriPath = new Core.UriPath(absolute.OriginalString);

                var commonPath = Core.UriPath.GetCommonPath(relativeUriPath, absoluteUriPath);

                if (commonPath.Nodes.Count == relativeUriPath.RemoveRelativeCharacters().Nodes.Count)
                {
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
