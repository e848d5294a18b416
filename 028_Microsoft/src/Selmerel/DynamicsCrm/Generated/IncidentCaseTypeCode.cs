namespace Selmerel.DynamicsCrm.Generated
{
	#region IncidentCaseTypeCode
	/// <summary>
	/// Select whether the customer's request is a question, which is a request for information
	/// or advice, a problem or complaint, or a request for a service, such as repair
	/// or training.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
	public enum IncidentCaseTypeCode
	{
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Question = 1,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Problem = 2,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Request = 3,
	}
	#endregion IncidentCaseTypeCode
}
