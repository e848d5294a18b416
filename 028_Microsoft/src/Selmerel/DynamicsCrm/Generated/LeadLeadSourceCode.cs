namespace Selmerel.DynamicsCrm.Generated
{
	
	
	/// <summary>
	/// Select the primary marketing source of the contact for reporting and segmentation
	/// purposes.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
	public enum LeadLeadSourceCode
	{
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Advertisement = 1,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		EmployeeReferral = 2,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExternalReferral = 3,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Partner = 4,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		PublicRelations = 5,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Seminar = 6,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		TradeShow = 7,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Web = 8,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		WordofMouth = 9,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Other = 10,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Guyonthestreet = 200000,
	}
}
