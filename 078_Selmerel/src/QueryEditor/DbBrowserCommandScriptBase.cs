using System;
using System.IO;
using System.Windows;

using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Clipboard = System.Windows.Clipboard;

namespace Selmerel.QueryEditor;

/// <summary>
/// Describes the script query editor command.
/// </summary>
internal abstract class DbBrowserCommandScriptBase : DbBrowserCommandBase
{
	#region Public Fields

	/// <summary>Script Destination</summary>
	public ScriptDestination Destination = ScriptDestination.Clipboard;
	#endregion

	#region Public Methods

	/// <summary>
	/// Gets the script for the command.
	/// </summary>
	/// <returns>A <see cref="String"/> object containing the script.</returns>
	public abstract string GetScript();

	#endregion

	#region Public Properties

	/// <summary>
	/// Gets a value indicating whether the query editor command
	/// is enabled.
	/// </summary>
	public override bool Enabled => PopupEnabled;

    /// <summary>
	/// Gets a value indicating whether the popup menu command is
	/// enabled in the database browser.
	/// </summary>
    public override bool PopupEnabled
    {
        get
        {
            // Appending to the current window also requires the active document to be a SQL
            // editor; the other destinations do not.
            if (Destination == ScriptDestination.CurrentWindow)
            {
                return base.PopupEnabled && IsSqlEditorSelectedDocument && DbInfo != null &&
                       DbInfo.GetProvider().SupportsDdl;
            }

            // Every destination needs a database whose provider supports DDL.
            return base.PopupEnabled && DbInfo != null && DbInfo.GetProvider().SupportsDdl;
        }
    }
    #endregion

    #region Protected Methods

    /// <summary>
	/// Performs the script query editor command.
	/// </summary>
	protected override void Perform( )
	{
		string		script;

		try
		{
			// Only CPException is caught and shown here; any other exception thrown while building
			// the script propagates to the caller.
			script = GetScript();
		}
		catch (CPException ex )
		{
			InfoBoxWPF.ShowError( ex.Message );
			return;
		}

		// A null or empty script means there is nothing to send, so the user gets no message and
		// no destination is touched.
		if (string.IsNullOrEmpty(script))
			return;

		// Destination is a public field, so it can be set on the instance; Clipboard is the
		// default.
		switch (Destination)
		{
			case ScriptDestination.Clipboard:
			{
				ScriptToClipboard(script);
				break;
			}
			case ScriptDestination.CurrentWindow:
			{
				ScriptToCurrentWindow(script);
				break;
			}
			case ScriptDestination.File:
			{
				ScriptToFile(script);
				break;
			}
			case ScriptDestination.NewWindow:
			{
				ScriptToNewWindow(script);
				break;
			}
		}
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// Scripts to current window.
	/// </summary>
	/// <param name="script">The script.</param>
	private void ScriptToCurrentWindow(string script)
	{
		if (string.IsNullOrEmpty(script))
			return;

		// With no execution control nothing is appended, and the user gets no message.
		ExecutionControl?.Editor.AppendText(script);
	}

	/// <summary>
	/// Combines all commands into one string.
	/// </summary>
	/// <param name="commands">The commands.</param>
	protected string CombineCommands(string[] commands)
	{
		// Joins the commands with "\n" between non-empty results; for example {"A","B"} gives
		// "A\nB". An empty array gives an empty string.
		var command = string.Empty;
		foreach (var script in commands)
		{
			// The separator is added only once the running text is non-empty, so leading empty
			// entries add no blank lines.
			if (!string.IsNullOrEmpty(command))
				command += "\n";
			command += script;
		}

		return command;
	}

	/// <summary>
	/// Scripts to file.
	/// </summary>
	/// <param name="script">The script.</param>
	private void ScriptToFile(string script)
	{
		string		filePath;

		// The user picks the target path in a save dialog that offers text and SQL file types.
		filePath = GetFilePathUIWPF.GetFilePath(null,
			new FileType[] { FileType.Txt, FileType.Sql },
			FileUsage.Write);

		// A null or empty path means the dialog was cancelled, and nothing is written.
		if (string.IsNullOrEmpty(filePath))
			return;

		if (string.IsNullOrEmpty(script))
			return;

		WriteScriptToFile(filePath, script);
	}

	/// <summary>
	/// Writes the script to file.
	/// </summary>
	/// <param name="filePath">The file path.</param>
	/// <param name="script">The script.</param>
	private void WriteScriptToFile(string filePath, string script)
	{
		try
		{
			using (var stream =
				CPFileStream.CreateWrite(filePath))
			{
				using (var writer = new StreamWriter(stream))
					writer.WriteLine(script);
			}
		}
		catch (IOException ex)
		{
			// IOException is wrapped in a TransferException with a localized message holding the
			// path. The original exception is kept as the inner exception.
			throw new TransferException(
				string.Format(Localizable.Messages.ErrorWritingToScriptFileP0_P1.Text,
					filePath, ex.Message), ex);
		}
	}

	/// <summary>
	/// Scripts to clipboard.
	/// </summary>
	/// <param name="script">The script.</param>
	private void ScriptToClipboard(string script)
	{
		if (string.IsNullOrEmpty(script))
			return;

		try
		{
			// The clipboard is cleared first so that no other formats from earlier content stay
			// beside the new text.
			Clipboard.Clear();
			Clipboard.SetData(DataFormats.Text, script);
		}
		catch (Exception ex)
		{
			// Clipboard access can fail, for example while another process holds it open; the
			// error is shown instead of thrown.
			InfoBoxWPF.ShowError(ex);
		}
	}

	/// <summary>
	/// Scripts to new window.
	/// </summary>
	/// <param name="script">The script.</param>
	private void ScriptToNewWindow(string script)
	{
		var dbInfo = DbInfo;
		if (dbInfo == null)
			return;
		
        // A new editor needs the database connection info; without DbInfo, or when no window is
        // created, nothing happens.
        var queryEditor = CreateNewWindow(dbInfo);
        if (queryEditor == null)
            return;
        
        queryEditor.Editor.Text		= script;
        // Marks the new document as modified so that closing it prompts the user to save.
        queryEditor.Editor.IsDirty	= true;
	}

	/// <summary>
	/// Scripts from more.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The e<see cref="EventArgs"/>.</param>
	private void ScriptMore(object sender, EventArgs e)
	{
		NotYetImplemented();
	}
	#endregion
}
