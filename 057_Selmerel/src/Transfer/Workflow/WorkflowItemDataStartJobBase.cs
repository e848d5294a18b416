/*
 * Base for actions that start a job stored in a file. JobFilePath holds the location, FilePath and
 * GetJobFilePath expose its UNC form, SetArchive attaches an archive, and FilePaths adds it to the
 * base list.
 */
using Selmerel.Core;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml.Serialization;

namespace Selmerel.Transfer.Workflow
{
    public abstract class WorkflowItemDataStartJobBase : WorkflowItemDataBuiltIn,IProvidesEditFile, ISupportsEditFile, IRequiresArchiveForMetaData, IRequiresContextForMeta
    {
        public string ServerName { get; set; }
        public int ServerPort { get; set; }

        /// <summary>
        /// Not persisted, so it must be supplied again after loading.
        /// </summary>
        [XmlIgnore] public IFileContext FileContext { get; set; }

        public override IEnumerable<FilePath> FilePaths => base.FilePaths.Concat([JobFilePath]);

        public void SetArchive(IArchive archive)
        {
            JobFilePath.Archive = archive;
        }

        internal virtual string GetJobFilePath()
        {
            return JobFilePath.UncPath;
        }

        /// <summary>
        /// Not persisted itself; setting it updates JobFilePath, which is what gets saved.
        /// </summary>
        [XmlIgnore]
        public string FilePath
        {
            get
            {
                return JobFilePath.UncPath;
            }
            set
            {
                JobFilePath.SetPath(value);
            }
        }
        public WorkItemState PriorState { get; set; }

        [Required]
        [Parameterize("FilePath")]
        public SharedResourceFilePath JobFilePath { get; set; } = new SharedResourceFilePath();
    }
}
