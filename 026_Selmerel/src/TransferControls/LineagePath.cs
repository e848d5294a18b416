/*
 * Parses and builds lineage paths of up to three segments: document, action and element. The
 * segments are joined by "||", or by "." if requested. When the document name is implied, the path
 * starts at the action. One constructor takes a raw path and the other joins the three names,
 * skipping null ones. Parts splits the path once and caches the result without empty segments, and
 * the name properties index into it according to DocumentNameImplied.
 */
namespace Selmerel.TransferControls
{
    public class LineagePath
    {
        public const string DoublePipeSplit = "||";
        public const string DotSplit = ".";

        private bool _DocumentNameImplied;

        private string[] _Parts;

        private string _SplitCharcters;

        private string[] _Splitter;

        public LineagePath(string path, bool useDotSplit = false, bool docNameImplied = true)
        {
            if (useDotSplit)
                SplitCharcters = DotSplit;
            else
                SplitCharcters = DoublePipeSplit;

            ItemPath = path;
            DocumentNameImplied = docNameImplied;
        }

        public LineagePath(string documentName, string actionName, string elementPath, bool useDotSplit = false)
        {
            DocumentNameImplied = string.IsNullOrEmpty(documentName);

            if (useDotSplit)
                SplitCharcters = DotSplit;
            else
                SplitCharcters = DoublePipeSplit;


            // i skips a null document name and j trims missing trailing names. For example,
            // ("Doc", null, "Field") moves "Field" into slot 1 with j = 2 and joins to
            // "Doc||Field".
            var i = 0;
            // Only null is skipped here. An empty document name is still joined, giving a leading
            // separator, and Parts later drops that empty entry.
            if (documentName == null)
                i++;

            var parts = new[] { documentName, actionName, elementPath };

            var j = parts.Length;
            if (elementPath == null)
                j--;

            if (actionName == null)
            {
                parts[1] = elementPath;
                j--;
            }

            ItemPath = string.Join(SplitCharcters, parts, i, j - i);
        }

        public string ItemPath { get; }

        public string SplitCharcters
        {
            get => _SplitCharcters;
            set
            {
                _SplitCharcters = value;
                // Changing the separator clears both caches, so the next read re-splits using the
                // new one.
                _Parts = null;
                _Splitter = null;
            }
        }

        private string[] Splitter
        {
            get
            {
                if (_Splitter == null)
                    _Splitter = new[] { SplitCharcters };

                return _Splitter;
            }
        }

        public bool DocumentNameImplied
        {
            get => _DocumentNameImplied;
            set
            {
                _DocumentNameImplied = value;
                _Splitter = null;
            }
        }

        protected string[] Parts
        {
            get
            {
                if (_Parts == null)
                    _Parts = ItemPath.Split(Splitter, StringSplitOptions.RemoveEmptyEntries);

                return _Parts;
            }
        }

        public LineageMode Mode
        {
            get
            {
                // Mode re-splits ItemPath instead of using the cached Parts. With the document
                // implied, one segment is an action and two are action plus element. With the
                // document explicit, one segment is a document and two are document plus action.
                // Three segments are always Element, and zero or more than three are Invalid.
                switch (ItemPath.Split(Splitter, StringSplitOptions.RemoveEmptyEntries).Length)
                {
                    case 1:
                        return !DocumentNameImplied ? LineageMode.Document : LineageMode.Action;
                    case 2:
                        return !DocumentNameImplied ? LineageMode.Action : LineageMode.Element;
                    case 3:
                        return LineageMode.Element;
                    default:
                        return LineageMode.Invalid;
                }
            }
        }

        public string DocumentName
        {
            get
            {
                if (DocumentNameImplied)
                    return null;

                // This throws IndexOutOfRangeException if the path has no non-empty segment and
                // the document is not implied.
                return Parts[0];
            }
        }

        public string ActionName
        {
            get
            {
                // For example, "Doc||Act||Field" with an explicit document gives ActionName "Act"
                // at index 1 and ElementName "Field" at index 2. "Act||Field" with an implied
                // document gives the same names at indexes 0 and 1.
                var index = !DocumentNameImplied ? 1 : 0;
                if (Parts.Length >= 1 && Parts.Length > index)
                    return Parts[index];

                return null;
            }
        }

        public string ElementName
        {
            get
            {
                var index = DocumentNameImplied ? 1 : 2;
                if (Parts.Length >= 2 && Parts.Length > index)
                    return Parts[index];

                return null;
            }
        }

        public bool HasElement
        {
            get => !string.IsNullOrEmpty(ElementName);
        }

        public bool HasAction
        {
            get => !string.IsNullOrEmpty(ActionName);
        }

        public bool HasDocument
        {
            get => !string.IsNullOrEmpty(DocumentName);
        }

        public override string ToString()
        {
            return ItemPath;
        }

        internal string GetPath(LineageMode lineageMode)
        {
            // Rebuilds a truncated path from the parsed names using the default "||" separator,
            // whatever separator this instance uses. An unrecognised mode gives null.
            var lineagePath = lineageMode switch
            {
                LineageMode.Element => new LineagePath(DocumentName, ActionName, ElementName),
                LineageMode.Action => new LineagePath(DocumentName, ActionName, null),
                LineageMode.Document => new LineagePath(DocumentName, null, null),
                _ => null
            };

            return lineagePath?.ItemPath;
        }
    }
}
