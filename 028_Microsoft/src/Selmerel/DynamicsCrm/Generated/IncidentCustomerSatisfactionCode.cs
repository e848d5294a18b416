namespace Selmerel.DynamicsCrm.Generated
{
	#region IncidentCustomerSatisfactionCode
	/// <summary>
	/// Select a code based on how satisfied the customer is with the level of service
	/// provided.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
	public enum IncidentCustomerSatisfactionCode
	{
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		VerySatisfied = 5,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Satisfied = 4,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Neutral = 3,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Dissatisfied = 2,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		VeryDissatisfied = 1,
	}
	#endregion IncidentCustomerSatisfactionCode
}
