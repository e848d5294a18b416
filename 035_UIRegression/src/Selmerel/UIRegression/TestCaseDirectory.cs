using Selmerel.UIRegression.AppiumCores;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Selmerel.UIRegression.Localization;

namespace Selmerel.UIRegression
{
    public static class TestCaseDirectory
    {
        static private string _TestDirectory = string.Empty;
        /// <summary>
        /// Extension matching ignores case, so ".df" and ".DF" are both accepted.
        /// </summary>
        static List<string> ValidFileTypes = new List<string>() { ".Df", ".Wf", ".Wfs" };

        static public string TestDirectory
        {
            get { return _TestDirectory; }
            set { _TestDirectory = value; }
        }

        /// <summary>
        /// Checks whether the path has the extension of recorded Dataflows, Work Flow Tasks or Work Flow Stages.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static bool IsValidFileType(string path)
        {
            string fileExtension = Path.GetExtension(path);
            return ValidFileTypes.Contains(fileExtension, StringComparer.OrdinalIgnoreCase);
        }
        /// <summary>
        /// The test path may be a single recording, a .cprj project file or a folder searched
        /// recursively; blank throws.
        /// </summary>
        public static string[] GetFilePathsFromTestDir()
        {
            string[] AllFilePaths;
            
            ValidateTestCaseDirectory();
            
            if (IsValidFileType(_TestDirectory))
            {
                // check wether given path is a valid recording file itself
                AllFilePaths = new string[] { _TestDirectory };
            }
            else if (_TestDirectory.EndsWith(".cprj"))
            {
                //return all files from Project's root
                AllFilePaths = GetTestCaseFilePathsFromProject();
            }
            else
            {
                AllFilePaths = Directory.GetFiles(_TestDirectory, "*.*", SearchOption.AllDirectories)
                    .Where(file => IsValidFileType(file))
                    .ToArray();
            }
            return AllFilePaths;
        }

        private static void ValidateTestCaseDirectory()
        {
            if (string.IsNullOrWhiteSpace(_TestDirectory))
            {
                throw new Exception(LocMessages.ExceptionMessageTestDirNotSet.Text);
            }
        }

        /// <summary>
        /// Gets Test Case file paths from the project's folder.
        /// </summary>
        /// <returns>File paths of DF and WF</returns>
        static string[] GetTestCaseFilePathsFromProject()
        {
            var doc = new XmlDocument();
            doc.Load(_TestDirectory);
            // Only members under the project's top folder are walked; if that node is missing, the
            // walk fails on a null node.
            var folderNode = doc.SelectSingleNode("/Project/TopFolder/Members");
            List<string> testCaseFilePaths = new List<string>();
            testCaseFilePaths = GetFilePathsFromProject(folderNode, GetTestProjectLocation(), testCaseFilePaths);
            return testCaseFilePaths.ToArray();
        }

        /// <summary>
        /// Recursively gets Test Case file paths from project's XML.
        /// </summary>
        /// <param name="folderNode"></param>
        /// <param name="fullName"></param>
        /// <param name="testCaseFilePaths"></param>
        /// <returns></returns>
        private static List<string> GetFilePathsFromProject(XmlNode folderNode, string fullName, List<string> testCaseFilePaths)
        {
            string name = string.Empty;
            foreach (XmlNode node in folderNode.ChildNodes)
            {
                switch (node.Name)
                {
                    case "ProjectItem":
                        testCaseFilePaths = GetFilePathsFromProject(node, fullName, testCaseFilePaths);
                        break;
                    case "Name":
                        name = node.InnerText;
                        // The Name is appended even for folders, but only names with a recording
                        // extension are added as files.
                        string newFullName = fullName + name;
                        if (!IsValidFileType(newFullName))
                        {
                            break;
                        }
                        testCaseFilePaths.Add(newFullName);
                        break;
                    case "Members":
                        // Depends on the sibling Name coming before Members; otherwise the folder
                        // segment is missing from the path.
                        testCaseFilePaths = GetFilePathsFromProject(node, fullName + name + "\\", testCaseFilePaths);
                        break;
                }
            }
            return testCaseFilePaths;
        }

        /// <summary>
        /// Gets the Test Project Location from the project path
        /// </summary>
        /// <returns></returns>
        static string GetTestProjectLocation()
        {
            var splits = _TestDirectory.Split(@"\", StringSplitOptions.None);
            string testDir = string.Empty;
            foreach (var split in splits)
            {
                if (split.EndsWith(".cprj"))
                {
                    return testDir;
                }
                testDir += split + @"\";
            }
            return testDir;
        }

        /// <summary>
        /// File path for Test Case Results
        /// </summary>
        public static string TestResultsFilePath
        {
            get { return GetTestResultsFilePath(); }
        }

        /// <summary>
        /// Test Case Results directory path
        /// </summary>
        public const string ResultsDir = @"C:\temp\UITestResults\";
        /// <summary>
        /// Test Case Results XML file name
        /// </summary>
        private const string TestResultsFileName = "TestCaseResults.xml";

        /// <summary>
        /// Gets test results file path which is placed in the results directory.
        /// If directory does not exist,generates a new one.
        /// </summary>
        /// <returns>File path for test case results</returns>
        static string GetTestResultsFilePath()
        {
            if (!Directory.Exists(ResultsDir))
            {
                Directory.CreateDirectory(ResultsDir);
            }
            return Path.Join(ResultsDir, TestResultsFileName);
        }

        /// <summary>
        /// Renames the previously generated xml file that contains
        /// test case results by appending its creation time and date.
        /// </summary>
        public static void BackUpLastTestResult()
        {
            if (!File.Exists(TestResultsFilePath))
            {
                return;
            }
            if (!Directory.Exists(ResultsDir))
            {
                Directory.CreateDirectory(ResultsDir);
            }
            var createdTime = File.GetCreationTime(TestResultsFilePath);
            // Example: created 5 Mar 2024 at 14:03:09 gives "TestCaseResults_20240305_140309.xml".
            // File.Move throws if a backup with that name already exists.
            string backupFileName = TestResultsFileName.Replace(".xml", "_" + createdTime.ToString("yyyyMMdd_HHmmss") + ".xml");
            string backupFilePath = Path.Join(ResultsDir, backupFileName);
            File.Move(TestResultsFilePath, backupFilePath);
        }
    }
}
