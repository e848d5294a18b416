/*
 * An expression editor control that registers snippet, completion and parameter-info services on
 * its document language. It rebuilds its ExpressionEditorManagerWPF whenever IsInterpolated,
 * Interpreter or ParentOnly changes. No manager exists until an Interpreter is set. The
 * parameter-info helpers drive that manager's IntelliPrompt sessions at the caret.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Linq;

namespace Selmerel.WindowsControls
{
    public class ExpressionEditorWPF : LanguageEditorWPF
    {
        private NetInterpreter _Interpreter;
        private bool _IsInterpolated;
        private bool parentOnly;

        public ExpressionEditorWPF()
        {
            editor.Document.Language.RegisterService(new CodeSnippetProvider());
            editor.Document.Language.RegisterService(new CustomCompletionProvider());
            editor.Document.Language.RegisterService(new CustomParameterInfoProvider());
        }

        [Browsable(true)]
        public bool IsInterpolated
        {
            get => _IsInterpolated;
            set
            {
                _IsInterpolated = value;
                // Each of the three property setters rebuilds the manager. Setting all three
                // causes three rebuilds, and only those made with an Interpreter produce a
                // manager.
                CreateEditorManager();
            }
        }

        public System.Type ReturnType
        {
            get
            {
                // Null whenever there is no manager, such as before an Interpreter is assigned.
                if (Manager is not ExpressionEditorManagerWPF expander) return null;
                return expander?.ReturnType;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NetInterpreter Interpreter
        {
            get => _Interpreter;
            set
            {
                _Interpreter = value;
                CreateEditorManager();
            }
        }

        [Browsable(true)]
        public bool ParentOnly
        {
            get => parentOnly;
            set
            {
                parentOnly = value;
                CreateEditorManager();
            }
        }

        public LangMessageInfo ErrorInfo => Manager?.ErrorInfo;

        protected override void CreateEditorManager()
        {
            // The old manager's event subscriptions are detached before it is dropped, so it stops
            // responding to events from the shared editor.
            if (Manager != null)
            {
                Manager.UnsubEvents();
               Manager = null;
            }

            // A null Interpreter leaves the control with no manager, so ErrorInfo and ReturnType
            // both return null.
            if (Interpreter == null)
                return;
            Manager = new ExpressionEditorManagerWPF(editor)
              {  IsInterpolated = IsInterpolated,
                Interpreter = Interpreter,
                IsParentOnly = ParentOnly
              };
          
        }

        public void ShowParameterInfo()
        {
            // A session is opened only when the parameter-info session type is registered and not
            // already open. This keeps repeated calls from reopening it.
            if (    Manager?.Editor?.IntelliPrompt?.Sessions?.Contains(IntelliPromptSessionTypes.ParameterInfo) == true
                && !Manager.Editor.IntelliPrompt.Sessions[IntelliPromptSessionTypes.ParameterInfo].IsOpen)
            {
                // The range is zero-length at the caret, so the session anchors where the user is
                // typing.
                Manager.Editor.IntelliPrompt.Sessions[IntelliPromptSessionTypes.ParameterInfo]
                    .Open(editor.ActiveView, new TextRange(editor.ActiveView.Selection.CaretOffset));
            }
        }
        public void HideParameterInfo()
        {
            // Manager is used without a null check here and in RemoveScrollBar, so both require an
            // Interpreter to have been set first.
            this.Manager.Editor.IntelliPrompt.CloseSessions(IntelliPromptSessionTypes.ParameterInfo);
        }

        public void RemoveScrollBar()
        {
            Manager.Editor.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
        }
    }
}
