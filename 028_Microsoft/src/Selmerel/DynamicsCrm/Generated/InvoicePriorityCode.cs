namespace Selmerel.DynamicsCrm.Generated
{
	#region InvoicePriorityCode
	/// <summary>
	/// Select the invoice's priority to indicate its level of importance or urgency.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
	public enum InvoicePriorityCode
	{
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		DefaultValue = 1,
	}
	#endregion InvoicePriorityCode
}
