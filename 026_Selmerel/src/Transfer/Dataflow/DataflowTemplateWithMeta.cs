/*
 * Declares an abstract template base that adds nothing to DataflowTemplateBase.
 */
namespace Selmerel.Transfer.Dataflow
{
	public abstract class DataflowTemplateWithMeta : DataflowTemplateBase
	{
		protected DataflowTemplateWithMeta()
		{
		}
	}
}
