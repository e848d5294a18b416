/*
 * Walks a data object's graph: subclasses implement VisitObject, and the virtual helpers pass it
 * every object in each child list and each referenced object, found by index counts from the
 * object's meta.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public abstract class ObjectVisitorBase
	{
		public abstract void VisitObject(IDataObject obj);

		public virtual void VisitChildren(IDataObject obj)
		{
			for (int i = 0; i < obj.Meta.Children.Count; i++)
			{
				var children = obj.GetChild(i);

				foreach (IDataObject child in children)
				{
					VisitObject(child);
				}
			}
		}

		public virtual void VisitReferenced(IDataObject obj)
		{
			for (int i = 0; i < obj.Meta.Referenced.Count; i++)
			{
				VisitObject(obj.GetReferenced(i));
			}
		}
	}
}
