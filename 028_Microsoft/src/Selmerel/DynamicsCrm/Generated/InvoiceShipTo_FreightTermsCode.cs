namespace Selmerel.DynamicsCrm.Generated
{
	#region InvoiceShipTo_FreightTermsCode
	/// <summary>
	/// Select a freight terms code to make sure shipping orders are processed correctly.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
	public enum InvoiceShipTo_FreightTermsCode
	{
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		DefaultValue = 1,
	}
	#endregion InvoiceShipTo_FreightTermsCode
}
