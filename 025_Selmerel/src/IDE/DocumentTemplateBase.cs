/*
 * Describes one kind of document the IDE can create, with its display name, file type, window
 * class, flags and icon. It also offers overridable hooks for creating, verifying and loading
 * files of that kind. The convenience constructor copies the single name into Name, Description
 * and NewFileNamePrefix. CreateDocument wraps the overridable CreateAndSaveEmptyDocument and
 * reports any exception in an error box on the IDE form instead of throwing.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;

namespace Selmerel.IDE
{
    public class DocumentTemplateBase : NamedBase
    {
        public DocumentTemplateBase()
        {
        }

        public DocumentTemplateBase(string name, Type windowClass, FileType fileType,
            DocumentTemplateFlags flags = DocumentTemplateFlags.None, string imageName = null)
        {
            Name = Description = NewFileNamePrefix = name;
            DocumentWindowClass = windowClass;
            FileType = fileType;
            TemplateFlags = flags;
            ImageName = imageName;
        }

        public string Description { get; set; }
        
        public FileType FileType { get; set; }
        
        public string ImageName { get; set; }
        
        public string NewFileNamePrefix { get; set; }
        
        public Type DocumentWindowClass { get; set; }
        
        public DocumentTemplateFlags TemplateFlags { get; set; }
        
        public void CreateDocument(string filePath)
        {
            try
            {
                CreateAndSaveEmptyDocument(filePath);
            }
            catch (Exception ex)
            {
                InfoBoxInvoker.ShowError(IdeManager.Instance.Form, ex);
            }
        }
        
        public virtual bool InvokeTypeSelector()
        {
            return true;
        }
        
        /// <summary>
        /// By default opens the file through FilePath.Create and disposes the handle at once
        /// without writing anything; subclasses override this to write real initial content.
        /// </summary>
        public virtual void CreateAndSaveEmptyDocument(string filePath)
        {
            using (FilePath.Create(filePath, null))
            {
            }
        }
        
        public virtual VerificationMessageList Verify(string filePath)
        {
            return new VerificationMessageList();
        }

        /// <summary>
        /// Only a project context is forwarded to the single-argument Verify, and every other
        /// context yields an empty message list, so a subclass that overrides only Verify(string)
        /// is consulted just for project verification.
        /// </summary>
        public virtual VerificationMessageList Verify(string filePath, ContextType verificationContextType)
        {
            return verificationContextType switch
            {
                ContextType.Project => Verify(filePath),
                _ => new VerificationMessageList()
            };
        }

        /// <summary>
        /// Loading is unsupported unless overridden. The two-argument overload ignores isVerifying
        /// and forwards here, so overriding this one covers both.
        /// </summary>
        public virtual object Load(string filePath)
        {
            throw new NotSupportedException();
        }

        public virtual object Load(string filePath, bool isVerifying)
        {
            return Load(filePath);
        }
    }
}
