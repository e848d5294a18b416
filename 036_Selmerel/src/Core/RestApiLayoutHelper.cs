/*
 * Builds placeholder structures for REST bodies: an AObject layout and a MetaObject tree, each a
 * top node named by the caller with one child named "root". Further helpers attach a MetaObject
 * built from a layout and list a layout's element paths.
 */
namespace Selmerel.Core;

public static class RestApiLayoutHelper
{
    public static AObject CreateRestPlaceHolderLayout(string topMetaName)
    {
        var layout = new AObject() { name = topMetaName };
        var top = new AType() { name = topMetaName };
        layout.Types.Add(top);
        var rootType = new AType() { name = "root" };
        layout.Types.Add(rootType);

        top.members.Add(new AMember()
        {
            name = "root",
            typeName = "root"
        });

        layout.PerformPostLoad();
        return layout;
    }

    public static MetaObject CreateRestMetaPlaceHolder(string topMetaName)
    {
        var top = new MetaObject(topMetaName);
        var main = new MetaObject("root");
        top.Referenced.Add(main);
        return top;
    }

    public static MetaObject AddMeta(MetaObject addTo, IMetaObject layout, string name)
    {
        var meta = MetaObjectBuilder.Build(layout);
        meta.Name = name;
        addTo.Referenced.Add(meta);
        return meta;
    }

    /// <summary>
    /// Prefixes each path with the layout name, so "id" in layout "Body" becomes "Body.id";
    /// collection paths are left out.
    /// </summary>
    public static List<string> GetElementPaths(IMetaObject layout)
    {
        return layout.GetElementPathsExcludingCollection().Select(s => layout.Name + "." + s).ToList();
    }
}
