namespace Selmerel.Edi
{
	/// <summary>
	/// Kind of item stored in an EDI repository; Unknown is the unset value.
	/// </summary>
	public enum EdiItemType
	{
		Unknown,
		Message,
		Segment,
		CompositeElement,
		Element
	}
}
