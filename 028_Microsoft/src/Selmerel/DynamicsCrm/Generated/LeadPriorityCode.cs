namespace Selmerel.DynamicsCrm.Generated
{
	#region LeadPriorityCode
	/// <summary>
	/// Select the priority so that the sales team can quickly identify the most important
	/// activities to address sales leads.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
	public enum LeadPriorityCode
	{
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		DefaultValue = 1,
	}
	#endregion LeadPriorityCode
}
