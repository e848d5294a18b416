#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// <p>Request handler to create one or many new invoices with specific msdyn_invoiceschedule.</p> 
	///                <p>The request should be executed only on the Invoice Schedule entity.</p>
	///                <p>Once the executed the API will go through any search criteria specified on the Invoice Schedule.</p>
	///                <p>It will include a set of Project Schedules (these can be Tasks or Revenue Entries), and only the Work Order Transactions which fall in the provided 'starton' and 'endon' date will be assigned to the Project Schedules</p>
	///                <p>In cases where there are no Project Schedules linked to the Invoice schedule, the API will still be able to create the new invoices by picking up Transactions by the specified 'starton' and 'endon' dates.</p>
	///                <p>The goal of this operation is to create new Invoices from multiple Invoice Schedules.</p> 
	///                <p>Users also have the option to process Invoice Schedules as Collection,'</p>
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/msdyn/")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_createinvoicefrominvoiceschedule")]
	public partial class msdyn_createinvoicefrominvoicescheduleRequest : Microsoft.Xrm.Sdk.OrganizationRequest
	{
		
		public msdyn_createinvoicefrominvoicescheduleRequest()
		{
			this.RequestName = "msdyn_createinvoicefrominvoiceschedule";
			this.InvoiceSchedules = null;
			this.Target = null;
		}
		
		/// <summary>
		/// The collection of msdyn_invoiceschedules which need new invoices.
		/// </summary>
		public Microsoft.Xrm.Sdk.EntityCollection InvoiceSchedules
		{
			get
			{
				if (this.Parameters.Contains("InvoiceSchedules"))
				{
					return ((Microsoft.Xrm.Sdk.EntityCollection)(this.Parameters["InvoiceSchedules"]));
				}
				else
				{
					return default(Microsoft.Xrm.Sdk.EntityCollection);
				}
			}
			set
			{
				this.Parameters["InvoiceSchedules"] = value;
			}
		}
		
		/// <summary>
		/// The EntityReference of msdyn_invoiceschedule which needs new invoice.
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
