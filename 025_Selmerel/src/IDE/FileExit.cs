/*
 * Exit command in the File category; Perform closes the form exposed by the command base.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using QuaneniaSoftware.Windows.Controls.Ribbon;

namespace Selmerel.IDE;

/// <summary>
/// Represents a standard file exit command.
/// </summary>
public class FileExit : StandardCommand
{
    public FileExit()
    {
        Category = "File";
        Name = "Exit";
        Descriptor = Localizable.Commands.FileExit;
    }

    protected override void Perform()
    {
        Form.Close();
    }
}
