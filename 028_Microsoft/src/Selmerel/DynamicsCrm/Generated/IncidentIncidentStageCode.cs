namespace Selmerel.DynamicsCrm.Generated
{
	#region IncidentIncidentStageCode
	/// <summary>
	/// Select the current stage of the process for the incident, such as Identification,
	/// Research, or Resolution.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
	public enum IncidentIncidentStageCode
	{
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		DefaultValue = 1,
	}
	#endregion IncidentIncidentStageCode
}
