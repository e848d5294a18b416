namespace Selmerel.DynamicsCrm.Generated
{
	#region LeadAddress1_ShippingMethodCode
	/// <summary>
	/// Select a shipping method for deliveries sent to this address.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
	public enum LeadAddress1_ShippingMethodCode
	{
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		DefaultValue = 1,
	}
	#endregion LeadAddress1_ShippingMethodCode
}
