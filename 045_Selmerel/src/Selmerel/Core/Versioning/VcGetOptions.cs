/*
 * Options for a version-control get: overwrite behaviour plus the changeset, label or date
 * selecting the version.
 */
namespace Selmerel.Core.Versioning
{
    public class VcGetOptions
    {
        public bool OverwriteAll { get; set; }

        public bool GetAllEvenIfSameVersion { get; set; }

        public int ChangeSet { get; set; }

        public string Label { get; set; }

        public DateTime Date { get; set; }

        public VcGetType GetVersionType { get; set; }
    }
}
