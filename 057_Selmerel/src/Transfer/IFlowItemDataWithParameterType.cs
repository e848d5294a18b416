/*
 * Exposes a settable runtime Type for an item's parameter; unlike its neighbours it does not
 * extend IFlowItemData.
 */
using Selmerel.Core;
using System;

namespace Selmerel.Transfer;

public interface IFlowItemDataWithParameterType
{
    #region Properties

    Type ParameterType { get; set; }

    #endregion
}
