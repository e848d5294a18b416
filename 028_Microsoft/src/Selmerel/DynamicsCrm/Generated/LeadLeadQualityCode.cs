namespace Selmerel.DynamicsCrm.Generated
{
	#region LeadLeadQualityCode
	/// <summary>
	/// Select the lead's rating to indicate the quality of the lead, such as whether
	/// the lead is hot, warm, or cold.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
	public enum LeadLeadQualityCode
	{
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Hot = 1,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Warm = 2,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Cold = 3,
	}
	#endregion LeadLeadQualityCode
}
