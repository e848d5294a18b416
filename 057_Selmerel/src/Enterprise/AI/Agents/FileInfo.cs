/*
 * Holds a file's name, full path, size, and creation and modification times as plain settable
 * values.
 */
using System;

namespace Enterprise.AI.Agents;

public class FileInfo
{
    public string Name { get; set; }
    public string FullPath { get; set; }
    public long Size { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime ModifiedDate { get; set; }
}
