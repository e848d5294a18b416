/*
 * Removes an empty DbProviderFactories element from the machine-wide .NET configuration. The file
 * is loaded as XML and saved beside itself as a .bak copy before anything changes. Then the first
 * childless DbProviderFactories node is removed and the file is saved in place. A missing empty
 * node, or a permission failure, is raised as a CPException.
 */
using System;
using System.Xml;
using System.Configuration;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core.Support
{
    public static class ConfigFix
    {
        public static void FixMachineConfig()
        {
            try
            {
                string strConfigFile = ConfigurationManager.OpenMachineConfiguration().FilePath;

                // Fetch the current machine configuration
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(strConfigFile);

                // Backup the file first before making any changes!
                string strConfigFileBackup = strConfigFile + ".bak";
                // The backup is saved before any edit, and each run overwrites an existing .bak.
                xmlDoc.Save(strConfigFileBackup);

                // Fetch the erroneous duplicate config section
                XmlNodeList duplicateNodes =
                    xmlDoc.SelectNodes("//DbProviderFactories");

                XmlNode toDelete = null;
                foreach (XmlNode node in duplicateNodes)
                {
                    // Only the first element with no child nodes is removed; populated sections
                    // are left alone.
                    if (node.ChildNodes.Count == 0)
                    {
                        toDelete = node;
                        break;
                    }
                }

                if (toDelete == null)
                {
                    throw new CPException(Messages.CouldNotFindDuplicateDbProviderFactoriesInConfigFile.Text);
                }

                // Delete the faulty config section
                toDelete.ParentNode.RemoveChild(toDelete);

                // Save the patched machine config that now works!
                xmlDoc.Save(strConfigFile);
            }
            catch (UnauthorizedAccessException uex)
            {
                throw new CPException(Messages.CouldNotAccessConfigFileDueToPermissions.Text, uex);
            }
        }
    }
}
