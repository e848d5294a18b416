/*
 * Holds named layout maps and one target layout; each map ties a layout to a dataflow document, a
 * tree mapper, a partner name and properties for matching documents to it. IdpDocument passes
 * every change on to its LayoutMapList.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.IDP
{
    public class IdpDocument : PersistableBase
    {
        /// <summary>
        /// Starts as an empty list, so the methods below work on a new document; setting it to null
        /// makes them throw NullReferenceException.
        /// </summary>
        public LayoutMapList LayoutMaps { get; set; } = new LayoutMapList();
        public BaseLayout TargetLayout { get; set; }

        public void AddLayoutMap(LayoutMap layoutMap)
        {
            LayoutMaps.Add(layoutMap);
        }

        public void RemoveLayoutMap(LayoutMap layoutMap)
        {
            LayoutMaps.Remove(layoutMap);
        }

        public void UpdateLayoutMap(LayoutMap layoutMap)
        {
            LayoutMaps.Update(layoutMap);
        }

        public void ClearLayoutMaps()
        {
            LayoutMaps.Clear();
        }

        public void RenameLayoutMap(LayoutMap layoutMap, string newName)
        {
            // Passes the map's current name, not the object; a null layoutMap throws before the
            // list is reached.
            LayoutMaps.Rename(layoutMap.Name, newName);
        }
    }

    public class LayoutMap : NamedBase
    {
        public BaseLayout Layout { get; set; }
        public DataflowDocument MapDocument { get; set; }
        public TreeMapper Mapper { get; set; }

        public string PartnerName { get; set; }

        /// <summary>
        /// Initialised, so match settings can be set on a new map without creating this first.
        /// </summary>
        public DocumentToMapMatchProperties DocumentToMapMatchProperties { get; set; } = new DocumentToMapMatchProperties();

        public string UnstructuredDocumentSample { get; set; }
    }

    public class DocumentToMapMatchProperties
    {
        public DocumentToMapMatchType MatchType { get; set; }
        public string LayoutHash { get; set; }
        public string StringMatch { get; set; }
        public string StringMatchRegex { get; set; }
        public string FileNameStringMatch { get; set; }

    }

    public class LayoutMapList : NamedObjectList<LayoutMap>
    {
        public void Update(LayoutMap map)
        {
        }
    }
}
