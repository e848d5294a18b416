/// <summary>
/// Plain pair of settable strings naming a parent field and a child field.
/// </summary>
public class RelationshipViewModel
{
	public string ParentField { get; set; }

	public string ChildField { get; set; }
}
