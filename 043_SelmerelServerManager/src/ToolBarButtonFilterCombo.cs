/*
 * Picks the saved job list view shown in a job list window. The items are a "<New>" entry followed
 * by the names of the views stored by JobListFilterPersister. Assigning the window refills the
 * list with nothing selected. A selection clears the view, starts editing a new one, or loads a
 * saved view and stores its name as the default. RefreshViewSelection chooses which item to select
 * after a refill, and the SelectDefault choice reads that stored default back.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Server;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WrapperContainers.Commands;
using System;

namespace Selmerel.ServerManager
{
  public class ToolBarButtonFilterCombo: UiBarComboBoxCommand
  {
    private DocumentWindowJobListWPF _DocumentWindowjobList;

    /// <summary>
    /// Key used both to store the chosen view name and to read it back for SelectDefault.
    /// </summary>
    private const string _CurrentViewDefault = "CurrentJobListView";
    public ToolBarButtonFilterCombo()
      : base("Views", "JobViews", Localizable.Menu.JobListViews, -1)
    {
      Category = "Views";
      Text = Localizable.Menu.JobListViews;
      Style = SelmerelBarComboBoxCommandStyle.DropDownList;
      SelectedIndexChanged += combo_SelectedIndexChanged;
      ToolTipEnabled = true;
      ToolTipText = Localizable.Menu.CreateANewViewOrSelectAnExistingView;
    }
    /// <summary>
    /// Setting this refills the combo, so the window must be assigned before any call to FillCombo,
    /// which reads it.
    /// </summary>
    DocumentWindowJobListWPF DocumentWindowjobList
    {
      get
      {
        return _DocumentWindowjobList;
      }
      set
      {
        _DocumentWindowjobList = value;
        FillCombo(ReviewViewSelectionChoice.SelectNone);
      }
    }

    private void ChangeCurrentView(string currentView)
    {
      DocumentWindowjobList.CurrentView = LoadView(currentView);
    }

    private JobListFilter LoadView(string currentView)
    {
      return new JobListFilterPersister().Load(currentView);
    }

    public void FillCombo(ReviewViewSelectionChoice reviewViewSelectionChoice)
    {
      // The current view's name is taken before the items are cleared, so SelectCurrent can
      // reselect it; it is an empty string when no view is set.
      string currentItem = DocumentWindowjobList.CurrentView != null ? DocumentWindowjobList.CurrentView.Name : "";
      Items.Clear();

      // "<New>" always sits at index 0, so saved views start at index 1.
      Items.Add(Localizable.Strings.NewWithLtGt);

      // If the view names cannot be read, the error is swallowed and only the "<New>" entry
      // remains.
      try
      {
        foreach (string viewName in new JobListFilterPersister().GetAllViewNames())
        {
          Items.Add(viewName);
        }
        RefreshViewSelection(reviewViewSelectionChoice, currentItem);
      }
      catch (Exception)
      {
      }
    }

    private void RefreshViewSelection(ReviewViewSelectionChoice reviewViewSelectionChoice, object currentItem)
    {
      switch (reviewViewSelectionChoice)
      {
        case ReviewViewSelectionChoice.SelectNone:
          {
            SelectedIndex = -1;
            break;
          }
        case ReviewViewSelectionChoice.SelectTop:
          {
            // SelectTop picks the first saved view, and only when at least one exists besides
            // "<New>".
            if (Items.Count > 1)
              SelectedIndex = 1;
            break;
          }
        case ReviewViewSelectionChoice.SelectCurrent:
          {
            // The selection changes only when the name is still in the list; a deleted view leaves
            // it as it was.
            if (currentItem != null && Items.Contains(currentItem))
            {
              SelectedIndex = Items.IndexOf(currentItem);
            }
            break;
          }
        case ReviewViewSelectionChoice.SelectDefault:
          {
            string currentDefaultView = JaldaLinContext.Client.UserContext.Retrieve(_CurrentViewDefault);

            if (!string.IsNullOrEmpty(currentDefaultView) && Items.Contains(currentDefaultView))
              SelectedIndex = Items.IndexOf(currentDefaultView);
            break;
          }
      }
    }
    private void combo_SelectedIndexChanged(object sender, EventArgs e)
    {
      var comboBox = (ISelmerelBarComboBoxCommand)sender;
      // No selection, such as index -1 after SelectNone, clears the view and ends edit mode.
      if (comboBox.SelectedItem == null)
      {
        DocumentWindowjobList.CurrentView = null;
        DocumentWindowjobList.DoneEditing();
      }
      else if (comboBox.SelectedItem.ToString() == Localizable.Strings.NewWithLtGt)
      {
        // A blank filter with the default new-view name is created and the window enters edit
        // mode.
        DocumentWindowjobList.CurrentView = new JobListFilter { Name = Localizable.Menu.NewView };
        DocumentWindowjobList.EditView();
      }
      else
      {
        // The saved view is loaded and its name stored as the default that SelectDefault reads
        // later.
        DocumentWindowjobList.CurrentView = LoadView(comboBox.SelectedItem.ToString());
        if (!string.IsNullOrEmpty(comboBox.SelectedItem.ToString()))
          BaseControls.Common.DefaultManager.SetDefault(_CurrentViewDefault, comboBox.SelectedItem.ToString());
      }
    }
  }
}
