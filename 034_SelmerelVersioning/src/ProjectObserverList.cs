/*
 * Lets a list of observers stand in as one observer by passing each interface call to its members
 * in list order. Calls that return bool go through InvokeObservers or the loop in ProjectClosing.
 * Both stop at the first false and return false, so later observers are not told, and an empty
 * list returns true. Calls that return void reach every member through List.ForEach.
 */
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Versioning
{
    public class ProjectObserverList : List<IProjectObserver>, IProjectObserver
	{
		private bool InvokeObservers(ObserverAction action)
		{
			// Enumerable.All short-circuits: with three observers where the second returns false,
			// the third is never invoked.
			return this.All(action.Invoke);
		}

		/// <summary>
		/// The list holds this value itself, so setting it does not change the value on any member
		/// observer.
		/// </summary>
		public bool SuspendAutoSave { get; set; }

		public bool Moved(ProjectItem item, ProjectItemFolder container, ProjectItemFolder previousContainer)
		{
			return InvokeObservers(listener => listener.Moved(item, container, previousContainer));
        }

		public bool Modified(ProjectItem item)
		{
			return InvokeObservers(listener => listener.Modified(item));
		}

		public bool Opened(ProjectItemFile item)
		{
			return InvokeObservers(listener => listener.Opened(item));
		}

		public bool Closed(ProjectItemFile item)
		{
			return InvokeObservers(listener => listener.Closed(item));
		}

		public bool Saved(ProjectItemFile item)
		{
			return InvokeObservers(listener => listener.Saved(item));
		}

		public bool Renamed(ProjectItem item, ProjectItemFolder container, string previousName)
		{
			return InvokeObservers(listener => listener.Renamed(item, container, previousName));
		}

		public bool Added(ProjectItem[] items, ProjectItemFolder container)
		{
			return InvokeObservers(listener => listener.Added(items, container));
		}

		public bool Deleted(ProjectItem[] items, ProjectItemFolder container)
		{
			return InvokeObservers(listener => listener.Deleted(items, container));
		}

		public bool Excluded(ProjectItem[] items, ProjectItemFolder container)
		{
			return InvokeObservers(listener => listener.Excluded(items, container));
		}

		public bool Unexcluded(ProjectItem[] items, ProjectItemFolder container)
		{
			return InvokeObservers(listener => listener.Unexcluded(items, container));
		}

		public bool StatusChanged(ProjectItem[] items, ProjectItemFolder container)
		{
			return InvokeObservers(listener => listener.StatusChanged(items, container));
		}

		public void ProjectChanged(Project newProject)
		{
            ForEach(listener => listener.ProjectChanged(newProject));
		}

		public bool ProjectClosing()
		{
			// This loop keeps the same stop-at-first-false rule as InvokeObservers, written out by
			// hand.
			foreach (var listener in this)
			{
				if (!listener.ProjectClosing())
				{
                    return false;
				}
			}
			return true;
		}

		public void CheckAdd(ProjectItemFolder container, string[] itemsToAdd)
		{
            ForEach(listener => listener.CheckAdd(container, itemsToAdd));
		}

		public void CheckDelete(ProjectItem[] itemsToDelete)
		{
            ForEach(listener => listener.CheckDelete(itemsToDelete));
		}

		public void CheckRename(ProjectItem item)
		{
            ForEach(listener => listener.CheckRename(item));
		}

		/// <summary>
		/// The lambda in each forwarding method converts to this type, and InvokeObservers passes
		/// its Invoke to All.
		/// </summary>
		public delegate bool ObserverAction(IProjectObserver obj);
	}
}
