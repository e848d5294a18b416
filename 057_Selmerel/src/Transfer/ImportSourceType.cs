/*
 * Chooses whether imports come from a directory or a file list.
 */
namespace Selmerel.Transfer;

public enum ImportSourceType
{
    Directory,
    FileList
}
