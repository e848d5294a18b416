namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'convertrule' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("convertrule")]
	public partial class ConvertRule : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "convertrule";

		public ConvertRule() :
				base(EntityLogicalName)
		{
		}
	}
}
