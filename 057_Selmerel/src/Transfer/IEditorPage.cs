/*
 * Disposable editor page that reports whether it can close, whether it is visible, and whether it
 * can move to the next or previous page.
 */
using System;

namespace Selmerel.Transfer
{
    public interface IEditorPage : IEnableDisableOkButton, IDisposable
    {
        bool CanClose { get; }

        bool IsVisible { get; }

        bool CanMoveToNextPage { get; }

        bool CanMoveToPrevPage { get; }
    }
}
