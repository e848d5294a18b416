namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'asyncoperation' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("asyncoperation")]
	public partial class AsyncOperation : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "asyncoperation";

		public AsyncOperation() :
				base(EntityLogicalName)
		{
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("statecode")]
		public AsyncOperationState? StateCode
		{
			get
			{
				var optionSet = this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("statecode");
				if ((optionSet != null))
				{
					return ((AsyncOperationState)(System.Enum.ToObject(typeof(AsyncOperationState), optionSet.Value)));
				}
				return null;
			}
		}
	}
}
