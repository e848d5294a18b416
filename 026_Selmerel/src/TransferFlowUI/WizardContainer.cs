/*
 * Hosts a step-by-step wizard inside an OK/Cancel dialog, showing one page at a time in panelBody.
 * A CommandFlow supplies an ordered array of page types, and CurrentIndex selects which one is
 * shown. Assigning CommandFlow or clicking Next/Prev calls SetWizard, which clears the body,
 * creates a new page of the type at CurrentIndex by reflection, hands it the flow's Setting and
 * updates the button states. Pages are recreated on each move, so values that must outlive a page
 * have to be kept in the shared Setting object.
 */
using Selmerel.WindowsControls;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Selmerel.TransferFlowUI
{
    public class WizardContainer : OKCancelDialogControl
    {
        /// <summary>
        /// Zero-based position into CommandFlow.GetCommands(); the CommandFlow setter leaves it
        /// unchanged.
        /// </summary>
        int CurrentIndex = 0;
        private Button buttonPrev;
        private Button buttonNext;
        CommandFlow _CommandFlow;
        public WizardContainer()
        {
            InitializeComponent();
        }

        public CommandFlow CommandFlow
        {
            get { return _CommandFlow; }
            set
            {
                _CommandFlow = value;
                SetWizard();
            }
        }

        void SetWizard()
        {
            // Clearing first means a null CommandFlow leaves the body empty.
            panelBody.Controls.Clear();
            if (CommandFlow == null)
                return;
            int current_index = GetCommandIndex();
            // A new instance is built on every call; with an empty command array, index 0 makes
            // GetCurrentControlType throw.
            WizardPageBase wpb = GetControl(current_index);
            // Setting is given before the page is added, so the page can fill itself from it.
            wpb.Setting = CommandFlow.Setting;
            wpb.Dock = DockStyle.Fill;
            panelBody.Controls.Add(wpb);
            RefreshButtons();
        }
   
        void RefreshButtons()
        {
            buttonNext.Enabled = CanMoveNext();
            buttonPrev.Enabled = CanMovePrev();
        }

        Type GetCurrentControlType(int index)
        {
            Type[] real_types = CommandFlow.GetCommands();
            if (index < 0 || index >= real_types.Length)
                throw new IndexOutOfRangeException("Provided index was for a wizard page that doesn't exist.");
            return real_types[index];
        }

        WizardPageBase GetControl(int index)
        {
            // The type must derive from WizardPageBase and have a public parameterless
            // constructor, or the cast or CreateInstance throws.
            return (WizardPageBase)Activator.CreateInstance(GetCurrentControlType(index));
        }

        int GetCommandIndex()
        {
            return CurrentIndex;
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonNext = new System.Windows.Forms.Button();
            this.buttonPrev = new System.Windows.Forms.Button();
            this.panelBotom.SuspendLayout();
            this.SuspendLayout();
            // 
            // bitmapButtonOK
            // 
            this.bitmapButtonOK.Location = new System.Drawing.Point(372, 0);
            this.bitmapButtonOK.Margin = new System.Windows.Forms.Padding(4);
            // 
            // bitmapButtonCancel
            // 
            this.bitmapButtonCancel.Location = new System.Drawing.Point(442, 0);
            this.bitmapButtonCancel.Margin = new System.Windows.Forms.Padding(4);
            // 
            // panelBotom
            // 
            this.panelBotom.Controls.Add(this.buttonPrev);
            this.panelBotom.Controls.Add(this.buttonNext);
            this.panelBotom.Location = new System.Drawing.Point(0, 299);
            this.panelBotom.Margin = new System.Windows.Forms.Padding(4);
            this.panelBotom.MinimumSize = new System.Drawing.Size(300, 0);
            this.panelBotom.Size = new System.Drawing.Size(512, 23);
            this.panelBotom.Controls.SetChildIndex(this.bitmapButtonCancel, 0);
            this.panelBotom.Controls.SetChildIndex(this.bitmapButtonOK, 0);
            this.panelBotom.Controls.SetChildIndex(this.buttonNext, 0);
            this.panelBotom.Controls.SetChildIndex(this.buttonPrev, 0);
            // 
            // panelBody
            //
            this.panelBody.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.panelBody.Margin = new System.Windows.Forms.Padding(4);
            this.panelBody.MinimumSize = new System.Drawing.Size(300, 300);
            this.panelBody.Size = new System.Drawing.Size(512, 300);
            // 
            // buttonNext
            // 
            this.buttonNext.BackColor = System.Drawing.SystemColors.Window;
            this.buttonNext.Dock = System.Windows.Forms.DockStyle.Right;
            this.buttonNext.Location = new System.Drawing.Point(302, 0);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(70, 23);
            this.buttonNext.TabIndex = 31;
            this.buttonNext.Text = "Next";
            this.buttonNext.UseVisualStyleBackColor = false;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // buttonPrev
            // 
            this.buttonPrev.BackColor = System.Drawing.SystemColors.Window;
            this.buttonPrev.Dock = System.Windows.Forms.DockStyle.Right;
            this.buttonPrev.Location = new System.Drawing.Point(232, 0);
            this.buttonPrev.Name = "buttonPrev";
            this.buttonPrev.Size = new System.Drawing.Size(70, 23);
            this.buttonPrev.TabIndex = 32;
            this.buttonPrev.Text = "Prev";
            this.buttonPrev.UseVisualStyleBackColor = false;
            this.buttonPrev.Click += new System.EventHandler(this.buttonPrev_Click);
            // 
            // WizardContainer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "WizardContainer";
            this.helpProvider.SetShowHelp(this, true);
            this.Size = new System.Drawing.Size(512, 322);
            this.panelBotom.ResumeLayout(false);
            this.panelBotom.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private void buttonNext_Click(object sender, EventArgs e)
        {
            if (CanMoveNext())
            {
                CurrentIndex++;
                SetWizard();
            }
        }
        private bool CanMoveNext()
        {
            if (CommandFlow == null)
                return false;
            // With 3 commands, index 1 gives 3 > 2, so Next is allowed; index 2 gives 3 > 3,
            // false, so the last page disables Next.
            return CommandFlow.GetCommands().Length > CurrentIndex + 1;
        }
        private void buttonPrev_Click(object sender, EventArgs e)
        {
            if (CanMovePrev())
            {
                CurrentIndex--;
                SetWizard();
            }
        }
        private bool CanMovePrev()
        {
            if (CommandFlow == null)
                return false;
            return CurrentIndex > 0;
        }
    }
}
