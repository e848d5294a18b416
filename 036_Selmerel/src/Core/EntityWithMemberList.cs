/*
 * Builds, from a model's relationships, one entry per object, each listing its linked objects by
 * alias. A child appears under its parent's members and a parent under its child's. A first pass
 * creates entries and members by name, and a second pass links each member to the entry it names.
 */
namespace Selmerel.Core
{
    public class EntityWithMemberList: NamedObjectList<EntityWithMembers>
    {
        public EntityWithMemberList(IDataModel document)
        {
            foreach (IRelationship relship in document.Relationships)
            {
                // Ghost relationships add no entries or members.
                if (relship.RelationshipType == RelationshipType.Ghost)
                    continue;
                // Both calls run for every relationship, so both end objects always get an entry.
                // Every EntityName lookup in the second pass therefore finds one.
                AddChild(relship);
                AddParent(relship);
            }

            // Linking waits until the loop ends because a member's target entry may be created
            // only by a later relationship.
            foreach (var item in this)
                SetEntity(item);

            return;

            void AddChild(IRelationship relship)
            {
                var parent = GetOrCreate(relship.ParentObjectName);
                // When an alias already exists on this entry, the first relationship keeps it and
                // later ones are ignored.
                if (parent.Members.Contains(relship.ChildAlias))
                    return;

                var item = new EntityMember()
                {
                    Name = relship.ChildAlias,
                    EntityName = relship.ChildObjectName,
                    MemberType = MemberType.Child,
                    Relship = relship
                };
                parent.Members.Add(item);
            }

            void AddParent(IRelationship relship)
            {
                var child = GetOrCreate(relship.ChildObjectName);
                if (child.Members.Contains(relship.ParentAlias))
                    return;

                var item = new EntityMember()
                {
                    Name = relship.ParentAlias,
                    EntityName = relship.ParentObjectName,
                    MemberType = MemberType.Referenced,
                    Relship = relship
                };
                child.Members.Add(item);
            }
        }

        private void SetEntity(EntityWithMembers ewm)
        {
            foreach (var member in ewm.Members)
                member.Entity = this[member.EntityName];
        }

        private EntityWithMembers GetOrCreate(string name)
        {
            // Reuses an existing entry by name, so repeated object names share one entry.
            if (TryGet(name, out var ewm))
                return ewm;
            ewm = new EntityWithMembers()
            {
                Name = name
            };
            Add(ewm);
            return ewm;
        }
    }

    /// <summary>
    /// A link from one entry to another: the alias, the target object's name, whether it is a child
    /// or a referenced parent, and the relationship it came from.
    /// </summary>
    public class EntityMember: NamedBase
    {
        public IRelationship Relship { get; set; }
        public MemberType MemberType { get; set; }
        public string EntityName { get; set; }


        public EntityWithMembers Entity { get; set; }
    }

    /// <summary>
    /// The member list is created once and exposed read-only, so callers add to it but cannot
    /// replace it.
    /// </summary>
    public class EntityWithMembers : NamedBase
    {
        private readonly NamedObjectList<EntityMember> members = new();
        public NamedObjectList<EntityMember> Members => members;
    }
}
