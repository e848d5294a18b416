/*
 * Dialog asking for a PDF file: the file path control reports changes, which are copied into
 * FilePath, and OK is refused with a message until a path is present.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface;
using Selmerel.UserInterface.WPF;

namespace Selmerel.WindowsControls;

public partial class  FormTemplateSourceControlWpf : OKCancelDialogFormWPF
{
    public FilePath FilePath { get; private set; }
    private void FilePathControl_FilePathChanged(object sender, EventArgs e)
    {
        // Mirrors the control on each change, so a later null from it blocks OK again.
        FilePath = FilePathControl.FilePath;
    }

    protected override void bitmapButtonOK_Click(object sender, EventArgs e)
    {
        if (FilePath == null)
        {
            InfoBoxWPF.ShowMessage(Localizable.Messages.FilePathMustBeProvided.Text);
            return;
        }
        base.bitmapButtonOK_Click(sender, e);
    }
    public FormTemplateSourceControlWpf()
    {
        InitializeComponent();
        FilePathControl.FilePathChanged += FilePathControl_FilePathChanged;
        FilePathControl.FileTypes = [FileType.Pdf];
    }
}
