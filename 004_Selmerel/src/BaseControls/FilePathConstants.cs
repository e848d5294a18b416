/*
 * Holds string constants for the file path controls: a tag for the default icon shape, display
 * labels, a font family name, and resource names for images and icons.
 */
using Selmerel.Core;

namespace Selmerel.BaseControls
{
    public static class FileControlsConstants
    {
        public const string DefaultIconShapeTag = "FilePathBrowserDefaultIconShape";
        public const string ThisPC = "This PC";
        public const string CancelIcon = "CancelIcon";
        public const string FontSegoeUI = "Segoe UI";
        public const string None = "None";
        public const string PreviousImage = "Previous";
        public const string ArrowImage = "arrow";
        public const string Cloud = "Cloud";
        public const string Refresh = "Refresh";
        public const string ItemAdd16 = "ItemAdd16";
        public const string DataModelTransaction = "DataModelTransaction";
        /// <summary>
        /// Icon resource names for cloud storage providers; each constant's value equals its own
        /// name.
        /// </summary>
        public const string BoxIcon = "BoxIcon";
        public const string DropboxIcon = "DropboxIcon";
        public const string GoogleDriveIcon = "GoogleDriveIcon";
        public const string OneDriveIcon = "OneDriveIcon";

    }
}
