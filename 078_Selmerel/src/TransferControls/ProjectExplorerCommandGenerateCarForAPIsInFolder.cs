/*
 * Builds an archive from every API file found under the selected folder. GetItems asks the current
 * project for the folder's API files and throws when there are none. Because the base class calls
 * GetAPIFilePaths first in Initialize, that error is shown before any save prompt.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Versioning;


namespace Selmerel.TransferControls
{
    class ProjectExplorerCommandGenerateCarForAPIsInFolder : ProjectExplorerCommandGenerateAPICarBase
    {
        public ProjectExplorerCommandGenerateCarForAPIsInFolder()
        {
            Descriptor = Commands.GenerateCarForAPIsUnderFolder;
        }

        protected override string[] GetAPIFilePaths()
        {
            // Get flows inside the selected folder
            var filesInfo = GetItems();
            var filesToBuild = new List<string>();
            // Each value of the grouped result is appended whole with AddRange, so the array keeps
            // the groups' enumeration order.
            filesInfo.Values.ForEach(filesToBuild.AddRange);
            
            return filesToBuild.ToArray();
        }

        private DescendantsPathsInfo GetItems()
        {
            var currentFolder = (ProjectItemFolder)CurrentItem;
            var files = Versioning.Project.Current.GetApisWithFolderName(currentFolder, FileType.API);
            
            //Check if there are any API flows
            if(files.Count == 0)
            {
                throw new Exception(Strings.NoApiFlows);
            }

            return files;
        }
    }
}
