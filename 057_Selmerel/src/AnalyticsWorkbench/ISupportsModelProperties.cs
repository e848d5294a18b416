/*
 * Interface exposing a single plain EventHandler event, ItemDataUpdated, for implementers to
 * raise.
 */
using System;

namespace Selmerel.AnalyticsWorkbench;

public interface ISupportsModelProperties
{
    event EventHandler ItemDataUpdated;
}
