namespace Selmerel.DynamicsCrm.Generated
{
	
	
	/// <summary>
	/// Select whether the list consists of accounts, contacts, or leads. Listing the
	/// members of a list by account, contact, or lead helps you develop a focused marketing
	/// campaign to reach those individuals.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
	public enum ListCreatedFromCode
	{
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Account = 1,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Contact = 2,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Lead = 4,
	}
}
