namespace Selmerel.DynamicsCrm.Generated
{
	#region IncidentContractServiceLevelCode
	/// <summary>
	/// Select the contracted service-level agreement (SLA), which includes the guaranteed
	/// response time and resolution time.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
	public enum IncidentContractServiceLevelCode
	{
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Gold = 1,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Silver = 2,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Bronze = 3,
	}
	#endregion IncidentContractServiceLevelCode
}
