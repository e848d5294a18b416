using System;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Delegate for handling reconcile event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="reconcileEventArgs"></param>
    internal delegate void ReconcileEventHandler(Object sender, ReconcileEventArgs reconcileEventArgs);
}
