/*
 * Declares a series of two-state enums, one per msdyn_ name, each mapping Active to 0 and Inactive
 * to 1 so a state can be handled as a typed value instead of a bare integer. Every enum carries
 * DataContractAttribute and every member EnumMemberAttribute, which lets DataContractSerializer
 * write and read these values by member name. The types share no state and call nothing; they only
 * fix a name-to-number mapping. Because each is a separate type, moving a state from one enum to
 * another takes an explicit cast, which keeps the number.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// 'msdyn_paymentmethodState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_paymentmethodState
	{
		
		/// <summary>
		/// Active is 0, which is also default(msdyn_paymentmethodState), so a field or array
		/// element of this type that is never assigned reads as Active.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_paymenttermState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_paymenttermState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// This EnumMemberAttribute sets no Value, so the serialized text is the member name
		/// itself, "Inactive"; renaming the member changes what is written and what can be read
		/// back.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_postalcodeState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_postalcodeState
	{
		
		/// <summary>
		/// With DataContractAttribute on the enum, DataContractSerializer writes only members
		/// carrying EnumMemberAttribute; a member added to msdyn_postalcodeState without it would
		/// make serializing that value throw.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_priorityState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_priorityState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Casting the int 1 to msdyn_priorityState yields Inactive; casting 2 also compiles, but
		/// gives a value that Enum.IsDefined rejects and DataContractSerializer cannot write.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_processnotesState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_processnotesState
	{
		
		/// <summary>
		/// The underlying type is int by default, so (int)msdyn_processnotesState.Active is 0 and
		/// (int)Inactive is 1; casts and comparisons use these numbers, not the names.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_productinventoryState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_productinventoryState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Enum.Parse(typeof(msdyn_productinventoryState), "Inactive") returns this member;
		/// matching is case-sensitive unless the ignoreCase overload is used.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_projectState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_projectState
	{
		
		/// <summary>
		/// No FlagsAttribute is applied and the values don't combine: Active | Inactive is 0 | 1 =
		/// 1, which is just Inactive.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_projectapprovalState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_projectapprovalState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Inactive compares greater than Active because 1 &gt; 0, so sorting
		/// msdyn_projectapprovalState values puts Active first.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_projectparameterState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_projectparameterState
	{
		
		/// <summary>
		/// Both members have explicit numbers, so reordering them in the source leaves Active at 0
		/// and Inactive at 1.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_projectparameterpricelistState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_projectparameterpricelistState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// ToString() on this member returns "Inactive", the same text the data contract writes,
		/// since the attribute sets no separate Value.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_projectpricelistState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_projectpricelistState
	{
		
		/// <summary>
		/// The literal 0 converts implicitly to any enum, so comparing against 0 compiles without a
		/// cast and means Active; comparing against 1 needs a cast.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_projecttaskState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_projecttaskState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// A switch over msdyn_projecttaskState handling only Active and Inactive still needs a
		/// default branch, because an int outside 0 and 1 can be cast in.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_projecttaskdependencyState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_projecttaskdependencyState
	{
		
		/// <summary>
		/// Testing value == Active is exact; treating every value != Active as Inactive also
		/// swallows any undefined number cast into msdyn_projecttaskdependencyState.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_projecttaskstatususerState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_projecttaskstatususerState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Enum.TryParse accepts numeric text, so "1" parses to Inactive, but "7" also returns true
		/// and leaves an undefined msdyn_projecttaskstatususerState value.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_projectteamState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_projectteamState
	{
		
		/// <summary>
		/// Enum.GetName(typeof(msdyn_projectteamState), 0) returns "Active"; for a number with no
		/// member, such as 3, it returns null.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_projectteammembersignupState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_projectteammembersignupState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Setting Value on this EnumMemberAttribute would change the serialized text without
		/// changing the member name, so ToString and the written text would then differ.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_projecttransactioncategoryState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_projecttransactioncategoryState
	{
		
		/// <summary>
		/// DataContractAttribute sets no Name or Namespace, so the contract name is
		/// msdyn_projecttransactioncategoryState and its namespace follows the CLR namespace;
		/// renaming or moving the type changes both.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_purchaseorderState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_purchaseorderState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// An explicit cast such as (msdyn_purchaseorderbillState)msdyn_purchaseorderState.Inactive
		/// yields Inactive there too, only because both enums use 1.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_purchaseorderbillState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_purchaseorderbillState
	{
		
		/// <summary>
		/// A new object holding a msdyn_purchaseorderbillState field starts at Active, since field
		/// storage is zeroed and 0 is this member.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_purchaseorderproductState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_purchaseorderproductState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Deserializing the text "Inactive" restores 1; text naming no member of
		/// msdyn_purchaseorderproductState fails instead of falling back to a default.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_purchaseorderreceiptState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_purchaseorderreceiptState
	{
		
		/// <summary>
		/// A third state in msdyn_purchaseorderreceiptState would need its own number, such as 2,
		/// and its own EnumMemberAttribute to be serializable.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_purchaseorderreceiptproductState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_purchaseorderreceiptproductState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Enum.IsDefined(typeof(msdyn_purchaseorderreceiptproductState), 1) is true and with 2 is
		/// false, so an int can be checked before casting it.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_purchaseordersubstatusState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_purchaseordersubstatusState
	{
		
		/// <summary>
		/// Convert.ToInt32(msdyn_purchaseordersubstatusState.Active) returns 0, the same number a
		/// plain (int) cast gives.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_quotebookingincidentState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_quotebookingincidentState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Two msdyn_quotebookingincidentState values are equal exactly when their numbers are, so
		/// Inactive equals any value cast from 1.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_quotebookingproductState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_quotebookingproductState
	{
		
		/// <summary>
		/// Enum.GetNames(typeof(msdyn_quotebookingproductState)) returns "Active" then "Inactive",
		/// ordered by the numbers 0 and 1.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_quotebookingserviceState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_quotebookingserviceState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Inactive is the highest value in msdyn_quotebookingserviceState, so a cast int n is
		/// defined only when 0 &lt;= n &amp;&amp; n &lt;= 1.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_quotebookingservicetaskState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_quotebookingservicetaskState
	{
		
		/// <summary>
		/// Active serves as default(T) only because it is 0; giving it another number would make
		/// the default of msdyn_quotebookingservicetaskState an undefined value.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_quotebookingsetupState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_quotebookingsetupState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Boxing msdyn_quotebookingsetupState.Inactive and unboxing it as int is allowed and gives
		/// 1, since the boxed value has an int underlying type.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_quoteinvoicingproductState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_quoteinvoicingproductState
	{
		
		/// <summary>
		/// String interpolation of msdyn_quoteinvoicingproductState.Active prints "Active"; the "D"
		/// format specifier prints "0".
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_quoteinvoicingsetupState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_quoteinvoicingsetupState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Formatting Inactive with "X" gives "00000001", eight hex digits because the underlying
		/// int is 32 bits.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_quotelineanalyticsbreakdownState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_quotelineanalyticsbreakdownState
	{
		
		/// <summary>
		/// Enum.Parse also accepts the text "0" for msdyn_quotelineanalyticsbreakdownState and
		/// returns Active, reading numeric strings as the underlying value.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_quotelineinvoicescheduleState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_quotelineinvoicescheduleState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// CompareTo orders msdyn_quotelineinvoicescheduleState values by number, so
		/// Inactive.CompareTo(Active) is positive.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_quotelineresourcecategoryState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_quotelineresourcecategoryState
	{
		
		/// <summary>
		/// A nullable msdyn_quotelineresourcecategoryState? starts as null, not Active; only the
		/// non-nullable type defaults to 0.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_quotelinescheduleofvalueState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_quotelinescheduleofvalueState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Removing EnumMemberAttribute here while keeping it on Active would leave only Active
		/// serializable by DataContractSerializer.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_quotelinetransactionState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_quotelinetransactionState
	{
		
		/// <summary>
		/// Enum arithmetic is allowed: Active + 1 is Inactive in msdyn_quotelinetransactionState,
		/// and Inactive + 1 compiles but gives undefined 2.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_quotelinetransactioncategoryState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_quotelinetransactioncategoryState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// msdyn_quotelinetransactioncategoryState and msdyn_quotelinetransactionState both place
		/// Inactive at 1, so a cast between them keeps the meaning only while both keep this
		/// numbering.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_quotelinetransactionclassificationState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_quotelinetransactionclassificationState
	{
		
		/// <summary>
		/// HasFlag(Active) is true for every msdyn_quotelinetransactionclassificationState value,
		/// because testing against 0 always succeeds; it does not check for Active.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_quotepricelistState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_quotepricelistState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Enum members are compile-time constants, so compiled callers embed Inactive as 1;
		/// changing the number without rebuilding them leaves them on the old value.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_requirementcharacteristicState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_requirementcharacteristicState
	{
		
		/// <summary>
		/// A switch expression over msdyn_requirementcharacteristicState without a discard arm
		/// draws a compiler warning, because values outside 0 and 1 are possible.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_requirementorganizationunitState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_requirementorganizationunitState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Enum.ToObject(typeof(msdyn_requirementorganizationunitState), 1) returns Inactive; it
		/// does no range check, so 9 is returned as well.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_requirementresourcecategoryState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_requirementresourcecategoryState
	{
		
		/// <summary>
		/// Serialized data records the name, not the number, so if Active here got a new number,
		/// text written earlier as "Active" would read back with that new number.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_requirementresourcepreferenceState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_requirementresourcepreferenceState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Renaming Inactive in msdyn_requirementresourcepreferenceState while keeping 1 leaves
		/// stored numbers valid but makes text written under the old name unreadable.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_requirementstatusState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_requirementstatusState
	{
		
		/// <summary>
		/// msdyn_requirementstatusState names only 0 and 1; code deriving a bool from it has to
		/// decide what other cast numbers mean.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_resourceassignmentState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_resourceassignmentState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Enum.GetValues(typeof(msdyn_resourceassignmentState)) returns two elements, so a loop
		/// over it visits Active (0) and then Inactive (1).
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_resourceassignmentdetailState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_resourceassignmentdetailState
	{
		
		/// <summary>
		/// default(msdyn_resourceassignmentdetailState) == Active is true, as both are 0.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_resourcecategorypricelevelState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_resourcecategorypricelevelState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Inactive sits at 1 in msdyn_resourcecategorypricelevelState as in every enum here, so
		/// the same int maps to the same member name in each.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_resourcepaytypeState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_resourcepaytypeState
	{
		
		/// <summary>
		/// Only the literal 0 converts implicitly; an int variable holding 0 still needs
		/// (msdyn_resourcepaytypeState) to become Active.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_resourcerequestState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_resourcerequestState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Casting msdyn_resourcerequestState.Inactive to byte or long gives 1 without loss.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_resourcerequirementState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_resourcerequirementState
	{
		
		/// <summary>
		/// A property of type msdyn_resourcerequirementState accepts any int cast into it; only
		/// code that reads the value can reject numbers other than 0 and 1.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_resourcerequirementdetailState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_resourcerequirementdetailState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Enum.GetUnderlyingType(typeof(msdyn_resourcerequirementdetailState)) returns Int32, the
		/// type that stores Inactive as 1.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_resourceterritoryState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_resourceterritoryState
	{
		
		/// <summary>
		/// Enum.Parse trims surrounding white space, so " Active " still parses to this member.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_rmaState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_rmaState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Enum.Parse with "Active, Inactive" on msdyn_rmaState ORs both members even without
		/// FlagsAttribute, giving 1, which is Inactive.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_rmaproductState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_rmaproductState
	{
		
		/// <summary>
		/// ToString on a msdyn_rmaproductState cast from 5 returns "5", since no member matches;
		/// only 0 and 1 print as names.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_rmareceiptState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_rmareceiptState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// No second member of msdyn_rmareceiptState shares 1, so Enum.GetName for 1 is
		/// unambiguously "Inactive".
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_rmareceiptproductState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_rmareceiptproductState
	{
		
		/// <summary>
		/// Ordered collections put Active before Inactive in msdyn_rmareceiptproductState because
		/// ordering uses 0 and 1, not the names.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_rmasubstatusState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_rmasubstatusState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// msdyn_rmasubstatusState.Inactive and msdyn_rmaState.Inactive are different types;
		/// comparing them with == does not compile without a cast, though both hold 1.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_rolecompetencyrequirementState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_rolecompetencyrequirementState
	{
		
		/// <summary>
		/// Serializing a msdyn_rolecompetencyrequirementState field left at its default writes
		/// "Active", indistinguishable from an assigned Active.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_roleutilizationState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_roleutilizationState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// A generic method constrained with where T : Enum accepts msdyn_roleutilizationState;
		/// Convert.ToInt32 on Inactive there still yields 1.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_rtvState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_rtvState
	{
		
		/// <summary>
		/// Active is the lowest member of msdyn_rtvState, so Enum.GetValues lists it first and the
		/// minimum of those values is Active.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_rtvproductState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_rtvproductState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Applying ++ to msdyn_rtvproductState.Inactive compiles and gives 2; enum arithmetic is
		/// not bounded to the named members.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_rtvsubstatusState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_rtvsubstatusState
	{
		
		/// <summary>
		/// Decrementing Active in msdyn_rtvsubstatusState gives -1, which is also undefined.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_scheduleboardsettingState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_scheduleboardsettingState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// An int cast into msdyn_scheduleboardsettingState names Inactive only when it is exactly
		/// 1.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_schedulingparameterState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_schedulingparameterState
	{
		
		/// <summary>
		/// This attribute makes 0 writable by DataContractSerializer; without it, serializing even
		/// the default msdyn_schedulingparameterState value would throw.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_servicetasktypeState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_servicetasktypeState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// msdyn_servicetasktypeState has no member beyond 1, so any further state needs a new
		/// number and its own EnumMemberAttribute.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_shipviaState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_shipviaState
	{
		
		/// <summary>
		/// Pattern matching with is msdyn_shipviaState.Active tests the number 0, the same as ==
		/// Active.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_systemuserschedulersettingState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_systemuserschedulersettingState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Enum.TryParse&lt;msdyn_systemuserschedulersettingState&gt;("inactive", true, out var s)
		/// ignores case and sets s to 1.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_taxcodeState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_taxcodeState
	{
		
		/// <summary>
		/// Enum.TryParse with text naming no member returns false and sets the out value to
		/// default, which is Active here, so the return value must be checked.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_taxcodedetailState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_taxcodedetailState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// msdyn_taxcodedetailState and msdyn_taxcodeState are separate types; a method taking one
		/// won't accept the other without a cast.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_timeentryState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_timeentryState
	{
		
		/// <summary>
		/// Enum.IsDefined(typeof(msdyn_timeentryState), "Active") is true; "active" is false, since
		/// this check does not ignore case.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_timegroupState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_timegroupState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// msdyn_timegroupState.Inactive.Equals((object)1) is false, because Equals also requires
		/// the same enum type.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_timegroupdetailState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_timegroupdetailState
	{
		
		/// <summary>
		/// A msdyn_timegroupdetailState boxed as object and unboxed as int yields 0 for Active.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_timeoffcalendarState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_timeoffcalendarState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Casts to and from int depend on the numbers, serialization depends on the names; both
		/// must stay fixed for stored msdyn_timeoffcalendarState data to keep its meaning.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_timeoffrequestState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_timeoffrequestState
	{
		
		/// <summary>
		/// Without FlagsAttribute, ToString on msdyn_timeoffrequestState prints one name for each
		/// defined value.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_transactioncategoryState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_transactioncategoryState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// msdyn_transactioncategoryState.Inactive cannot be cast to bool; a flag needs a
		/// comparison such as state == Inactive.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_transactioncategoryclassificationState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_transactioncategoryclassificationState
	{
		
		/// <summary>
		/// As a Dictionary key, Active and a value cast from 0 land under the same entry, since
		/// equality and hashing use the number.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_transactioncategoryhierarchyelementState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_transactioncategoryhierarchyelementState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Inactive is the only nonzero member, so value != 0 equals value == Inactive only for
		/// defined msdyn_transactioncategoryhierarchyelementState values.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_transactioncategorypricelevelState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_transactioncategorypricelevelState
	{
		
		/// <summary>
		/// Source order matches numeric order here, Active 0 then Inactive 1, but only the explicit
		/// assignments fix the numbers.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_transactionconnectionState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_transactionconnectionState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Through its data contract, msdyn_transactionconnectionState.Inactive is written as the
		/// text Inactive, not 1.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_transactionoriginState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_transactionoriginState
	{
		
		/// <summary>
		/// Enum.Format(typeof(msdyn_transactionoriginState), 0, "G") returns "Active", the text the
		/// data contract writes.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_transactiontypeState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_transactiontypeState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// 1 - (int)state flips msdyn_transactiontypeState between Active and Inactive, but sends
		/// an undefined 5 to an undefined -4.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_uniquenumberState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_uniquenumberState
	{
		
		/// <summary>
		/// ToString gives "Active" while (int) gives 0, so keys built one way never match keys
		/// built the other.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_userworkhistoryState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_userworkhistoryState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// A member appended after Inactive without a number would get 2, the previous value plus
		/// one.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_wallsavedqueryState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_wallsavedqueryState
	{
		
		/// <summary>
		/// A member inserted between Active and Inactive without a number would take 1, duplicating
		/// Inactive and making Enum.GetName for 1 ambiguous.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_wallsavedqueryusersettingsState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_wallsavedqueryusersettingsState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// msdyn_wallsavedqueryusersettingsState and msdyn_wallsavedqueryState are linked only by
		/// naming; each has its own members and can change independently.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_warehouseState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_warehouseState
	{
		
		/// <summary>
		/// In msdyn_warehouseState, state &lt;= Active is true only for 0 and negative cast values,
		/// since ordering uses the signed int.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_workhourtemplateState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_workhourtemplateState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// Enum.GetNames(typeof(msdyn_workhourtemplateState)) ends with "Inactive", because 1 is
		/// the highest value.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_workorderState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_workorderState
	{
		
		/// <summary>
		/// An instance whose msdyn_workorderState property is never set holds Active, the zero
		/// value.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
	
	/// <summary>
	/// 'msdyn_workordercharacteristicState'.<br />
	/// 
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public enum msdyn_workordercharacteristicState
	{
		
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Active = 0,
		
		/// <summary>
		/// As with each enum here, a new member of msdyn_workordercharacteristicState needs both a
		/// distinct number and EnumMemberAttribute.
		/// </summary>
		[global::System.Runtime.Serialization.EnumMemberAttribute()]
		Inactive = 1,
	}
}
#pragma warning restore CS1591
