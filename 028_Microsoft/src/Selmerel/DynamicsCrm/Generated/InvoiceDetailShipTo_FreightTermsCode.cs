namespace Selmerel.DynamicsCrm.Generated
{
	#region InvoiceDetailShipTo_FreightTermsCode
	/// <summary>
	/// Select a freight terms code to make sure shipping orders are processed correctly.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
	public enum InvoiceDetailShipTo_FreightTermsCode
	{
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		FOB = 1,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		NoCharge = 2,
	}
	#endregion InvoiceDetailShipTo_FreightTermsCode
}
