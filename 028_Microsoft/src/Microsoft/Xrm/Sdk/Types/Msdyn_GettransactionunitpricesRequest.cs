#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// <p>Request to retrieve unit price by project id, transaction unit id, start date and end date. </p>
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GetTransactionUnitPrices")]
	public partial class msdyn_GetTransactionUnitPricesRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public msdyn_GetTransactionUnitPricesRequest()
		{
			this.RequestName = "msdyn_GetTransactionUnitPrices";
		}
		
		/// <summary>
		/// The GUID for the Project.
		/// </summary>
		public string ProjectId
		{
			get
			{
				if (this.Parameters.Contains("ProjectId"))
				{
					return ((string)(this.Parameters["ProjectId"]));
				}
				else
				{
					return default(string);
				}
			}
			set
			{
				this.Parameters["ProjectId"] = value;
			}
		}
		
		/// <summary>
		/// The GUID for the Transaction Unit (Transactions Categories or Item Categories).
		/// </summary>
		public string TransactionCategoryId
		{
			get
			{
				if (this.Parameters.Contains("TransactionCategoryId"))
				{
					return ((string)(this.Parameters["TransactionCategoryId"]));
				}
				else
				{
					return default(string);
				}
			}
			set
			{
				this.Parameters["TransactionCategoryId"] = value;
			}
		}
		
		/// <summary>
		/// The starting date for the timephase of the estimate.
		/// </summary>
		public System.DateTime StartDate
		{
			get
			{
				if (this.Parameters.Contains("StartDate"))
				{
					return ((System.DateTime)(this.Parameters["StartDate"]));
				}
				else
				{
					return default(System.DateTime);
				}
			}
			set
			{
				this.Parameters["StartDate"] = value;
			}
		}
		
		/// <summary>
		/// The ending date for the timephase of the estimate.
		/// </summary>
		public System.DateTime Enddate
		{
			get
			{
				if (this.Parameters.Contains("Enddate"))
				{
					return ((System.DateTime)(this.Parameters["Enddate"]));
				}
				else
				{
					return default(System.DateTime);
				}
			}
			set
			{
				this.Parameters["Enddate"] = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the Estimate Line reference.
		/// </summary>
		public Microsoft.Xrm.Sdk.EntityReference Target
		{
			get
			{
				if (this.Parameters.Contains("Target"))
				{
					return ((Microsoft.Xrm.Sdk.EntityReference)(this.Parameters["Target"]));
				}
				else
				{
					return default(Microsoft.Xrm.Sdk.EntityReference);
				}
			}
			set
			{
				this.Parameters["Target"] = value;
			}
		}
	}
}
#pragma warning restore CS1591
