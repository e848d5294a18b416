/*
 * Contract for a data transfer wizard host: moving by index or to the next or previous visible
 * page, the page descriptors and count, the first, last and loading state, and confirming or
 * cancelling the wizard.
 */
using Selmerel.UserInterface.Interfaces;
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using Selmerel.Localization;

namespace Selmerel.DataTransfer;

public interface IWizardControlBase
{
    ISelmerelBarManager BarManager { get; set; }
    int SelectedWizardPageIndex { get; }
    Task SetSelectedWizardPageIndex(int index);
    int GetPrevVisibleIndex();
    LocWizardPageDesc[] PageProperties { get; }
    int PageCount { get; }
    int GetNextVisibleIndex();
    Task<bool> NextAsync();
    Task<bool> BackAsync();
    void Confirm();
    void Cancel();
    bool IsPageVisible(Type type);
    bool IsLastPage { get; }
    bool IsFirstPage { get; }
    bool IsLoading { get; }
}
