/*
 * Declares item data whose layout can be edited by object path. It covers checking, adding,
 * removing and clearing elements, and copying the elements of a source meta object, with an
 * optional prefix. ICanAddMember extends this to whole objects: adding or removing them under a
 * container path, and switching an object between single instance and collection.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public interface ICanAddElement : IFlowItemData
	{
		bool CanAddElement(string objectPath);

        IMetaElement AddElement(string objectPath, IMetaElement template, string prefix = null);

		void RemoveElement(string elementPath);

        void RemoveAllElements(string objectPath);

        void AddElements(IMetaObject sourceMeta, ObjectPath endPath, string prefix = null);

        void ClearLayout(string objectPath);
    }

	public interface ICanAddMember : ICanAddElement
	{
        IMetaObject AddObject(string containerPath, IMetaObject sourceMeta, AddObjectOptions opptionsl);

        void RemoveObject(string objectPath);

		bool CanAddObject(string containerPath);

		void MakeSingleInstance(string objectPath);

		void MakeCollection(string objectPath);
	}
}
