namespace Selmerel.DynamicsCrm.Generated
{
	#region IncidentSeverityCode
	/// <summary>
	/// Select the severity of the issue, so that the service team can use this information
	/// to prioritize the incident.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
	public enum IncidentSeverityCode
	{
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		DefaultValue = 1,
	}
	#endregion IncidentSeverityCode
}
