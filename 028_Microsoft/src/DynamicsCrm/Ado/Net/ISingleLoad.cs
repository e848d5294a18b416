/*
 * Declares insert, update and delete for one data object; Insert may return null.
 */
using Selmerel.Core;

#nullable enable
namespace DynamicsCrm.Ado.Net
{
  public interface ISingleLoad
  {
    object? Insert(IDataObject dataObject, bool[] elementsUpdated);

    void Update(IDataObject dataObject, bool[] elementsUpdated);

    void Delete(IDataObject dataObject);
  }
}
