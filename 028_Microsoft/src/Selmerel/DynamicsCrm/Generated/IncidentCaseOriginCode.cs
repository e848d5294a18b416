namespace Selmerel.DynamicsCrm.Generated
{
	#region IncidentCaseOriginCode
	/// <summary>
	/// Select how the customer requested support, such as by phone, email, or the web.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
	public enum IncidentCaseOriginCode
	{
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Phone = 1,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Email = 2,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Web = 3,
	}
	#endregion IncidentCaseOriginCode
}
