namespace Selmerel.DynamicsCrm.Generated
{
	#region IncidentPriorityCode
	/// <summary>
	/// Select the incident's priority so that the service team knows which incidents
	/// to resolve first.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
	public enum IncidentPriorityCode
	{
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		High = 1,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Normal = 2,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Low = 3,
	}
	#endregion IncidentPriorityCode
}
