/*
 * Event data naming the selected model and field, along with the model's item data, all set only
 * at initialization.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer;

public class SmdLayoutRefreshEventArgs : EventArgs
{
    public string SelectedModelName { get; init; }
    public string SelectedFieldName { get; init; }
    public FlowItemDataBase SelectedModel { get; init; }
}
