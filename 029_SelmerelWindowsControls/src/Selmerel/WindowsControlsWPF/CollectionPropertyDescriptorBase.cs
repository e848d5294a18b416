/*
 * Abstract base that gathers the fixed parts of a property descriptor for collection items. It
 * gives one shared category, no attributes or component type, and no reset, and values are always
 * serialized. Read-only state is held in the public ReadOnly field, which defaults to true.
 */
namespace Selmerel.WindowsControlsWPF;

using System.ComponentModel;

public abstract class CollectionPropertyDescriptorBase : PropertyDescriptor
{
	public bool ReadOnly = true;

	public override string Category { get; } = " ";

	public CollectionPropertyDescriptorBase(string name, Attribute[]? attrs) : base(name, attrs)
	{
	}

	public override AttributeCollection Attributes
	{
		get { return new AttributeCollection(null); }
	}

	public override Type? ComponentType
	{
		get { return null; }
	}

	public override bool IsReadOnly
	{
		get { return ReadOnly; }
	}

	public override bool CanResetValue(object component)
	{
		return false;
	}

	public override void ResetValue(object component)
	{
	}

	public override bool ShouldSerializeValue(object component)
	{
		return true;
	}
}
