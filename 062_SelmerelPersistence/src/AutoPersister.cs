/*
 * Gives a CPTopObject lazy loading and foreign-key bookkeeping by handling its events. Reading a
 * child collection or a referenced object triggers a CPDatabaseLoader load when that data is not
 * yet loaded. Setting a foreign key marks the matching reference for reload, and inserting a child
 * copies the parent's key values into it. Every handler does nothing while the sender's AutoLoad
 * is false.
 */
using Selmerel.Core;
namespace Selmerel.Persistence;

public class AutoPersister
{
    private readonly DatabaseInfo DbInfo;
    private readonly CPDatabaseLoader Loader;

    public AutoPersister(CPTopObject topObject, DatabaseInfo dbInfo)
    {
        topObject.ReferencedAccessing += ReferencedAccessing;
        topObject.ChildAccessing += ChildAccessing;
        topObject.ValueSetting += ValueSetting;
        topObject.ValueSet += ValueSet;
        topObject.ChildInserted += ChildInserted;
        topObject.ChildDeleted += ChildDeleted;
        DbInfo = dbInfo;
        Loader = new CPDatabaseLoader(DbInfo);
    }

    private void ChildAccessing(CPTopObject sender, CPChildEventArgs args)
    {
        if (!sender.AutoLoad)
            return;

        // Loads only once the parent row itself is loaded and this collection has not been, so
        // repeated access does not query again.
        if (args.Collection.Parent.IsLoaded
          && !args.Collection.IsLoaded)
            Loader.LoadChildCollection(args.Collection);
    }

    private void ReferencedAccessing(CPTopObject sender, CPReferencedEventArgs args)
    {
        if (!sender.AutoLoad)
            return;

        var target = args.Referenced.Container;
        // For a row inside a child collection, the referenced objects are loaded for the whole
        // collection in one pass. The collection's flag for this reference index is then set, so
        // later rows skip that load. Once the flag is set, a single row is still loaded if its own
        // NeedsLoading entry asks for it.
        if (target.Parent != null)
        {
            var parentMeta = target.Parent.Children[target.Meta.Name];
            // The relationship key is the meta name and the reference alias joined by a dot; for
            // example, Order and Customer give Order.Customer.
            var referenced = target.Meta.Name + "." + args.Referenced.Container.Meta.Referenced.GetAlias(args.ReferencedIndex);
            if (parentMeta.Parent.IsLoaded
                && !parentMeta.ReferencedCollectionLoaded[args.ReferencedIndex])
            {
                Loader.LoadReferencedCollection(target.Parent.Children[target.Meta.Name],
                    CPMetaModel.Instance.Relationships[referenced]);

                parentMeta.ReferencedCollectionLoaded[args.ReferencedIndex] = true;
            }
            else if (target.Referenced.NeedsLoading[args.ReferencedIndex])
                Loader.LoadReferenced(target, CPMetaModel.Instance.Relationships[referenced]);
        }
        else
        {
            // A top-level object has no collection, so only this object's reference is loaded, and
            // only when it is marked as needing it.
            if (args.Referenced.NeedsLoading[args.ReferencedIndex])
            {
                var referenced = target.Meta.Name + "." + args.Referenced.Container.Meta.Referenced.GetAlias(args.ReferencedIndex);
                Loader.LoadReferenced(target, CPMetaModel.Instance.Relationships[referenced]);
            }
        }
    }

    private void ValueSetting(CPTopObject sender, CPElementEventArgs args)
    {
        if (!sender.AutoLoad)
            return;
    }

    private void ValueSet(CPTopObject sender, CPElementEventArgs args)
    {
        if (!sender.AutoLoad)
            return;

        var element = args.Instance.Meta.Elements[args.ElementIndex];
        if (!element.IsForeignKey) return;

        var relationship = element.Relationship;
        if (relationship == null) return;

        if (relationship.RelationshipType != RelationshipType.Referenced) return;

        // The second dot-separated part of the parent alias names the reference on this instance;
        // for example, Order.Customer yields Customer.
        var recSplits = element.Relationship.ParentAlias.Split('.');
        var referencedIndex = args.Instance.Meta.Referenced.IndexOf(recSplits[1]);

        // An unchanged key leaves the reference untouched. A null key clears the reference with no
        // load pending, while a new key marks it so the next access reloads it.
        if (args.PreviousValue == args.Value) return;
        if (args.Value == null)
        {
            args.Instance.Referenced[referencedIndex] = null;
            args.Instance.Referenced.NeedsLoading[referencedIndex] = false;
        }
        else
        {
            args.Instance.Referenced.NeedsLoading[referencedIndex] = true;
        }
    }

    private void ChildInserted(CPTopObject sender, CPChildEventArgs args)
    {
        if (!sender.AutoLoad)
            return;

        // Each relationship field copies a parent value into the new child, so the child's foreign
        // key matches its parent.
        var relationship = CPMetaModel.Instance.Relationships.GetParentChildRelationship(args.Collection.Meta.Name);
        var child = args.Collection[args.Row];
        foreach (CPRelationshipField field in relationship.Fields)
        {
            child.Elements[field.ChildElementName].Value =
                child.Parent.Elements[field.ParentElementName].Value;
        }

        // The child is flagged new but not dirty, even though key values were just written into
        // it.
        child.IsNew = true;
        child.IsDirty = false;
    }

    private void ChildDeleted(CPTopObject sender, CPChildEventArgs args)
    {
        if (!sender.AutoLoad)
            return;
    }
}
