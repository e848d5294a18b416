/*
 * Plain settings recording which document window type handles which file types, the prefix used to
 * name new files and an optional top XML element.
 */
using System;
using Selmerel.Core;

namespace Selmerel.IDE
{
    public class DocumentWindowProperties
    {
        public FileType[] AssociatedFileTypes = [FileType.All];
        public FileType[] FileTypes = [FileType.All];
        public Type DocumentWindowType;
        public string NewFileNamePrefix = string.Empty;
        public string TopXmlElement;

        /// <summary>
        /// Leaves both file-type arrays at their default of All.
        /// </summary>
        public DocumentWindowProperties(Type documentWindowType)
        {
            DocumentWindowType = documentWindowType;
        }

        public DocumentWindowProperties(
            Type documentWindowType, 
            FileType fileTypes, 
            string newFileNamePrefix,
            string topXmlElement = null) : this(documentWindowType, [fileTypes], newFileNamePrefix, topXmlElement)
        {
        }

        /// <summary>
        /// FileTypes and AssociatedFileTypes receive the same array instance, so changing an
        /// element through one changes the other. The single-type constructor wraps its value in a
        /// one-element array before delegating here.
        /// </summary>
        public DocumentWindowProperties(
            Type documentWindowType, 
            FileType[] fileTypes, 
            string newFileNamePrefix,
            string topXmlElement = null)
        {
            DocumentWindowType = documentWindowType;
            FileTypes = fileTypes;
            AssociatedFileTypes = fileTypes;
            NewFileNamePrefix = newFileNamePrefix;
            TopXmlElement = topXmlElement;
        }
    }
}
