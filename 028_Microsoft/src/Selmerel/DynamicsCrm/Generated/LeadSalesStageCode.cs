namespace Selmerel.DynamicsCrm.Generated
{
	#region LeadSalesStageCode
	/// <summary>
	/// Select the stage of the sales process thatelps you indicate the lead's placement
	/// within your sales process, used to see where the lead currently stands in your
	/// methodology.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
	public enum LeadSalesStageCode
	{
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		DefaultValue = 1,
	}
	#endregion LeadSalesStageCode
}
