namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'transformationmapping' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("transformationmapping")]
	public partial class TransformationMapping : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "transformationmapping";

		public TransformationMapping() :
				base(EntityLogicalName)
		{
		}
	}
}
