/*
 * Describes one entry in a file listing: its name, whether it is a directory, an optional size and
 * a date. It also picks the display icon from IconManager, using the folder icon for directories
 * and the text-file icon for everything else.
 */
using System;
using System.Windows.Media;
using Selmerel.WindowsControls;
namespace Selmerel.DataTransfer.Wizards
{
    public class FileItem
    {
        public string Name { get; set; }
        public bool IsDirectory { get; set; }
        public long? Size { get; set; }
        public DateTime Date { get; set; }

        public ImageSource ImagePath
        {
            get
            {
                if (!IsDirectory)
                {
                    return IconManager.GetIcon("TextFile");
                }
                else
                {
                    return IconManager.GetIcon("FolderIcon");
                }
            }
        }
    }
}
