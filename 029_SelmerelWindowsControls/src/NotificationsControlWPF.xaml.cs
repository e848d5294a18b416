/*
 * Keeps an in-window history of toast notifications. Each toast raised by the shared
 * ToastNotificationsController is marshalled onto the UI thread, stored as a model in a locked
 * list and shown as a control at the top of TablePanel. The model list and TablePanel.Items are
 * kept in step: adding, closing, replacing an Update toast and Clear All each change both. Click
 * and close handlers are attached to each toast control when it loads and detached when it
 * unloads. The Clear All button is enabled only while the panel holds at least one notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for NotificationsControlWPF.xaml
    /// </summary>
    public partial class NotificationsControlWPF : BaseUserControlWPF
    {
        /// <summary>
        /// Obtained once, when the control is constructed; AddEvents subscribes to its
        /// OnToastThrown, which is how new notifications reach this control.
        /// </summary>
        private readonly ToastNotificationsController _toastNotificationsController = ToastNotificationsController.GetCurrentInstance();
        /// <summary>
        /// Holds one model for each control in TablePanel. Every read or write happens while
        /// holding a lock on this list, either directly or inside ToastThrown's lock.
        /// </summary>
        private readonly List<ToastNotificationModel> _toastNotificationModelList = new List<ToastNotificationModel>();

        public NotificationsControlWPF()
        {
            InitializeComponent();

            // The icon is set before AddEvents, so the button already has its image before any
            // toast can arrive.
            ClearAllButtonImage.Source = IconManager.GetImage(Localizable.Images.ClearAllNotifications);

            AddEvents();
        }

        private void AddEvents()
        {
            this.IsVisibleChanged += NotificationsControl_VisibleChanged;
            ClearAllButton.Click += ClearAllButton_Click;

            _toastNotificationsController.OnToastThrown += ToastNotificationsController_OnToastThrown;
        }

        private void NotificationsControl_VisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Hiding the control does nothing; only becoming visible reports the notifications
                // as read.
                if (!IsVisible)
                {
                    return;
                }

                _toastNotificationsController.ChangedVisibility(notificationRead: true);

                SetScrollBarPosition();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        public void SetScrollBarPosition()
        {
        }

        private void ClearAllButton_Click(object sender, EventArgs e)
        {
            try
            {
                ClearAllNotifications();

                // The button is disabled here rather than in ClearAllNotifications, so public
                // callers of that method leave the button state unchanged.
                SetClearAllButtonEnabled(enable: false);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Empties both the panel and the model list so they stay parallel. It does not notify the
        /// controller.
        /// </summary>
        public void ClearAllNotifications()
        {
            ClearTablePanel();

            ClearToastNotificationModelList();
        }

        private void ClearTablePanel()
        {
            TablePanel.Items.Clear();
        }

        private void ClearToastNotificationModelList()
        {
            lock (_toastNotificationModelList)
            {
                _toastNotificationModelList.Clear();
            }
        }

        private void SetClearAllButtonEnabled(bool enable)
        {
            ClearAllButton.IsEnabled = enable;
        }

        private void ToastNotificationsController_OnToastThrown(ToastNotificationModel model)
        {
            try
            {
                // The controller may raise OnToastThrown from any thread. Dispatcher.Invoke is
                // synchronous, so the raising thread waits until the toast is added.
                if (Dispatcher.CheckAccess())
                {
                    ToastThrown(model);
                }
                else
                {
                    Dispatcher.Invoke(new Action<ToastNotificationModel>(ToastThrown), model);
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Call back for when Toast is Thrown.
        /// </summary>
        private void ToastThrown(ToastNotificationModel model)
        {
            lock (_toastNotificationModelList)
            {
                // Only one Update notification is kept: the older one is removed before the new
                // one is added, so the new one appears at the top.
                if (model.ToastNotificationType == ToastNotificationType.Update){
                    RemoveAnyExistingUpdateNotification();
                }
                // The new model must be in the list before RefreshView, because RefreshView
                // displays the last element of the list.
                AddModelInList(model);

                RefreshView();

                // The count is read after the insert, so the first toast enables Clear All.
                UpdateClearAllButtonVisibility(TablePanel.Items.Count);
            }
        }

        /// <summary>
        /// Removes any existing update notification from the list
        /// Update notifications can be pushed late so no point in them sitting above others
        /// </summary>
        private void RemoveAnyExistingUpdateNotification()
        {
            // Looks up only the first Update model. If no panel control carries its ToastId,
            // nothing is removed and that model stays in the list.
            var existingUpdate = _toastNotificationModelList
                .FirstOrDefault(m => m.ToastNotificationType == ToastNotificationType.Update);

            if (existingUpdate == null) return;

            // The control is matched by ToastId, because the panel holds controls and the list
            // holds models.
            var existingControl = TablePanel.Items
                .OfType<ToastNotificationControlWPF>()
                .FirstOrDefault(c => c.ToastNotificationModel.ToastId == existingUpdate.ToastId);

            if (existingControl != null)
            {
                // Runs inside ToastThrown's lock; the nested lock in RemoveNotificationFromList is
                // on the same thread, so it re-enters without blocking.
                HandleNotificationControlRemoval(existingControl);
            }
        }

        private void AddModelInList(ToastNotificationModel model)
        {
            if (_toastNotificationModelList.Any())
            {
                // Ids are continued from the highest one present, for example 3 and 7 give 8. When
                // the list is empty, the model keeps whatever ToastId it came with.
                model.ToastId = _toastNotificationModelList
                                    .Max(toastNotificationModel => toastNotificationModel.ToastId) + 1;
            }

            _toastNotificationModelList.Add(model);
        }

        protected override void RefreshView()
        {
            DisplayNotificationList();
        }

        private void DisplayNotificationList()
        {
            lock (_toastNotificationModelList)
            {
                // Precondition: the list holds at least one model. ToastThrown meets this by
                // adding before refreshing, and only the newest model is turned into a control.
                var index = _toastNotificationModelList.Count - 1;

                var model = _toastNotificationModelList[index];

                DisplayNotification(model);
            }
        }

        private void DisplayNotification(ToastNotificationModel model)
        {
            var toastNotification = ToastNotificationFactory.GetNotification(model);

            UpdateToastNotificationUi(toastNotification);

            AddNotification(toastNotification);
        }

        private void UpdateToastNotificationUi(ToastNotificationControlWPF toastNotification)
        {
            // The details button is hidden inside the panel; clicking the message shows the
            // details instead.
            toastNotification.ShowDetailsButton.Visibility = Visibility.Collapsed;
            // Handlers are tied to Loaded and Unloaded instead of being attached once. A control
            // that is unloaded and loaded again then has exactly one set of click handlers.
            toastNotification.Loaded += ToastNotification_Loaded;
            toastNotification.Unloaded += ToastNotification_Unloaded;
        }

        private void ToastNotification_Unloaded(object sender, RoutedEventArgs e)
        {
            // Undoes exactly the four subscriptions made in ToastNotification_Loaded.
            if (sender is not ToastNotificationControlWPF toastNotification) return;

            toastNotification.MouseLeftButtonUp -= ToastNotification_Click;
            toastNotification.MessageLabel.MouseLeftButtonUp -= MessageLabel_Click;
            toastNotification.CloseButton.Click -= ToastNotification_CloseToastNotificationControl;
            toastNotification.DateTimeLabel.MouseLeftButtonUp -= DateTimeLabel_Click;
        }

        private void ToastNotification_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is not ToastNotificationControlWPF toastNotification) return;

            toastNotification.MouseLeftButtonUp += ToastNotification_Click;
            toastNotification.MessageLabel.MouseLeftButtonUp += MessageLabel_Click;
            toastNotification.CloseButton.Click += ToastNotification_CloseToastNotificationControl;
            toastNotification.DateTimeLabel.MouseLeftButtonUp += DateTimeLabel_Click;
        }

        private void DateTimeLabel_Click(object sender, EventArgs e)
        {
            DisplayToastMessageOnClick(sender, e);
        }

        private void MessageLabel_Click(object sender, EventArgs e)
        {
            DisplayToastMessageOnClick(sender, e);
        }

        private void DisplayToastMessageOnClick(object sender, EventArgs e)
        {
            try
            {
                // Only the label's direct Parent is checked. If the label is nested deeper, the
                // result is null and the click does nothing, because ToastNotification_Click uses
                // ?..
                var tsNotification = (sender as Label)?.Parent as ToastNotificationControlWPF;
                ToastNotification_Click(tsNotification, e);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void ToastNotification_Click(object sender, EventArgs e)
        {
            try
            {
                (sender as ToastNotificationControlWPF)?.DisplayMessage();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void ToastNotification_CloseToastNotificationControl(object sender, EventArgs e)
        {
            try
            {
                // The close button can sit at any depth inside the toast, so the visual parent
                // chain is walked upward instead of taking one Parent.
                var parent = FindParentToastNotificationControlWpf(sender as Button);
                if (parent != null)
                {
                    HandleNotificationControlRemoval(parent);
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private ToastNotificationControlWPF FindParentToastNotificationControlWpf(FrameworkElement element)
        {
            while (element != null)
            {
                if (element is ToastNotificationControlWPF result)
                {
                    return result;
                }
                // The walk stops, returning null, at the first ancestor that is not a
                // FrameworkElement or at the root.
                element = element.Parent as FrameworkElement;
            }

            return null;
        }

        /// <summary>
        /// Removes the model by id and the control from the panel, then recalculates the Clear All
        /// state from the new item count.
        /// </summary>
        private void HandleNotificationControlRemoval(ToastNotificationControlWPF control)
        {
            RemoveNotificationFromList(control.ToastNotificationModel.ToastId);

            UpdateNotificationPositionsAfterRemoval(control);

            UpdateClearAllButtonVisibility(TablePanel.Items.Count);

            NotificationsPanel.Refresh();
        }

        private void RemoveNotificationFromList(int id)
        {
            lock (_toastNotificationModelList)
            {
                // If no model has this id, the list is left unchanged.
                var model = _toastNotificationModelList.FirstOrDefault(model => model.ToastId == id);

                if (model != null)
                {
                    _toastNotificationModelList.Remove(model);
                }
            }
        }

        private void UpdateNotificationPositionsAfterRemoval(ToastNotificationControlWPF control)
        {
            TablePanel.Items.Remove(control);
        }

        private void UpdateClearAllButtonVisibility(int count)
        {
            SetClearAllButtonEnabled(count != 0);
        }

        private void AddNotification(ToastNotificationControlWPF toastNotification)
        {
            try
            {
                // Inserting at index 0 keeps the newest notification at the top of the panel.
                TablePanel.Items.Insert(0, toastNotification);

                NotificationsPanel.Refresh();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            // The base strings are localized first, then the tooltip, so a language change updates
            // it too.
            ClearAllButton.ToolTip = Localizable.Controls.ClearAll;
        }
    }
}
