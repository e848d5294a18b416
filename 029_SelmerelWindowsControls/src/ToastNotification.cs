/*
 * Static entry point that shows popup toasts. Public Show methods send a type and message through
 * ShowToastNotification, which drops empty messages or toasts raised while a modal error dialog is
 * open, and then runs on the WPF dispatcher. At most MaxToastDisplay popups are open at once; any
 * further toasts wait in a queue as models. When a popup closes, it is removed, the ids of later
 * popups are shifted down and they are repositioned, and queued toasts fill the free slots. The
 * popup list and the queue are locked separately, the list first, then the queue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Selmerel.Core;
using Application = System.Windows.Application;

namespace Selmerel.WindowsControls
{
    public static class ToastNotification
    {
        /// <summary>
        /// Limits how many popups are open at once; further toasts are queued.
        /// </summary>
        private const int MaxToastDisplay = 5;

        public static void ShowSuccess(string message)
        {
            ShowToastNotification(ToastNotificationType.Success, message);
        }

        public static void ShowWarning(string message)
        {
            ShowToastNotification(ToastNotificationType.Warning, message);
        }

        public static void ShowInfo(string message)
        {
            ShowToastNotification(ToastNotificationType.Info, message);
        }

        /// <summary>
        /// Holds only the latest action. Each ShowUpdateAvailable call replaces it, including with
        /// null.
        /// </summary>
        private static Action _installUpdateAction;

        public static void ShowUpdateAvailable(string message, Action installAction = null)
        {
            _installUpdateAction = installAction;
            ShowToastNotification(ToastNotificationType.Update, message);
        }

        public static void ShowError(string message)
        {
            ShowToastNotification(ToastNotificationType.Error, message);
        }

        public static void ShowError(Exception ex)
        {
            // A null exception is ignored instead of throwing on ex.Message.
            if(ex == null)
                return;
            
            ShowToastNotification(ToastNotificationType.Error, ex);
        }
        
        public static void ShowToastNotificationForException(ToastNotificationType type, Exception ex)
        {
            if(ex == null)
                return;
            
            ShowToastNotification(type, ex);
        }

        private static void ShowToastNotification(ToastNotificationType type, Exception ex)
        {
            ShowToastNotification(type, ex.Message, ex);
        }
        
        private static void ShowToastNotification(ToastNotificationType type, string message, Exception ex = null)
        {
            // Null, empty or whitespace messages never produce a toast or a queue entry.
            if (string.IsNullOrWhiteSpace(message)) return;

            // While a modal error dialog is open, toasts are dropped, not queued.
            if (InfoBoxWPF.IsShowingModalErrorDialog) return;

            try
            {
                // When called off the UI thread, the action is posted asynchronously, so its
                // exceptions appear on the dispatcher, not in the catch below.
                ShowToastOnUIThread(() => { DisplayToastOnUiThread(type, message, ex); });
            }
            catch(Exception exception)
            {
                if (!InfoBoxWPF.IsShowingModalErrorDialog)
                    InfoBoxWPF.ShowError(exception);
            }
        }

        private static void DisplayToastOnUiThread(ToastNotificationType type, string message, Exception ex)
        {
            lock (FormToastNotificationList)
            {
                // A full display turns the request into a queued model. That model has no
                // DateAndTime until it is dequeued and created.
                if (FormToastNotificationList.Count >= MaxToastDisplay)
                {
                    EnqueueToastNotification(type, message, ex);

                    return;
                }

                var currentToast = GetToast(type, message, ex);

                // The popup is added to the list before it is shown, so its id counts when the
                // next id is computed.
                FormToastNotificationList.Add(currentToast);

                currentToast.ShowToast();
            }
        }

        private static void EnqueueToastNotification(ToastNotificationType type,
            string message, Exception ex)
        {
            lock (ToastNotificationModelQueue)
            {
                var toastNotificationModel = new ToastNotificationModel
                {
                    ToastMessage = message,
                    ToastNotificationType = type,
                    Exception = ex
                };

                ToastNotificationModelQueue.Enqueue(toastNotificationModel);
            }
        }

        private static void ShowToastOnUIThread(Action action)
        {
            // Without a running WPF Application the action is dropped silently.
            if (Application.Current == null)
            {
                return;
            }

            InvokeActionOnUI(action);
        }

        private static void InvokeActionOnUI(Action action)
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                // BeginInvoke returns at once; the action runs later on the UI thread.
                Application.Current.Dispatcher.BeginInvoke(action);

                return;
            }

            action();
        }

        private static FormToastNotificationPopupWPF GetToast(ToastNotificationType type, string message, Exception ex)
        {
            return CreateToast(type, message, ex);
        }

        private static FormToastNotificationPopupWPF CreateToast(
            ToastNotificationType type, string message, Exception ex)
        {
            // Must be read while holding the list lock, because the id depends on the popups
            // currently listed.
            var toastId = GetNewToastId();

            var toast = new FormToastNotificationPopupWPF();

            var model = new ToastNotificationModel
            {
                ToastId = toastId,
                ToastMessage = message,
                ToastNotificationType = type,
                DateAndTime = DateTime.Now,
                Exception = ex
            };

            toast.CreateNotification(model);

            // This subscription is what removes a closed popup from the list and lets queued
            // toasts in.
            toast.Closing += ToastOnClosing;

            return toast;
        }

        private static void ToastOnClosing(object sender, CancelEventArgs e)
        {
            try
            {
                var toast = sender as FormToastNotificationPopupWPF;
                if(toast == null) return;

                lock (FormToastNotificationList)
                {
                    // Closing a popup while the list is empty, for example after ClearToasts has
                    // emptied it, is ignored.
                    if (!FormToastNotificationList.Any())
                    {
                        return;
                    }

                    ProcessToastOnClosing(toast);  
                }
            }
            catch(Exception ex)
            {
                if (!InfoBoxWPF.IsShowingModalErrorDialog)
                    InfoBoxWPF.ShowError(ex);
            }
        }

        private static void ProcessToastOnClosing(FormToastNotificationPopupWPF toast)
        {
            FormToastNotificationList.Remove(toast);

            // Runs after Remove, so only the remaining popups are renumbered.
            DecrementIdAndUpdateToastLocation(toast.ToastNotificationId);
            
            ProcessPendingToastNotificationsLocked();
        }

        private static void DecrementIdAndUpdateToastLocation(int id)
        {
            // Only popups with a higher id move. For example, closing id 3 out of 2, 3, 4, 5 turns
            // 4 into 3 and 5 into 4, and each is then asked to update its location.
            foreach (var toast in FormToastNotificationList
                .Where(toast => toast.ToastNotificationId > id))
            {
                toast.DecrementToastNotificationId();

                toast.UpdateLocation();
            }
        }

        public static void ClearToasts()
        {
            try
            {
                ShowToastOnUIThread(() =>
                {
                    // The two locks are taken one after the other, never nested here, and the
                    // queue is emptied only after the visible popups are closed.
                    lock (FormToastNotificationList)
                        RemoveAllToastNotificationFromListLocked();

                    lock (ToastNotificationModelQueue)
                        ToastNotificationModelQueue.Clear();
                });
            }
            catch(Exception ex)
            {
                if (!InfoBoxWPF.IsShowingModalErrorDialog)
                    InfoBoxWPF.ShowError(ex);
            }
        }

        private static void RemoveAllToastNotificationFromListLocked()
        {
            // The loop ends only when the list is empty, so it relies on each closed popup being
            // removed from it, which ToastOnClosing does.
            while (FormToastNotificationList.Any()) 
                FormToastNotificationList.GetAt(0).CloseToast();
        }

        private static int GetNewToastId()
        {
            if (!FormToastNotificationList.Any())
            {
                // Numbering starts at 2 when no popup is listed; otherwise it is the highest id
                // plus one, so 2, 3, 4 gives 5.
                return 2;
            }

            return FormToastNotificationList.Max(toast => toast.ToastNotificationId) + 1;
        }

        private static readonly List<FormToastNotificationPopupWPF>
            FormToastNotificationList = new List<FormToastNotificationPopupWPF>();

        private static readonly Queue<ToastNotificationModel>
            ToastNotificationModelQueue = new Queue<ToastNotificationModel>();

        
        /// <summary>
        /// The caller already holds the list lock; the queue lock is taken inside it, in the same
        /// order used by EnqueueToastNotification.
        /// </summary>
        private static void ProcessPendingToastNotificationsLocked()
        {
            // Queued toasts stay queued while a modal error dialog is open.
            if (InfoBoxWPF.IsShowingModalErrorDialog) return;

            try
            {
                lock (ToastNotificationModelQueue)
                {
                    // Fills free slots in FIFO order. With 4 popups open and 3 queued, one toast
                    // is dequeued and 2 remain.
                    while (FormToastNotificationList.Count < MaxToastDisplay &&
                           ToastNotificationModelQueue.Any())
                    {
                        var toastNotificationModel = ToastNotificationModelQueue.Dequeue();
                        var queuedToast = GetToast(toastNotificationModel.ToastNotificationType,
                            toastNotificationModel.ToastMessage, toastNotificationModel.Exception);

                        FormToastNotificationList.Add(queuedToast);

                        queuedToast.ShowToast();
                    }
                }
            }
            catch(Exception exception)
            {
                if (!InfoBoxWPF.IsShowingModalErrorDialog)
                    InfoBoxWPF.ShowError(exception);
            }
        }

        internal static void ExecuteInstallUpdateAction()
        {
            // Does nothing if no install action was given with the latest ShowUpdateAvailable
            // call.
            _installUpdateAction?.Invoke();
        }
    }
}
