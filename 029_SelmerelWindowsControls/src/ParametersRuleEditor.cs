/*
 * Specializes RuleEditor for parameter rules by giving it a rule file name, turning off
 * timer-driven compilation and limiting the context IntelliPrompt to typing in a parameters
 * section. Dispose releases the component container made in InitializeComponent, then calls the
 * base class.
 */
using System.ComponentModel;
using System.Windows.Forms;
using QuaneniaSoftware.ComponentModel;
using QuaneniaSoftware.SyntaxEditor;

namespace Selmerel.WindowsControls
{
    public class ParametersRuleEditor : RuleEditor
    {
        private IContainer components;

        public ParametersRuleEditor()
        {
            InitializeComponent();

            // The editor does not take Tab as typed input.
            editor.AcceptsTab = false;
        }

        protected override string FileName => "ParameterRules.xml";

        protected override bool CompileWithTimer => false;

        protected override void editor_KeyTyping(object sender, KeyTypingEventArgs e)
        {
            // While the member list is open, typing is left to that list, so no second prompt
            // opens over it.
            if (editor.IntelliPrompt.MemberList.Visible) return;
            editor.Document.GetTokenText(GetCurrentToken());

            // Keys typed outside a parameters section are ignored unless the current token is the
            // one that opens such a section.
            if (((IKeyedLogicalTreeNode)GetCurrentToken().LexicalState).Key != "ParametersState" && GetCurrentToken().Key != "ParametersStartToken") return;

            if (((IKeyedLogicalTreeNode)GetCurrentToken().LexicalState).Key != "ParametersState" && GetCurrentToken().Key == "ParametersEndToken") return;
            
            ShowContextIntelliprompt();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            components = new Container();
            AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
