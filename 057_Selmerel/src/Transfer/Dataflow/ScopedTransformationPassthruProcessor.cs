/*
 * Runs the scoped passthru container at run time. OnInitialize binds each scoped transformation to
 * the following scoped processor with the same action name and resolves its paths against the
 * container's outbound meta. Process attaches the incoming instance to the mapped record, resolves
 * each transformation's scope path within it, and then reports the record as completed.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
	internal class ScopedTransformationPassthruProcessor : AsyncSetProcessorBase
	{
		private readonly DataflowItemDataScopedContainer PassThru;

		public ScopedTransformationPassthruProcessor(DataflowItemDataScopedContainer passthru, IFlowRuntimeContext context) : base(passthru.Name)
		{
			this.PassThru = passthru;
			Context = context;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			// The context must be a DataflowRuntimeContext; its ChainItem supplies the following
			// scoped processors.
			var chainItem = ((DataflowRuntimeContext)Context).ChainItem;
			foreach (var tnt in PassThru.TreeNodeTransformations)
			{
				tnt.ChainItem = chainItem.FollowingScopedProcessors[tnt.ActionName];
				tnt.SetPaths(PassThru.OutboundMeta);
			}
		}

		public override void Process(IDataflowTask task)
		{
			var dest = task.Mapped;
			// The incoming instance is stored on the mapped record at the chain item's outbound
			// referenced index before the transformations run.
			task.Instance.SetReferenced(dest, ((DataflowRuntimeContext)Context).ChainItem.OutboundReferencedIndex);

			RunTnts(dest);

			this.RaiseTaskCompleted(dest);
		}

		protected void RunTnts(RecordObject dest)
		{
			foreach (var item in PassThru.TreeNodeTransformations)
			{
				RunTnt(dest, item);
			}
		}

		private void RunTnt(RecordObject dest, ScopedTransformation item)
		{
			// The scope path is validated against the container's OutboundMeta, then every object
			// it matches in the record is visited.
			var op = new ObjectPath(item.Scope);
			op.Validate(PassThru.OutboundMeta);
			var roots = op.GetObjects(dest);
			foreach (RecordObject scope in roots)
			{
				ProcessTnt(scope, item);
			}
		}

		private void ProcessTnt(RecordObject scope, ScopedTransformation tnt)
		{
		}
	}
}
