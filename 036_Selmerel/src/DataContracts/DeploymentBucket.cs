/*
 * Sorts a flat array of deployment display objects into four typed lists, one per deployment kind,
 * so callers can read REST, data model, schedule and shared connection entries separately. The
 * constructor creates all four lists empty. ToDeploymentBucket appends to them and returns the
 * same instance.
 */
using System.Collections.Generic;

namespace Selmerel.DataContracts
{
	public class DeploymentBucket
	{
		public List<DeploymentConfigRestApiDisplayObject> RestDeps;
		public List<DeploymentConfigDataModelDisplayObject> DataModelDeps;
		public List<DeploymentConfigSchedulesDisplayObject> SchduleDeps;
		public List<DeploymentConfigSharedConnectionDisplayObject> SharedConnectionDeps;

		public DeploymentBucket()
		{
			this.RestDeps = new List<DeploymentConfigRestApiDisplayObject>();
			this.DataModelDeps = new List<DeploymentConfigDataModelDisplayObject>();
			this.SchduleDeps = new List<DeploymentConfigSchedulesDisplayObject>();
			this.SharedConnectionDeps = new List<DeploymentConfigSharedConnectionDisplayObject>();
		}

		/// <summary>
		/// Each element goes into the first list whose type it matches. Elements of none of the
		/// four types, including null elements, are dropped. Calling it again appends again, so
		/// repeated values appear twice. A null array leaves the lists unchanged.
		/// </summary>
		public DeploymentBucket ToDeploymentBucket(DeploymentConfigDisplayObjectBase[] values)
		{
			if (values == null)
				return this;
			foreach (var itemObj in values)
			{
				DeploymentConfigRestApiDisplayObject item = itemObj as DeploymentConfigRestApiDisplayObject;
				DeploymentConfigDataModelDisplayObject dataModel = itemObj as DeploymentConfigDataModelDisplayObject;
				DeploymentConfigSchedulesDisplayObject scheduler = itemObj as DeploymentConfigSchedulesDisplayObject;
				DeploymentConfigSharedConnectionDisplayObject sharedConnection = itemObj as DeploymentConfigSharedConnectionDisplayObject;

				if (item is not null)
				{
					RestDeps.Add(item);
				}
				else if (dataModel is not null)
				{
					DataModelDeps.Add(dataModel);
				}
				else if (scheduler is not null)
				{
					SchduleDeps.Add(scheduler);
				}
				else if(sharedConnection is not null)
				{
					SharedConnectionDeps.Add(sharedConnection);
				}

			}
			return this;
		}
	}
}
