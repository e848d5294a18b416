/*
 * Lineage nodes for scheduled jobs and deployments, each with a list that looks them up by name.
 * Both Get methods return the existing node or create and add one, so they never return null.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class LineageScheduledJob : LineageItem
    {
        /// <summary>
        /// Neither list sets JobPath; Get fills in only Name.
        /// </summary>
        public string JobPath { get; set; }
    }

    public class LineageDeployment : LineageItem
    {
        public string DeploymentName { get; set; }
    }

    public class LineageJobList : NamedObjectList<LineageScheduledJob>
    {
        public LineageJobList() : base(false)
        {
        }

        public LineageScheduledJob Get(string name)
        {
            if (TryGet(name, out var job))
            {
                return job;
            }

            job = new LineageScheduledJob
            {
                Name = name
            };

            Add(job);
            return job;
        }
    }

    public class LineageDeploymentList : NamedObjectList<LineageDeployment>
    {
        public LineageDeploymentList() : base(false)
        {
        }

        public LineageDeployment Get(string name)
        {
            if (TryGet(name, out var deployment))
            {
                return deployment;
            }

            deployment = new LineageDeployment()
            {
                Name = name
            };

            Add(deployment);
            return deployment;
        }

        /// <summary>
        /// Unlike Get, this returns false without creating anything when the name already exists,
        /// and true after adding a new deployment. The new object itself is not returned.
        /// </summary>
        public bool Add(string name)
        {
            if (TryGet(name, out _))
            {
                return false;
            }

            var deployment = new LineageDeployment()
            {
                Name = name
            };

            Add(deployment);

            return true;
        }
    }
}
