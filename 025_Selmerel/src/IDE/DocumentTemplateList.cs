/*
 * Holds the registered document templates and answers, for a given file name, which capabilities
 * that file's template grants. Each capability check maps the name to a FileType with GetFileType,
 * finds the template through the FileType indexer and tests one flag. The MRU-free helpers
 * GetNewName and Add only delegate to the IDE manager or build a template from plain arguments.
 */
using System;
using Selmerel.Core;

namespace Selmerel.IDE
{
    public delegate void ExportDocumentDelegate(string filePath);
    public delegate void ImportFileDelegate(string fileName);

    public class DocumentTemplateList : NamedObjectList<DocumentTemplateBase>
    {
        public DocumentTemplateList()
        {
        }

        /// <summary>
        /// Linear scan in insertion order that returns the first template with a matching FileType,
        /// so a later template registered for the same type is never found here; an unregistered
        /// type gives null rather than throwing.
        /// </summary>
        public DocumentTemplateBase this[FileType fileType]
        {
            get
            {
                foreach (DocumentTemplateBase t in this)
                {
                    if (t.FileType == fileType)
                        return t;
                }

                return null;
            }
        }

        /// <summary>
        /// Numbering is delegated to the IDE manager; this list keeps no name state of its own.
        /// </summary>
        public string GetNewName(string namePrefix, FileType fileType)
        {
            return IdeManager.Instance.GetNextDocumentName(namePrefix, fileType);
        }

        public void Add(string name, Type windowClass, FileType fileType = FileType.Object,
            DocumentTemplateFlags flags = DocumentTemplateFlags.None, string imageName = null)
        {
            Add(new DocumentTemplateBase(name, windowClass, fileType, flags, imageName));
        }

        public bool CanVerify(string fileName)
        {
            return IsFlagSet(fileName, DocumentTemplateFlags.CanVerify);
        }

        /// <summary>
        /// Example: if the name maps to a type whose template carries CanRun and CanVerify, a check
        /// for CanVerify is true and a check for CanDeploy is false; a type with no template yields
        /// false for every flag.
        /// </summary>
        private bool IsFlagSet(string fileName, DocumentTemplateFlags flag)
        {
            var fileType = fileName.GetFileType();
            
            return this[fileType] != null && this[fileType].TemplateFlags.HasFlag(flag);
        }
        
        public bool CanRun(string fileName)
        {
            return IsFlagSet(fileName, DocumentTemplateFlags.CanRun);
        }

        public bool CanGenerateFlows(string fileName) => IsFlagSet(fileName, DocumentTemplateFlags.CanGenerateFlows);

        public bool CanDeploy(string fileName) => IsFlagSet(fileName, DocumentTemplateFlags.CanDeploy);

        public bool CanDeployModel(string fileName) => IsFlagSet(fileName, DocumentTemplateFlags.CanDeployModel);

        public bool CanOpen(string fileName) => IsFlagSet(fileName, DocumentTemplateFlags.CanOpen);

        public DocumentTemplateBase GetForFilePath(string filePath)
        {
            FileType fileType = filePath.GetFileType();
            return this[fileType];
        }
    }
}
