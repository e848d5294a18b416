/*
 * Wraps an email/password login form in a reusable control. Pressing Log in, or Enter in the
 * password box, runs the same path: VerifyInfo checks the fields, Server.LoginUser is called, and
 * on success the shared JaldaLinContext user context is updated before OnLoginComplete reports OK.
 * Any failure resets the cursor, shows the error and reports Cancel. Skip reports Abort. AllowSkip
 * and shift only change the layout.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.WindowsControls
{
    public class RestUserSimpleLoginControl : RestUserLoginControlBase
    {
        private const string MruTag = "UserEmail";

        private System.ComponentModel.IContainer components = null;
        private Button buttonLogin;
        private Button buttonSkip;
        private CheckBox checkBoxRememberMe;
        private GroupBox groupBox1;
        private Label labelEmail;
        private Label labelPassword;
        private TextBox textBoxEmail;
        private TextBox textBoxPassword;
        
        /// <summary>
        /// Hiding Skip moves Log in into its place, but setting this back to true does not move Log
        /// in back.
        /// </summary>
        public bool AllowSkip
        {
            get => buttonSkip.Visible;
            set
            {
                buttonSkip.Visible = value;
                
                if (!value) RepositionLoginButton();
            }
        }

        private MruManager MruManager { get; set; } = Selmerel.Core.JaldaLinContext.UserContext.Personalizer.MruManager;

        public RestUserSimpleLoginControl()
        {
            InitializeComponent();

            // The Remember Me box shows only when the user option AutoConnectToServer is on. Its
            // checked state comes from the saved AutoLogin flag, which overrides the designer
            // default of checked.
            checkBoxRememberMe.Visible = UserOptions.Instance.AutoConnectToServer;
            checkBoxRememberMe.Checked = Selmerel.Core.JaldaLinContext.Client.UserContext.AutoLogin;
        }

        /// <summary>
        /// Changes add up on each call. The group box moves by pixels, the inner fields move a
        /// fixed 40 right and grow 70 wider, and the buttons move pixels+20 right and 20 down
        /// inside the box. For example, shift(10) moves Log in from Left 209 to 239 within a box
        /// that now sits at Left 10.
        /// </summary>
        public void shift(int pixels)
        {
            groupBox1.Left += pixels;

            // moving component slightly right
            textBoxEmail.Left += 40;
            textBoxPassword.Left += 40;
            textBoxEmail.Width += 70;
            textBoxPassword.Width += 70;
            labelEmail.Left += 40;
            labelPassword.Left += 40;
            checkBoxRememberMe.Left += 40;
            buttonLogin.Left += pixels+20;
            buttonSkip.Left += pixels+20;

            // Locating login and Skip button slightly below other componens
            buttonLogin.Top += 20;
            buttonSkip.Top += 20;
        }
        
        public override void FocusFirstField()
        {
            textBoxEmail.Focus();
        }

        private void buttonLogin_Click(object sender, EventArgs e)
        {
            // With no server set, a click does nothing and raises no event.
            if (Server == null) return;

            try
            {

                Cursor = Cursors.WaitCursor;

                PerformLogin();

                Cursor = Cursors.Default;

                // ConnectAgain is cleared only when PerformLogin returned without throwing.
                JaldaLinContext.ConnectAgain = false;

            }
            catch (Exception exception)
            {
                Cursor = Cursors.Default;
                InfoBox.ShowError(exception);
                // Exceptions thrown by OnLoginComplete handlers during the OK call also end up
                // here, so those handlers then receive Cancel as well.
                OnLoginComplete?.Invoke(DialogResult.Cancel);
            }
        }

        private void PerformLogin()
        {
            VerifyInfo();

            var rlm = new LoginModel
                          {
                              User = textBoxEmail.Text,
                              Password = textBoxPassword.Text,
                              RememberMe = checkBoxRememberMe.Checked

                          };

            //connect to server
            var server = Server.LoginUser(rlm);

            // A null result from LoginUser means the login was refused. It is turned into an
            // exception so that buttonLogin_Click handles it.
            if (server == null)
                throw new CPException(Localizable.Messages.LoginFailed.Text);

            // Login succeeded

            JaldaLinContext.Client.UserContext.LogonStatus = LogonStatus.LoggedIn;
            JaldaLinContext.Client.UserContext.LoginTime = DateTime.UtcNow;
            JaldaLinContext.Client.UserContext.Name = server.UserName;
            JaldaLinContext.Client.UserContext.AutoLogin = rlm.RememberMe;

            // Only save if the user has logged in once to have saved this information
            JaldaLinContext.Client.UserContext.NeedsSaving = true;

            // OK is raised only after the user context and options are refreshed, so handlers
            // already see the logged-in state.
            UserOptions.Refresh();

            OnLoginComplete?.Invoke(DialogResult.OK);
        }

        private void VerifyInfo()
        {
            // Input made only of whitespace counts as missing, so the server is not called.
            if (string.IsNullOrWhiteSpace(textBoxEmail.Text) || string.IsNullOrWhiteSpace(textBoxPassword.Text))
            {
                throw new CPException(Localizable.Messages.LoginInfoIncomplete.Text);
            }
        }

        private void buttonSkip_Click(object sender, EventArgs e)
        {
            OnLoginComplete(DialogResult.Abort);
        }

        private void textBoxPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Null arguments are passed because the click handler never reads sender or e.
                buttonLogin_Click(null, null);
            }
        }

        private void RepositionLoginButton()
        {
            // Calculating new location for login button. Login button horizontal center will be placed exactly over center of Skip button
            var location = buttonSkip.Location.X - Math.Abs(buttonLogin.Width - buttonSkip.Width);
            // Both buttons are 55 wide, so the offset is 0 and Log in moves to X 265, where Skip
            // was.
            buttonLogin.Location = new Point(location, buttonLogin.Location.Y);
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
            labelEmail = new Label();
            labelPassword = new Label();
            checkBoxRememberMe = new CheckBox();
            textBoxPassword = new TextBox();
            textBoxEmail = new TextBox();
            groupBox1 = new GroupBox();
            buttonSkip = new Button();
            buttonLogin = new Button();
            groupBox1.SuspendLayout();
            SuspendLayout();
            //
            // labelEmail
            //
            labelEmail.AutoSize = true;
            labelEmail.Location = new Point(6, 26);
            labelEmail.Name = "labelEmail";
            labelEmail.Size = new Size(88, 13);
            labelEmail.TabIndex = 0;
            labelEmail.Text = "Email/Username:";
            //
            // labelPassword
            //
            labelPassword.AutoSize = true;
            labelPassword.Location = new Point(6, 52);
            labelPassword.Name = "labelPassword";
            labelPassword.Size = new Size(56, 13);
            labelPassword.TabIndex = 1;
            labelPassword.Text = "Password:";
            //
            // checkBoxRememberMe
            //
            checkBoxRememberMe.AutoSize = true;
            checkBoxRememberMe.Checked = true;
            checkBoxRememberMe.CheckState = CheckState.Checked;
            checkBoxRememberMe.Location = new Point(96, 75);
            checkBoxRememberMe.Name = "checkBoxRememberMe";
            checkBoxRememberMe.Size = new Size(95, 17);
            checkBoxRememberMe.TabIndex = 4;
            checkBoxRememberMe.Text = "Remember Me";
            checkBoxRememberMe.UseVisualStyleBackColor = true;
            //
            // textBoxPassword
            //
            textBoxPassword.Location = new Point(96, 49);
            textBoxPassword.Name = "textBoxPassword";
            textBoxPassword.Size = new Size(223, 20);
            textBoxPassword.TabIndex = 3;
            textBoxPassword.UseSystemPasswordChar = true;
            textBoxPassword.KeyDown += textBoxPassword_KeyDown;
            //
            // textBoxEmail
            //
            textBoxEmail.Location = new Point(96, 23);
            textBoxEmail.Name = "textBoxEmail";
            textBoxEmail.Size = new Size(223, 20);
            textBoxEmail.TabIndex = 2;
            //
            // groupBox1
            //
            groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox1.Controls.Add(buttonSkip);
            groupBox1.Controls.Add(textBoxEmail);
            groupBox1.Controls.Add(buttonLogin);
            groupBox1.Controls.Add(labelEmail);
            groupBox1.Controls.Add(textBoxPassword);
            groupBox1.Controls.Add(labelPassword);
            groupBox1.Controls.Add(checkBoxRememberMe);
            groupBox1.Location = new Point(0, 0);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(450, 153);
            groupBox1.TabIndex = 6;
            groupBox1.TabStop = false;
            groupBox1.Text = "User Credentials";
            //
            // buttonSkip
            //
            buttonSkip.Location = new Point(265, 101);
            buttonSkip.Name = "buttonSkip";
            buttonSkip.Size = new Size(55, 23);
            buttonSkip.TabIndex = 7;
            buttonSkip.Text = "Skip";
            buttonSkip.UseVisualStyleBackColor = true;
            buttonSkip.Click += buttonSkip_Click;
            //
            // buttonLogin
            //
            buttonLogin.Location = new Point(209, 101);
            buttonLogin.Name = "buttonLogin";
            buttonLogin.Size = new Size(55, 23);
            buttonLogin.TabIndex = 6;
            buttonLogin.Text = "Log in";
            buttonLogin.UseVisualStyleBackColor = true;
            buttonLogin.Click += buttonLogin_Click;
            //
            // RestUserSimpleLoginControl
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(groupBox1);
            Name = "RestUserSimpleLoginControl";
            Size = new Size(452, 153);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
