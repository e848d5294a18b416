/*
 * Named reference to another meta. It keeps its own Name but forwards elements, children,
 * referenced metas and the default-value check to TypeMeta, so TypeMeta must be non-null before
 * any of them is read.
 */
using System.Xml.Serialization;

namespace Selmerel.Core
{
    public class MetaBaseRef<TElement> : MetaBase<TElement>, IMetaObjectRef where TElement : class, IMetaElement, INamed
    {
        public MetaBaseRef(MetaBase<TElement> typeMeta, string name)
        {
            TypeMeta = typeMeta;
            Name = name;
        }

        public string TypeMetaName { get; set; }

        [XmlIgnore]
        public MetaBase<TElement> TypeMeta { get; }

        public override MetaElementList<TElement> Elements => TypeMeta.Elements;

        public override MetaObjectList<MetaBase<TElement>, TElement> Children => TypeMeta.Children;

        public override MetaObjectList<MetaBase<TElement>, TElement> Referenced => TypeMeta.Referenced;

        public override bool HasElementsWithDefaultValues => TypeMeta.HasElementsWithDefaultValues;

        IMetaObject IMetaObjectRef.TypeMeta => TypeMeta;
    }
}
