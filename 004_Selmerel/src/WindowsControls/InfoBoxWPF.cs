/*
 * Static front end for message boxes, error dialogs and a custom three-button dialog. Most public
 * methods wrap the dialog call in InvokeOnUiThread. It runs the call at once on the UI thread, or
 * when no WPF Application exists, and otherwise blocks on Dispatcher.Invoke so a result can reach
 * a background caller. ShowError(Exception) and ShowErrorWithoutNotification instead post
 * asynchronously with BeginInvoke. Captions come from GetCaption, missing owners often fall back
 * to GetTopMostActiveWindow, and some error overloads also log to NotificationLogger as an error
 * toast while others do not.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Application = System.Windows.Application;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Selmerel.WindowsControls
{
    public class InfoBoxWPF
    {
        /// <summary>
        /// Both read Application.Current on each access and give null when no WPF Application
        /// exists, a case InvokeOnUiThread and GetTopMostActiveWindow handle.
        /// </summary>
        private static Window MainWindow => Application.Current?.MainWindow;
        private static Dispatcher UiDispatcher => Application.Current?.Dispatcher;

        //gets a value indicating whether a modal error dialog is showing (Notification Panel, Error Dialog not in this case)
        public static bool IsShowingModalErrorDialog => IDE.FormShowExceptionWPF.IsAnyModalDialogShowing;

        /// <summary>
        /// Runs the action synchronously. It runs directly if there is no dispatcher or the caller
        /// already owns it; otherwise Dispatcher.Invoke blocks the caller until the action,
        /// including any modal dialog it opens, has finished.
        /// </summary>
        private static void InvokeOnUiThread(Action action)
        {
            var dispatcher = UiDispatcher;
            if (dispatcher == null)
            {
                action();
                return;
            }

            if (dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }

        /// <summary>
        /// Generic form of the same routing; because Invoke blocks, the dialog's result can be
        /// returned to a caller on any thread.
        /// </summary>
        private static T InvokeOnUiThread<T>(Func<T> func)
        {
            var dispatcher = UiDispatcher;
            if (dispatcher == null)
            {
                return func();
            }

            return dispatcher.CheckAccess() ? func() : dispatcher.Invoke(func);
        }

        public static void ShowWarning(Window owner, string message)
        {
            InvokeOnUiThread(() =>
                IDE.MessageBoxWPF.Show(owner, message, GetCaption(), MessageBoxButton.OK, MessageBoxImage.Warning));
        }

        public static void ShowWarning(string message)
        {
            InvokeOnUiThread(() =>
                IDE.MessageBoxWPF.Show(message, GetCaption(), MessageBoxButton.OK, MessageBoxImage.Warning));
        }

        /// <summary>
        /// Uses No as the default result, unlike ShowYesNo(string) and ShowYesNoWithCaption, which
        /// pass no default.
        /// </summary>
        public static MessageBoxResult ShowYesNo(Window owner, string message)
        {
            return InvokeOnUiThread(() =>
                IDE.MessageBoxWPF.Show(owner, message, GetCaption(), MessageBoxButton.YesNo,
                    MessageBoxImage.Question, MessageBoxResult.No));
        }

        /// <summary>
        /// The only yes/no overload that takes a caption from the caller instead of the application
        /// name.
        /// </summary>
        public static MessageBoxResult ShowYesNoWithCaption(string message, string caption)
        {
            return InvokeOnUiThread(() =>
                IDE.MessageBoxWPF.Show(message, caption, MessageBoxButton.YesNo,
                    MessageBoxImage.Question));
        }

        public static MessageBoxResult ShowYesNoWithCancel(Window owner, string message,
            MessageBoxResult defaultResult)
        {
            return InvokeOnUiThread(() =>
                IDE.MessageBoxWPF.Show(owner, message, GetCaption(), MessageBoxButton.YesNoCancel,
                    MessageBoxImage.Question, defaultResult));
        }

        /// <summary>
        /// Window.GetWindow returns null when the control is not hosted in a window, and that null
        /// is passed on as the owner with no fallback.
        /// </summary>
        public static MessageBoxResult ShowYesNoWithCancel(Control owner, string message,
            MessageBoxResult defaultResult)
        {
            return InvokeOnUiThread(() =>
                IDE.MessageBoxWPF.Show(Window.GetWindow(owner), message, GetCaption(), MessageBoxButton.YesNoCancel,
                    MessageBoxImage.Question, defaultResult));
        }

        public static MessageBoxResult ShowYesNoWithCancel(string message, MessageBoxResult defaultResult)
        {
            return InvokeOnUiThread(() =>
                IDE.MessageBoxWPF.Show(message, GetCaption(), MessageBoxButton.YesNoCancel,
                    MessageBoxImage.Question, defaultResult));
        }

        public static MessageBoxResult ShowYesNo(Window owner, string message, MessageBoxResult defaultResult)
        {
            return InvokeOnUiThread(() =>
                IDE.MessageBoxWPF.Show(owner, message, GetCaption(), MessageBoxButton.YesNo,
                    MessageBoxImage.Question, defaultResult));
        }

        public static MessageBoxResult ShowValidation(string message)
        {
            return InvokeOnUiThread(() =>
                IDE.MessageBoxWPF.Show(message, GetCaption(), MessageBoxButton.OK,
                    MessageBoxImage.Warning));
        }

        public static MessageBoxResult ShowValidation(Window owner, string message)
        {
            return InvokeOnUiThread(() =>
                IDE.MessageBoxWPF.Show(owner, message, GetCaption(), MessageBoxButton.OK,
                    MessageBoxImage.Warning));
        }

        public static MessageBoxResult ShowValidation(Control control, string message)
        {
            return InvokeOnUiThread(() =>
                IDE.MessageBoxWPF.Show(Window.GetWindow(control), message, GetCaption(), MessageBoxButton.OK,
                    MessageBoxImage.Warning));
        }

        public static MessageBoxResult Show(string message)
        {
            return InvokeOnUiThread(() =>
                IDE.MessageBoxWPF.Show(message, GetCaption()));
        }

        public static MessageBoxResult Show(Window owner, string message)
        {
            return InvokeOnUiThread(() =>
                IDE.MessageBoxWPF.Show(owner, message));
        }

        /// <summary>
        /// The message is a composite format string. For example, ShowMessage("Saved {0} of {1}",
        /// 3, 5) shows "Saved 3 of 5". A call with only a message binds to the non-params
        /// ShowMessage(string) overload, so braces there are not formatted.
        /// </summary>
        public static MessageBoxResult ShowMessage(string message, params object[] args)
        {
            return InvokeOnUiThread(() =>
                IDE.MessageBoxWPF.Show(string.Format(message, args), GetCaption(),
                    MessageBoxButton.OK));
        }

        /// <summary>
        /// When the ISynchronizeInvoke branch is not taken, the direct call still reaches the UI
        /// thread, because PerformShowMessage goes through InvokeOnUiThread.
        /// </summary>
        public static void ShowMessage(Window owner, string message)
        {
            if (owner is ISynchronizeInvoke target && target.InvokeRequired)
            {
                target.Invoke(new ShowMessageDelegate(PerformShowMessage), new object[] { owner, message });

                return;
            }

            PerformShowMessage(owner, message);
        }

        public static void ShowMessage(Control control, string message)
        {
            var owner = Window.GetWindow(control);

            if (owner is ISynchronizeInvoke target && target.InvokeRequired)
            {
                target.Invoke(new ShowMessageDelegate(PerformShowMessage), new object[] { owner, message });

                return;
            }

            PerformShowMessage(owner, message);
        }

        /// <summary>
        /// Shows a structured ErrorInfo; unlike the Exception overloads it logs no notification.
        /// </summary>
        public static void ShowError(Window owner, ErrorInfo errorInfo)
        {
            InvokeOnUiThread(() =>
                IDE.FormShowExceptionWPF.ShowErrorInfo(errorInfo, GetCaption(), owner ?? GetTopMostActiveWindow()));
        }

        /// <summary>
        /// Window.GetWindow is called inside the UI-thread action, since WPF throws when a control
        /// is accessed from a thread other than the one that owns it.
        /// </summary>
        public static void ShowError(Control owner, Exception ex)
        {
            InvokeOnUiThread(() =>
            {
                var ownerWindow = Window.GetWindow(owner);

                IDE.FormShowExceptionWPF.ShowException(ex, GetCaption(), ownerWindow ?? GetTopMostActiveWindow());

                NotificationLogger.Log(ex, ToastNotificationType.Error);
            });
        }

        /// <summary>
        /// Off the UI thread the call is posted with BeginInvoke and returns at once, so the caller
        /// does not wait for the dialog; the posted call re-enters this method on the UI thread.
        /// </summary>
        public static void ShowError(Exception ex)
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                ShowErrorInvoke(ex);
                return;
            }

            // With exactly one inner exception, that inner exception is shown. The toast then gets
            // a new Exception built only from its message, without its type or stack trace. With
            // zero or several inner exceptions, the aggregate itself is shown and logged.
            if (ex is AggregateException && ((AggregateException)ex).InnerExceptions.Count == 1)
            {
                IDE.FormShowExceptionWPF.ShowException(((AggregateException)ex).InnerException, GetCaption(),
                    GetTopMostActiveWindow());
                NotificationLogger.Log(new Exception(((AggregateException)ex).InnerException?.Message),
                    ToastNotificationType.Error);
            }
            else
            {
                IDE.FormShowExceptionWPF.ShowException(ex, GetCaption(), GetTopMostActiveWindow());

                NotificationLogger.Log(ex, ToastNotificationType.Error);
            }
        }

        /// <summary>
        /// Same unwrapping and thread handling as ShowError(Exception), minus the
        /// NotificationLogger call.
        /// </summary>
        public static void ShowErrorWithoutNotification(Exception ex)
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                ShowErrorInvokeWithoutNotification(ex);
                return;
            }

            if (ex is AggregateException && ((AggregateException)ex).InnerExceptions.Count == 1)
            {
                IDE.FormShowExceptionWPF.ShowException(((AggregateException)ex).InnerException, GetCaption(),
                    GetTopMostActiveWindow());
            }
            else
            {
                IDE.FormShowExceptionWPF.ShowException(ex, GetCaption(), GetTopMostActiveWindow());
            }
        }

        /// <summary>
        /// Queues ShowError on the UI dispatcher without waiting; Application.Current must be
        /// non-null here.
        /// </summary>
        public static void ShowErrorInvoke(Exception ex)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { ShowError(ex); }));
        }

        public static void ShowErrorInvokeWithoutNotification(Exception ex)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { ShowErrorWithoutNotification(ex); }));
        }

        /// <summary>
        /// Logs first, then shows the fatal-error dialog and returns its result through the
        /// blocking InvokeOnUiThread.
        /// </summary>
        public static MessageBoxResult ShowFatalError(Exception ex)
        {
            return InvokeOnUiThread(() =>
            {
                NotificationLogger.Log(ex, ToastNotificationType.Error);

                return IDE.FormShowExceptionWPF.ShowFatalException(ex, GetCaption(), GetTopMostActiveWindow());
            });
        }

        /// <summary>
        /// Every caption not passed in by the caller is the application name from JaldaLinContext.
        /// </summary>
        static string GetCaption()
        {
            return JaldaLinContext.ApplicationName;
        }
        
        /// <summary>
        /// Same ISynchronizeInvoke check as ShowMessage(Window, string); PerformShowError then
        /// routes to the UI thread itself.
        /// </summary>
        public static void ShowError(Window owner, Exception ex)
        {
            if (owner is ISynchronizeInvoke target && target.InvokeRequired)
            {
                target.Invoke(new ShowExceptionDelegate(PerformShowError), new object[] { owner, ex });

                return;
            }

            PerformShowError(owner, ex);
        }

        /// <summary>
        /// Passes the owner exactly as given, with no top-most-window fallback, then logs the
        /// exception.
        /// </summary>
        private static void PerformShowError(Window owner, Exception ex)
        {
            InvokeOnUiThread(() =>
            {
                IDE.FormShowExceptionWPF.ShowException(owner, ex, GetCaption(), false);

                NotificationLogger.Log(ex, ToastNotificationType.Error);
            });
        }

        /// <summary>
        /// Picks the last entry in Application.Windows that is a BaseWindowWpf, is active and has
        /// CanBeParent set. If none qualifies, or there is no Application, it falls back to
        /// MainWindow, which may itself be null.
        /// </summary>
        private static Window GetTopMostActiveWindow()
        {
            Window topMostWindow = null;

            if (Application.Current != null)
            {
                topMostWindow = Application.Current.Windows.OfType<BaseWindowWpf>()
                    .LastOrDefault(x => x.IsActive && x.CanBeParent);
            }

            topMostWindow ??= MainWindow;

            return topMostWindow;
        }

        private delegate void ShowErrorDelegate(Window owner, ErrorInfo errorInfo);
        private delegate void ShowExceptionDelegate(Window owner, Exception ex);
        private delegate void ShowMessageDelegate(Window owner, string message);

        /// <summary>
        /// Shows the exception together with a separate message text and logs no notification; a
        /// null owner falls back to the top-most active window.
        /// </summary>
        public static void ShowError(Exception ex, string message, Window owner = null)
        {
            InvokeOnUiThread(() =>
                IDE.FormShowExceptionWPF.ShowException(owner ?? GetTopMostActiveWindow(), ex, message,
                    GetCaption()));
        }

        /// <summary>
        /// With showLastError, the shown text comes from the innermost exception while the outer
        /// exception is still passed on. For example, an outer exception wrapping one whose Message
        /// is {"message":"Quota exceeded"} displays Quota exceeded. Otherwise the
        /// ShowError(Exception) path runs, which also logs a notification.
        /// </summary>
        public static void ShowError(Exception ex, bool showLastError)
        {
            if (showLastError)
            {
                var lastEx = ex;
                string message = ex.Message;
                // Walks InnerException to the end of the chain; if ex has no inner exception, ex
                // itself is used.
                while (lastEx.InnerException != null)
                {
                    lastEx = lastEx.InnerException;
                }

                if (lastEx != null)
                {
                    message = ExtractMsgFromJsonString(lastEx.Message);
                }

                ShowError(ex, message);
            }
            else
            {
                ShowError(ex);
            }
        }

        /// <summary>
        /// Returns the Message property (checked first) or the message property of JSON text; for
        /// example, {"Message":"Denied"} gives Denied. Text not wrapped in {} or [] comes back
        /// unchanged, and JSON without either key comes back trimmed. Any exception from parsing or
        /// lookup returns the original untrimmed text.
        /// </summary>
        static string ExtractMsgFromJsonString(string jsonString)
        {
            // Kept before trimming so that a failed parse returns the text exactly as it was
            // received.
            var msg = jsonString;
            jsonString = jsonString.Trim();

            if (
              (jsonString.StartsWith("{") && jsonString.EndsWith("}")) || // For object
              (jsonString.StartsWith("[") && jsonString.EndsWith("]"))) // For array
            {
                try
                {
                    // Parse the JSON string
                    var obj = Newtonsoft.Json.Linq.JToken.Parse(jsonString);
                    if (obj["Message"] != null)
                    {
                        msg = obj["Message"].ToString();
                    }
                    else if (obj["message"] != null)
                    {
                        msg = obj["message"].ToString();
                    }
                    else
                    {
                        msg = jsonString;
                    }
                }
                catch
                {
                    return msg;
                }
            }

            return msg;
        }

        /// <summary>
        /// Shows plain text with no owner and logs no notification.
        /// </summary>
        public static void ShowError(string text)
        {
            InvokeOnUiThread(() => IDE.FormShowExceptionWPF.ShowException(text, GetCaption(), false));
        }

        /// <summary>
        /// The only error overload whose caption and third ShowException argument both come from
        /// the caller; it also logs nothing.
        /// </summary>
        public static void ShowError(string message, string caption, bool ignoreVersion = false)
        {
            InvokeOnUiThread(() =>
                IDE.FormShowExceptionWPF.ShowException(message, caption, ignoreVersion));
        }

        /// <summary>
        /// Logs the text wrapped in a new Exception, so the toast carries only the message.
        /// </summary>
        public static void ShowError(Window owner, string message)
        {
            InvokeOnUiThread(() =>
            {
                IDE.FormShowExceptionWPF.ShowException(message, GetCaption(), false, owner);

                NotificationLogger.Log(new Exception(message), ToastNotificationType.Error);
            });
        }

        /// <summary>
        /// Falls back to the top-most active window when the control is not hosted in a window.
        /// </summary>
        public static void ShowError(Control control, string text)
        {
            InvokeOnUiThread(() =>
            {
                var ownerWindow = Window.GetWindow(control) ?? GetTopMostActiveWindow();

                IDE.FormShowExceptionWPF.ShowException(text, GetCaption(), false, ownerWindow);

                NotificationLogger.Log(new Exception(text), ToastNotificationType.Error);
            });
        }

        /// <summary>
        /// Like ShowError(Window, string), but with a caption supplied by the caller.
        /// </summary>
        private static void ShowError(Window owner, string message, string caption)
        {
            InvokeOnUiThread(() =>
            {
                IDE.FormShowExceptionWPF.ShowException(message, caption, false, owner);

                NotificationLogger.Log(new Exception(message), ToastNotificationType.Error);
            });
        }

        public static MessageBoxResult ShowYesNo(string message)
        {
            return InvokeOnUiThread(() =>
                IDE.MessageBoxWPF.Show(message, GetCaption(), MessageBoxButton.YesNo, MessageBoxImage.Question));
        }

        public static MessageBoxResult ShowWarningYesNo(string message)
        {
            return InvokeOnUiThread(() =>
                IDE.MessageBoxWPF.Show(message, GetCaption(), MessageBoxButton.YesNo, MessageBoxImage.Warning));
        }

        public static MessageBoxResult ShowMessage(string message)
        {
            return InvokeOnUiThread(() =>
                IDE.MessageBoxWPF.Show(message, GetCaption(), MessageBoxButton.OK));
        }

        private static void PerformShowMessage(Window owner, string message)
        {
            InvokeOnUiThread(() =>
                IDE.MessageBoxWPF.Show(owner, message, GetCaption(), MessageBoxButton.OK));
        }

        /// <summary>
        /// Builds the custom dialog on the UI thread, blocks in ShowDialog until it closes, then
        /// returns the MessageBoxResult the form recorded; options must be non-null.
        /// </summary>
        public static MessageBoxResult ShowOkCancelWithCustom(OkCancelCustomOptions options)
        {
            return InvokeOnUiThread(() =>
            {
                var okCancelWith = new IDE.FormShowInfoCustomButtonWPF
                {
                    MessageText = options.Message,
                    Title = options.Caption,
                    CustomButtonText = options.CustomButtonText,
                    OkButtonText = options.OkButtonText,
                    CancelButtonText = options.CancelButtonText
                };

                okCancelWith.ShowDialog();

                return okCancelWith.MessageBoxResult;
            });
        }
    }
}
