/*
 * Declares a read-only DataModel property for types that expose an IDataModel.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    public interface IHasDataModel
    {
        IDataModel DataModel { get;  }
    }
}
