// ReSharper disable RedundantUsingDirective

using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.ServiceModel;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Query;
using Selmerel.DataModel;
using OptionSetValue = Microsoft.Xrm.Sdk.OptionSetValue;

/// <summary>
/// 'AccountAccountCategoryCode'.<br />
/// 
/// </summary>
[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
public enum AccountAccountCategoryCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	PreferredCustomer = 1,

	[System.Runtime.Serialization.EnumMemberAttribute()]
	Standard = 2,
}

/// <summary>
/// 'AccountAccountClassificationCode'.<br />
/// 
/// </summary>
[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
public enum AccountAccountClassificationCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	DefaultValue = 1,
}

/// <summary>
/// 'AccountAccountRatingCode'.<br />
/// 
/// </summary>
[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
public enum AccountAccountRatingCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	DefaultValue = 1,
}

/// <summary>
/// 'Address1_AddressTypeCode'.<br />
/// 
/// </summary>
[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
public enum AccountAddress1_AddressTypeCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	BillTo = 1,

	[System.Runtime.Serialization.EnumMemberAttribute()]
	ShipTo = 2,

	[System.Runtime.Serialization.EnumMemberAttribute()]
	Primary = 3,

	[System.Runtime.Serialization.EnumMemberAttribute()]
	Other = 4,
}

/// <summary>
/// 'Address1_FreightTermsCode'.<br />
/// 
/// </summary>
[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
public enum AccountAddress1_FreightTermsCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	FOB = 1,

	[System.Runtime.Serialization.EnumMemberAttribute()]
	NoCharge = 2,
}

/// <summary>
/// 'Address1_ShippingMethodCode'.<br />
/// 
/// </summary>
[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
public enum AccountAddress1_ShippingMethodCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Airborne = 1,

	[System.Runtime.Serialization.EnumMemberAttribute()]
	DHL = 2,

	[System.Runtime.Serialization.EnumMemberAttribute()]
	FedEx = 3,

	[System.Runtime.Serialization.EnumMemberAttribute()]
	UPS = 4,

	[System.Runtime.Serialization.EnumMemberAttribute()]
	PostalMail = 5,

	[System.Runtime.Serialization.EnumMemberAttribute()]
	FullLoad = 6,

	[System.Runtime.Serialization.EnumMemberAttribute()]
	WillCall = 7,
}
