namespace Selmerel.DynamicsCrm.Generated
{
	#region LeadAddress2_AddressTypeCode
	/// <summary>
	/// Select the lead's address type, such as billing or mailing.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
	public enum LeadAddress2_AddressTypeCode
	{
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		DefaultValue = 1,
	}
	#endregion LeadAddress2_AddressTypeCode
}
