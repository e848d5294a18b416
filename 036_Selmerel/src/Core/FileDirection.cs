/*
 * Names file transfer operations; FTPGetDir is ListDirectory + 1, so its value is 3.
 */
using Selmerel.Core;

namespace Selmerel.Core;

    public enum FileDirection
    {
        Download,
        Upload,
        ListDirectory,
        FTPGetDir = ListDirectory + 1
    }
