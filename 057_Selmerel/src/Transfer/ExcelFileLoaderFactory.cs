/*
 * Chooses a spreadsheet loader by file type: XLSB and ODS go to the Aspose loader, every other
 * type to the Gembox loader. Loaders share a base that stores the file type and exposes
 * overridable size limits.
 */
using Selmerel.Core;
using System;

namespace Selmerel.Transfer
{
    internal class ExcelFileLoaderFactory
    {
        public ExcelFileLoader GetFileLoader(FileType fileType)
        {
            return fileType switch
            {
                FileType.Xlsb => new ExcelAsposeFileLoader(fileType),
                FileType.ODS => new ExcelAsposeFileLoader(fileType),
                _ => new ExcelGemboxFileLoader(fileType),
            };
        }

        private string GetDesiredExcelReaderName()
        {
            return JaldaLinContext.Settings.ExcelReader?.ToUpper();
        }
    }

    internal abstract class ExcelFileLoader
    {
        protected FileType fileType;

        public ExcelFileLoader(FileType fileType)
        {
            this.fileType = fileType;
        }

        /// <summary>
        /// Plain settable values here; the Aspose loader replaces them with computed getters.
        /// </summary>
        public virtual int MaxRows { get; internal set; }
        public virtual int MaxColumns { get; internal set; }

        public abstract IExcelFile Load(System.IO.Stream fileStream);
    }
}
