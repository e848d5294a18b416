namespace Selmerel.DynamicsCrm.Generated
{
	#region LetterPriorityCode
	/// <summary>
	/// Organization your letters by priority. This will indicate that the sender feels
	/// that the letter may require urgent attention or is not important.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
	public enum LetterPriorityCode
	{
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Low = 0,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Normal = 1,
		
		[System.Runtime.Serialization.EnumMemberAttribute()]
		High = 2,
	}
	#endregion LetterPriorityCode
}
