/*
 * Delegate for layout modification events, receiving the sender and LayoutModifiedEventArgs.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

internal delegate void LayoutModifiedEventHandler(object sender, LayoutModifiedEventArgs args);
