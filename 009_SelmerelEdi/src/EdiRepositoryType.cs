namespace Selmerel.Edi
{
	/// <summary>
	/// The repository an EDI item comes from: the system repository shipped with the product or a
	/// partner's custom repository. Standard and StandardEdi are other names of System, CustomEdi
	/// of Custom; the other members name the choices the editors and the document options offer.
	/// </summary>
	public enum EdiRepositoryType
	{
		System,
		Custom,
		Default,
		None,
		Element,
		Cms,
		Composite,
		Standard = System,
		StandardEdi = System,
		CustomEdi = Custom
	}
}
