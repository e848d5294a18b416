/*
 * A dialog collects a shared cloud connection, checks its name and, after a successful live test,
 * registers it with the current project and the recent-sources list. The one-argument constructor
 * does the base setup: it loads the components, applies the saved size, starts a blank connection
 * of type Other and sets directory mode. The four-argument constructor chains to it, then adds
 * duplicate checking and the optional local-connection tab. On any failed check OK leaves the
 * dialog open; only a passing test sets DialogResult. Window size is read from and written to the
 * user context under two fixed keys.
 */
using System;
using System.ComponentModel;
using System.Net.Http;
using Selmerel.Core;
using Selmerel.Localization;
using System.Collections.Generic;
using Selmerel.Core.Files;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.IDE;

namespace Selmerel.WindowsControls
{
    public partial class FormAddSharedActionCloudConnectionWPF
    {
        /// <summary>
        /// These keys are read by RestoreDefaultSize and written in the closing handler.
        /// </summary>
        private const string DefaultWidthTag   = "AddSharedActionWebConnectionDefaultWidth";
        private const string DefaultHeightTag  = "AddSharedActionWebConnectionDefaultHeight";

        private readonly IFileContext FileContext;
        private bool CheckForDuplicates;
        private bool ShowLocalConnectionTab;

        /// <summary>
        /// The list starts empty, so with the one-argument constructor the duplicate check has
        /// nothing to match. The four-argument constructor replaces it with the caller's list
        /// instance.
        /// </summary>
        private List<string> ConnectionNames = new();

        public FormAddSharedActionCloudConnectionWPF(IFileContext fileContext, bool showLocalConnectionTab, bool checkDuplicateConnections, List<string> connectionNames)
            : this(fileContext)
        {
            CheckForDuplicates = checkDuplicateConnections;
            ConnectionNames = connectionNames;

            ShowLocalConnectionTab = showLocalConnectionTab;
            if (ShowLocalConnectionTab)
            {
                webConnectionControl.ShowLocalConnectionTab();
            }

            webConnectionControl.IsDirectory = true;
        }

        public FormAddSharedActionCloudConnectionWPF(IFileContext fileContext)
        {
            FileContext = fileContext;
            InitializeComponent();
            RestoreDefaultSize();

            webConnectionControl.ToggleConnectionNameBox();
            webConnectionControl.Connection = new FtpConnectInfo { Type = FSConnectionType.Other };
            webConnectionControl.IsDirectory = true;
        }

        public FtpConnectInfo Connection => webConnectionControl.Connection;
        /// <summary>
        /// Every read runs a new TestConnection, which is why the OK handler reads it just once.
        /// </summary>
        private bool ConnectionSuccessful => webConnectionControl.TestConnection();

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // A null name gets the "please provide" message. Any other invalid name is shown back
            // inside the error text.
            if (!Common.IsValidName(webConnectionControl.Connection.sharedConnectionName, false))
            {
                if (webConnectionControl.Connection.sharedConnectionName == null)
                {
                    InfoBoxWPF.ShowError(string.Format(Localizable.Messages.PleaseProvideConnectionName.Text));
                    return;
                }
                InfoBoxWPF.ShowError(string.Format(Localizable.Messages.P0IsNotAValidName_AValidNameMustStartWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacters.Text, webConnectionControl.Connection.sharedConnectionName));
                return;
            }
            // List.Contains uses default string equality, so the match is exact and
            // case-sensitive: "Ftp1" does not clash with "ftp1".
            if (CheckForDuplicates && ConnectionNames.Contains(webConnectionControl.Connection.sharedConnectionName))
            {
                InfoBoxWPF.ShowError(string.Format(Localizable.Messages.P0ConnectionNameAlreadyExists.Text, webConnectionControl.Connection.sharedConnectionName));
                return;
            }
            // A failed test leaves the dialog open without adding the connection.
            if (ConnectionSuccessful)
            {
                // With no project controller, the null-conditional skips registration. Even then
                // the MRU entry is still saved and the dialog still closes with true.
                IdeManager.Instance.ProjectController?.AddFileConnectionInfo(webConnectionControl.Connection.sharedConnectionName,
                    webConnectionControl.Connection);

                AddtoMRUItemList();

                DialogResult = true;
            }
        }

       private void RestoreDefaultSize()
       {
          // A missing or non-numeric stored value leaves the size set in the XAML.
          if (int.TryParse(JaldaLinContext.Client.UserContext.Retrieve(DefaultWidthTag), out int width))
          {
             Width = width;
          }
          if (int.TryParse(JaldaLinContext.Client.UserContext.Retrieve(DefaultHeightTag), out int height))
          {
             Height = height;
          }
       }

        private void AddtoMRUItemList()
        {
           // The recent list is only updated when the control has an MRU tag name and a non-null
           // connection.
           if (string.IsNullOrEmpty(webConnectionControl.MruTagName))
              return;
           if (webConnectionControl.Connection != null)
           {
              BaseControls.Common.DefaultManager.SaveFTPSourceToMru(webConnectionControl.Connection);
           }
        }

        /// <summary>
        /// Stores the current size on every close, for RestoreDefaultSize to apply the next time
        /// the dialog opens.
        /// </summary>
        private void FormAddSharedActionWebConnection_FormClosing(object sender, CancelEventArgs e)
        {
           JaldaLinContext.Client.UserContext.DepositDefault(DefaultWidthTag, Width.ToString());
           JaldaLinContext.Client.UserContext.DepositDefault(DefaultHeightTag, Height.ToString());
        }
    }
}
