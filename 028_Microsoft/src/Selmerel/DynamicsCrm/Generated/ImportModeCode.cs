namespace Selmerel.DynamicsCrm.Generated
{
	
	
	/// <summary>
	/// Information about whether to create or update when you import data into Microsoft
	/// Dynamics 365. If both are selected, the add-on solution will first try to create,
	/// then update.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
	public enum ImportModeCode
	{
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Create = 0,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Update = 1,
	}
}
