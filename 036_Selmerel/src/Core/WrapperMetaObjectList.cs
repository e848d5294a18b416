/*
 * Named list of meta objects that implements IMetaObjectList; GetAlias returns the Name of the
 * item at a given index.
 */
namespace Selmerel.Core
{
    public class WrapperMetaObjectList : NamedObjectList<IMetaObject>, IMetaObjectList
    {
        #region METHODS

        public string GetAlias(int index)
        {
            return this[index].Name;
        }
        #endregion METHODS
    }
}
