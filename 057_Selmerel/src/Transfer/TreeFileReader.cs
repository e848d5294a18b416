/*
 * Builds one tree-shaped record from consecutive lines of an inner FileReader. The first line
 * fills the root, and each later line is tried against the current node's child and referenced
 * types, then against its ancestors' types; the matching node becomes current. A line of the root
 * type starts the next record, so it is held in _SavedLine for the next ReadLine. Subclasses
 * supply SetValues and IsMatch.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

internal abstract class TreeFileReader : BaseReader
{
    private string _SavedLine;

    protected FileReader Reader;

    protected TreeFileReader(FileLayout layout, IFlowRuntimeContext context)
    {
        Context = context;
        // Every line, including the first, is read as data.
        layout.ReaderOptions.FirstRowContainsHeaders = false;

        // Parallel reader does not work with this reader because it reads
        // expects yet to be read lines as input for built in buffering.
        layout.ReaderOptions.UseParallelReader = false;
    }

    protected abstract void SetValues(RecordObject obj, string line);

    protected RecordObject CreateObject(IMetaObject meta, string text)
    {
        var result = Context.GetFromCacheOrCreate(meta);
        SetValues(result, text);
        return result;
    }

    protected abstract bool IsMatch(string text, IMetaObject meta);

    private RecordObject AddToParent(RecordObject obj, string data)
    {
        // first check root object, if text matches, return null to save line pointer
        if (IsMatch(data, Reader.Layout.Meta) && Reader.Layout.Meta.Parent == null)
        {
            _SavedLine = data;
            return null;
        }

        // Child types are tried in order, and the first match is appended to the child list at the
        // same index; following lines then nest under it.
        for (var i = 0; i < obj.Meta.Children.Count; i++)
        {
            if (IsMatch(data, obj.Meta.Children[i]))
            {
                var child = CreateObject(obj.Meta.Children[i], data);
                obj.Children[i].Add(child);
                return child;
            }
        }

        for (var i = 0; i < obj.Meta.Referenced.Count; i++)
        {
            var referenced = obj.Meta.GetReferencedAt(i);
            if (!IsMatch(data, referenced)) continue;
            var child = CreateObject(referenced, data);
            obj.SetReferenced(child, i);
            return child;
        }

        // With no match at this level, the parent level is tried; at the root, a line matching
        // nothing is not stored and the root stays current. For example, with root H, child D and
        // lines H1, D1, D2, H2: D1 nests under H1, D2 climbs back and also nests under H1, and H2
        // is saved and ends the record.
        if (obj.Parent != null)
        {
            return AddToParent((RecordObject)obj.Parent, data);
        }

        return obj;
    }

    protected override RecordObject ReadNextRecord()
    {
        var meta = Reader.Layout.Meta;
        var result = Context.GetFromCacheOrCreate(meta);
        var current = result;

        var first = true;

        while (current != null)
        {
            var line = ReadLine();

            // An empty first line means end of data; an empty later line ends the current record.
            if (string.IsNullOrEmpty(line))
            {
                if (first)
                {
                    return null;
                }
                
                break;
            }

            if (first)
            {
                SetValues(result, line);
                first = false;
            }
            else
            {
                current = AddToParent(current, line);
            }
        }

        return new Record(Reader.Layout, result);
    }

    private string ReadLine()
    {
        if (_SavedLine != null)
        {
            var text = _SavedLine;
            _SavedLine = null;
            return text;
        }

        string line;
        do
        {
            line = Reader.ReadLine();
            // Lines that fail the inner reader's pre-parse check are skipped.
            if (line != null && Reader.IsPreparseValid(line))
            {
                return line;
            }
        } while (line != null);

        return null;
    }

    public override void Open() => Reader.Open();
    protected override void OnClose() => Reader.Close();
    protected override void OnTerminate()
    {
        base.OnTerminate();
        Reader.Terminate();
    }
}
