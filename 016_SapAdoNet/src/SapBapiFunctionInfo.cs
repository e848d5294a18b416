/*
 * Describes a remote function by its name and catalogue attributes, without parameters or a call
 * container; SapBapiFunction adds those. The tests enumerate these to list the functions available
 * on a destination.
 */
using Selmerel.Core;

namespace Sap.Ado.Net
{
    public class SapBapiFunctionInfo : NamedBase
    {
		#region [ Property: ObjectName ]

		public string ObjectName { get; set; }

  		#endregion

  		#region [ Property: MethodName ]

  		public string MethodName { get; set; }

  		#endregion

  		#region [ Property: Description ]

  		public string Description { get; set; }

  		#endregion

  		#region [ Property: ClassVerb ]

  		public string ClassVerb { get; set; }

  		#endregion

  		#region [ Property: ObjectType ]

  		public string ObjectType { get; set; }

  		#endregion

  		#region [ Property: Operation ]

  		public SapBapiOperation Operation { get; set; }

  		#endregion

  		#region [ Property: ContainerType ]

  		public SapContainerType ContainerType { get; set; }

  		#endregion

  		#region [ Property: ApiType ]

  		public string ApiType { get; set; }

		#endregion
	}
}
