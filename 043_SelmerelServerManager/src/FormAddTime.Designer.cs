namespace Selmerel.ServerManager
{
    
    public class FormAddTime : Selmerel.WindowsControls.OKCancelDialogForm
    {
        private System.Windows.Forms.DateTimePicker dateTimePicker;
        public FormAddTime()
        {
            InitializeComponent();
         
        }

        public System.TimeSpan Time
        {
            get 
            {
                return this.dateTimePicker.Value.TimeOfDay;                
            }
        }

       

        private void InitializeComponent()
        {
            this.dateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.panelBotom.SuspendLayout();
            this.panelBody.SuspendLayout();
            this.SuspendLayout();
            // bitmapButtonOK
            this.bitmapButtonOK.Location = new System.Drawing.Point(108, 0);
            // bitmapButtonCancel
            this.bitmapButtonCancel.Location = new System.Drawing.Point(178, 0);
            // panelBotom
            this.panelBotom.Location = new System.Drawing.Point(0, 63);
            this.panelBotom.Size = new System.Drawing.Size(248, 23);
            // panelBody
            this.panelBody.Controls.Add(this.dateTimePicker);
            this.panelBody.Size = new System.Drawing.Size(248, 63);
            // dateTimePicker
            this.dateTimePicker.BackColor = System.Drawing.SystemColors.Window;
            this.dateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dateTimePicker.Location = new System.Drawing.Point(25, 24);
            this.dateTimePicker.Name = "dateTimePicker";
            this.dateTimePicker.ShowUpDown = true;
            this.dateTimePicker.Size = new System.Drawing.Size(200, 20);
            this.dateTimePicker.TabIndex = 0;
            // FormAddTime
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(248, 86);
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Name = "FormAddTime";
            this.helpProvider.SetShowHelp(this, true);
            this.Text = "Please Specify the time of the day";
            this.panelBotom.ResumeLayout(false);
            this.panelBody.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            this.Text = Selmerel.Localization.Localizable.Controls.FormAddTime_Text;
        }
    }
}
