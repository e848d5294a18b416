/*
 * Row of the DeploymentConfig table that stores one deployment configuration as an XML column and
 * keeps its name in step.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts
{
	[PersistableTable("DeploymentConfig")]
	public class DeploymentConfigPersistable : PersistableBase
	{
		[PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
		public DeploymentConfigBase Instance { get; set; } = new DeploymentConfigSchedules();

		public override string Name
		{
			get => base.Name;
			// Copies the name into Instance. Assigning Instance afterwards keeps that object's own
			// name, so assign Instance before Name.
			set
			{
				base.Name = value;
				Instance.Name = base.Name;
			}
		}

		public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
		{
			base.Verify(context, contextIndex, contextType);
			 Instance.Verify(context, contextIndex, contextType);
		}
	}
}
