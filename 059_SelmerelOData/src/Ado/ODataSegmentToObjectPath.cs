/*
 * Maps OData URI path segments to ObjectPathNode values for a query's object path. Type,
 * navigation property, entity set and property segments become nodes named after the type's full
 * name or the element's name. Every other segment kind is passed to the base PathSegmentTranslator
 * unchanged, so those kinds get whatever the base class does with them.
 */
using Selmerel.Core;
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;

namespace Selmerel.OData.Ado;

internal class ODataSegmentToObjectPath : PathSegmentTranslator<ObjectPathNode>
{
	public override ObjectPathNode Translate(TypeSegment segment)
	{
		// Type casts use the namespace-qualified type name, such as NS.Customer, while the other
		// mapped segments use the plain name.
		return new ObjectPathNode(segment.EdmType.FullTypeName());
	}

	public override ObjectPathNode Translate(NavigationPropertySegment segment)
	{
		return new ObjectPathNode(segment.NavigationProperty.Name);
	}

	public override ObjectPathNode Translate(EntitySetSegment segment)
	{
		return new ObjectPathNode(segment.EntitySet.Name);
	}

	public override ObjectPathNode Translate(SingletonSegment segment)
	{
		// Singleton, key and all segment kinds below add no mapping of their own and defer to the
		// base translator.
		return base.Translate(segment);
	}

	public override ObjectPathNode Translate(KeySegment segment)
	{
		return base.Translate(segment);
	}

	public override ObjectPathNode Translate(PropertySegment segment)
	{
		return new ObjectPathNode(segment.Property.Name);
	}

	public override ObjectPathNode Translate(AnnotationSegment segment)
	{
		return base.Translate(segment);
	}

	public override ObjectPathNode Translate(OperationImportSegment segment)
	{
		return base.Translate(segment);
	}

	public override ObjectPathNode Translate(OperationSegment segment)
	{
		return base.Translate(segment);
	}

	public override ObjectPathNode Translate(DynamicPathSegment segment)
	{
		return base.Translate(segment);
	}

	public override ObjectPathNode Translate(CountSegment segment)
	{
		return base.Translate(segment);
	}

	public override ObjectPathNode Translate(FilterSegment segment)
	{
		return base.Translate(segment);
	}

	public override ObjectPathNode Translate(ReferenceSegment segment)
	{
		return base.Translate(segment);
	}

	public override ObjectPathNode Translate(EachSegment segment)
	{
		return base.Translate(segment);
	}

	public override ObjectPathNode Translate(NavigationPropertyLinkSegment segment)
	{
		return base.Translate(segment);
	}

	public override ObjectPathNode Translate(ValueSegment segment)
	{
		return base.Translate(segment);
	}

	public override ObjectPathNode Translate(BatchSegment segment)
	{
		return base.Translate(segment);
	}

	public override ObjectPathNode Translate(BatchReferenceSegment segment)
	{
		return base.Translate(segment);
	}

	public override ObjectPathNode Translate(MetadataSegment segment)
	{
		return base.Translate(segment);
	}

	public override ObjectPathNode Translate(PathTemplateSegment segment)
	{
		return base.Translate(segment);
	}
}
