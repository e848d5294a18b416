// Stand-in for Microsoft.SharePoint.Client.Web, ListCollection, List, CamlQuery, ListItemCollection, ListItem and
// FileSystemObjectType (CSOM), written from the product's calls.
namespace Microsoft.SharePoint.Client
{
    /// <summary>A SharePoint site.</summary>
    public class Web : ClientObject
    {
        private ListCollection _lists;

        internal Web(ClientContext context) : base(context)
        {
        }

        public ListCollection Lists => _lists ??= new ListCollection(Context);

        public File GetFileByServerRelativePath(ResourcePath serverRelativePath)
            => new File(Context, serverRelativePath.DecodedUrl);

        public Folder GetFolderByServerRelativePath(ResourcePath serverRelativePath)
            => new Folder(Context, serverRelativePath.DecodedUrl);
    }

    /// <summary>The lists and libraries of a site.</summary>
    public class ListCollection : ClientObjectCollection<List>
    {
        internal ListCollection(ClientContext context) : base(context)
        {
        }

        public List GetByTitle(string title) => new List(Context) { Title = title };
    }

    /// <summary>A list or document library.</summary>
    public class List : ClientObject
    {
        internal List(ClientContext context) : base(context)
        {
        }

        public string Title { get; internal set; }

        /// <summary>The XML-encoded internal name, e.g. "Shared_x0020_Documents".</summary>
        public string EntityTypeName { get; internal set; }

        /// <summary>The list template; 101 is a document library.</summary>
        public int BaseTemplate { get; internal set; }

        public ListItemCollection GetItems(CamlQuery query)
        {
            if (query == null)
                throw new ArgumentNullException(nameof(query));
            return new ListItemCollection(Context, query);
        }
    }

    /// <summary>A CAML view that selects list items.</summary>
    public class CamlQuery
    {
        public string ViewXml { get; set; }

        /// <summary>Every item of the list, in every folder.</summary>
        public static CamlQuery CreateAllItemsQuery()
            => new CamlQuery { ViewXml = "<View Scope=\"RecursiveAll\"><Query></Query></View>" };
    }

    /// <summary>The items a CAML query selected.</summary>
    public class ListItemCollection : ClientObjectCollection<ListItem>
    {
        internal ListItemCollection(ClientContext context, CamlQuery query) : base(context)
        {
            Query = query;
        }

        internal CamlQuery Query { get; }
    }

    /// <summary>A list item; field values by internal name, e.g. item["FileRef"].</summary>
    public class ListItem : ClientObject
    {
        private readonly Dictionary<string, object> _fieldValues = new Dictionary<string, object>();

        internal ListItem(ClientContext context) : base(context)
        {
        }

        public object this[string fieldName]
        {
            get => _fieldValues.TryGetValue(fieldName, out var value) ? value : null;
            set => _fieldValues[fieldName] = value;
        }

        public FileSystemObjectType FileSystemObjectType { get; internal set; }
    }

    public enum FileSystemObjectType
    {
        Invalid = -1,
        File = 0,
        Folder = 1,
    }
}
