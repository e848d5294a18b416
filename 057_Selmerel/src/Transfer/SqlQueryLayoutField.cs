/*
 * Field type used by SqlQueryLayoutDestination; its constructors pass through to DbLayoutField,
 * and its Verify override does nothing, so these fields add no verification messages.
 */
using Selmerel.Core;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
	public class SqlQueryLayoutField : DbLayoutField
	{
		public SqlQueryLayoutField() { }

		public SqlQueryLayoutField(SqlQueryLayoutField source) : base(source)
		{

		}

		public SqlQueryLayoutField(DbLayoutField source) : base(source)
		{

		}

		public SqlQueryLayoutField(IMetaElement element) : base(element)
		{ 

		} 

		public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
		{
		}
	}
}
