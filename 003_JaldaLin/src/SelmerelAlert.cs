/*
 * Base for modal alerts built fluently. Titles, messages, buttons and items are set through
 * chained calls, and each button or item can carry a handler. Display publishes the alert as
 * CurrentAlert, calls the OnDisplay hook, and awaits a result that a subclass delivers through
 * Dismiss or SetResult. It then runs the handler registered for that result and returns the
 * result. The protected constructor means only subclasses create instances, and they render via
 * the On* hooks.
 */
using System.Threading.Tasks;
using System;
using System.Collections.Generic;

namespace JaldaLin
{
    public class SelmerelAlert
    {
        /// <summary>
        /// The results are negative so they cannot collide with item results, which are the items'
        /// indexes 0, 1, 2 and so on.
        /// </summary>
        public const int RESULT_ACCEPT = -1;
        public const int RESULT_DESTRUCTION = -2;
        public const int RESULT_CANCEL = -3;

        public static SelmerelAlert CurrentAlert;

        private TaskCompletionSource<int> _tcs;
        protected readonly SelmerelAlertStyle Style;
        protected readonly string Caller;
        protected string Title;
        protected string Message;
        protected readonly List<string> Items;

        protected SelmerelAlert(SelmerelAlertStyle style, string caller)
        {
            Style = style;
            Caller = caller;
            Items = new List<string>();
        }


        public SelmerelAlert SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public SelmerelAlert SetMessage(string message)
        {
            Message = message;
            return this;
        }

        private readonly Dictionary<int, Action> _handlers = new Dictionary<int, Action>();

        /// <summary>
        /// The handler is stored even when it is null, so the key's presence marks the button as
        /// added. Calling this again replaces the handler and calls OnAddAccept again.
        /// </summary>
        public SelmerelAlert AddAccept(string title = null, Action handler = null)
        {
            _handlers[RESULT_ACCEPT] = handler;
            OnAddAccept(title ?? Localization.Current.general_ok);
            return this;
        }

        protected virtual void OnAddAccept(string title)
        { }

        public SelmerelAlert AddDestruction(string title, Action handler = null)
        {
            _handlers[RESULT_DESTRUCTION] = handler;
            OnAddDestruction(title);
            return this;
        }

        protected virtual void OnAddDestruction(string title)
        { }


        public SelmerelAlert AddCancel(string title = null, Action handler = null)
        {
            _handlers[RESULT_CANCEL] = handler;
            OnAddCancel(title ?? Localization.Current.general_cancel);
            return this;
        }

        protected virtual void OnAddCancel(string title)
        { }

        public SelmerelAlert AddItem(string title, Action handler)
        {
            // The key is the item's index before it is added, which is the value Dismiss must
            // receive to select this item.
            _handlers[Items.Count] = handler;
            Items.Add(title);
            return this;
        }

        public async Task<int> Display()
        {
            // When another alert is still open, the debugger breaks and the older alert is
            // completed with RESULT_CANCEL before this one takes over.
            if (CurrentAlert != null)
            {
                System.Diagnostics.Debugger.Break();
                CurrentAlert.Dismiss(RESULT_CANCEL);
            }

            _tcs = new TaskCompletionSource<int>();
            CurrentAlert = this;
            OnDisplay();
            var result = await _tcs.Task;
            CurrentAlert = null;

            if (_handlers.TryGetValue(result, out var handler))
                handler?.Invoke();

            return result;
        }

        public Task<bool> DisplayConfirmationOkCancel() =>
            DisplayConfirmation(Localization.Current.general_ok, Localization.Current.general_cancel);

        /// <summary>
        /// Adds accept and cancel only when they are missing, with Yes and No as the default
        /// labels. The result is true only for accept, so destruction or any item gives false.
        /// </summary>
        public async Task<bool> DisplayConfirmation(string accept = null, string cancel = null)
        {
            if(!_handlers.ContainsKey(RESULT_ACCEPT))
                AddAccept(accept ?? Localization.Current.general_yes);
            if(!_handlers.ContainsKey(RESULT_CANCEL))
                AddCancel(cancel ?? Localization.Current.general_no);

            var result = await Display();
            return result == RESULT_ACCEPT;
        }

        protected virtual void OnDisplay()
        { }

        public void Dismiss(int result)
        {
            SetResult(result);
            OnDismiss();
        }

        protected virtual void OnDismiss()
        { }

        protected void SetResult(int result)
        {
            // TaskCompletionSource.SetResult throws if the task already completed, and _tcs is
            // null before Display runs. Either exception is passed to Tiamat.ShitHappens with
            // Caller instead of propagating.
            try
            {
                _tcs.SetResult(result);
            }
            catch (Exception ex)
            {
                Tiamat.ShitHappens(ex, Caller);
            }
        }
    }
}
