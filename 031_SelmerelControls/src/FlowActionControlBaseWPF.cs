/*
 * Supplies the shared editor behaviour for flow action controls. Assigning a non-null Action calls
 * OnActionChanged, which calls RefreshView so that a subclass can redraw from the new data. The
 * protected _Suspended flag lets a subclass update its own controls without its change handlers
 * writing those values back. CanMoveNext checks FilePath and, when the file is read, that it
 * exists, and shows a message for the first check that fails.
 */
using System;
using System.Linq;
using Selmerel.Transfer;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.WindowsControls;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.Controls
{
    public class FlowActionControlBaseWPF : BaseUserControlWPF, IFlowItemDataEditorControl
    {
        private IFlowItemData _Action;
        /// <summary>
        /// Set while the code changes controls itself, so handlers that test it return early
        /// instead of copying control values back.
        /// </summary>
        protected bool _Suspended;

        public FlowActionControlBaseWPF()
        {
            Name = "FlowActionControlBase";
            Width = 400;
            Height = 150;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DocumentMetaObject DocumentMetaObject { get; set; }

        protected virtual void OnActionChanged()
        {
            RefreshView();
        }

        protected virtual void RefreshView()
        {
        }

        protected int GetInteger(TextBox boxControl)
        {
            return GetInteger(boxControl.Text);
        }

        /// <summary>
        /// int.TryParse leaves the result at 0 on failure, so empty text, "abc" and out-of-range
        /// text such as "99999999999" all give 0.
        /// </summary>
        protected int GetInteger(string text)
        {
            int integer = 0;
            int.TryParse(text, out integer);
            return integer;
        }

        /// <summary>
        /// Valid text is copied into the field. Invalid text is replaced by the field's last value:
        /// with field 5 and text "5a", the box shows "5" and the field stays 5. Suspending around
        /// the reset stops a TextChanged handler that calls back in from running again.
        /// </summary>
        protected void SetIntegerField(TextBox box, ref int integerField)
        {
            if (_Suspended) return;

            int integer = 0;
            if (!int.TryParse(box.Text, out integer))
            {
                _Suspended = true;
                box.Text = integerField.ToString();
                _Suspended = false;
                return;
            }
            else
                integerField = integer;
        }

        public void RaiseCommandChangedEvent()
        {
            if (CommandsChanged != null) CommandsChanged(this, EventArgs.Empty);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual IFlowItemData Action
        {
            get { return _Action; }
            set
            {
                _Action = value;

                // Assigning null clears the action without refreshing the view.
                if (value != null)
                {
                    OnActionChanged();
                }
            }
        }

        public virtual DesignerContext DesignerContext
        {
            get;
            set;
        }


        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual ICommand[] Commands
        {
            get
            {
                return null;
            }
        }

        public event EventHandler CommandsChanged;

        public string Title
        {
            get;
            set;
        }

        public virtual FilePath FilePath
        {
            get;
            set;
        }

        public virtual FileUsage FileUsage
        {
            get;
        }
        
        
        /// <summary>
        /// Every read runs the full validation, so each read can show a message box.
        /// </summary>
        public bool CanMoveNext => ValidatedToMoveNext();

        private bool ValidatedToMoveNext()
        {
            try
            {
                // Validation never passes in the designer.
                if (DesignMode) return false;
                var itemFilePath = FilePath.UncPath;
                var ownerWindow = Window.GetWindow(this);
                if (string.IsNullOrWhiteSpace(itemFilePath))
                {
                    InfoBoxWPF.Show(ownerWindow, Localization.Localizable.Messages.FilePathMustBeProvided.Text);
                    return false;
                }
                if (!Common.IsFilePathValid(itemFilePath) || CloudPath.IsCloudDirectory(itemFilePath) )
                {
                    InfoBoxWPF.Show(ownerWindow, Localization.Localizable.Messages.FilePathIsInvalid.Text);
                    return false;
                }
                // The existence check applies only when the file is read and is skipped for paths
                // containing "$". It resolves the path through the designer's document context
                // when there is one.
                if (FileUsage == FileUsage.Read && !FilePath.FileExists(itemFilePath, DesignerContext?.DocumentContext) && !itemFilePath.Contains("$"))
                {
                    InfoBoxWPF.Show(ownerWindow, Localization.Localizable.Messages.FileDoesNotExistOrCaseMismatch.Text);
                    return false;
                }
                return true;
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(this, exception);
                return false;
            }
        }
    }
}
