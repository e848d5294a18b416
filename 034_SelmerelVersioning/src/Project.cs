/*
 * Holds a project's tree of files and folders rooted at TopFolder, read from and written to an XML
 * project file through ProjectPersister, and converts tree items to absolute paths and back.
 * GetPath builds an item's path by walking Parent links up to the root, whose path is Directory,
 * the folder of the project file held in Name. Name must therefore be set, as Load does, before
 * any path resolves. FindItem and FindItemWithPrefix go the other way: they make a full path
 * relative to Directory and walk the tree one segment at a time. Several recursive collectors list
 * file paths, folders, path-to-item maps, or files of one type grouped by folder key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Core.Versioning;
using Selmerel.Persistence;

namespace Selmerel.Versioning
{
    /// <summary>
    /// Maps a slash-joined folder key to the file paths collected under that folder; Insert appends
    /// to an existing key rather than replacing it.
    /// </summary>
    public class DescendantsPathsInfo : Dictionary<string, List<string>>
    {
        public void Insert(string key, List<string> paths)
        {
            // An empty list adds no key, so a folder with no matching files gets no entry and the
            // dictionary's Count stays zero for it.
            if (paths.Count == 0)
                return;

            if (ContainsKey(key))
            {
                // The incoming items are appended to the stored list. On a first insert the
                // caller's list object itself is stored, so the caller must not clear it
                // afterwards.
                this[key].AddRange(paths);
                return;
            }

            Add(key, paths);
        }
    }

    public class Project : PersistableBase
    {
        /// <summary>
        /// Prefix that GetUniqueName puts before a name that already exists in the folder.
        /// </summary>
        private const string STR_CopyOf = "Copy of";

        public readonly List<string> RegressionIgnore = new List<string>();
        public ProjectItemFolder _TopFolder = new ProjectItemFolder();

        [XmlIgnore]
        public RepairPathEvent Progress;

        /// <summary>
        /// Keeps "1.0" unless the loaded file supplies a value; IsVersionDifferent compares it with
        /// CurrentVerion.
        /// </summary>
        public string Version { get; set; } = "1.0";

        public ProjectItemFolder TopFolder 
        {
            get => _TopFolder;
            set => _TopFolder = value;
        }

        public string CatalogName { get; set; }

        /// <summary>
        /// Name holds the project file's full path. Setting it renames the root folder to the
        /// file-name part. It copies the whole value into CatalogName only while CatalogName is
        /// blank, so a later rename leaves an existing catalog name alone.
        /// </summary>
        public override string Name
        {
            get => base.Name;
            set
            {
                base.Name = value;

                if (!string.IsNullOrEmpty(value))
                {
                    TopFolder.Name = FilePath.GetFileName(value);
                }

                if (string.IsNullOrWhiteSpace(CatalogName))
                {
                    CatalogName = value;
                }
            }
        }

        /// <summary>
        /// The comparison is culture-aware and case-insensitive: a file that says "1.0" differs
        /// from CurrentVerion "1.3", while "1.3" matches.
        /// </summary>
        public bool IsVersionDifferent => StringComparer.CurrentCultureIgnoreCase.Compare(CurrentVerion, Version) != 0;
        public RegressionProperties RegressionProperties { get; set; } = new RegressionProperties();
        public string SharedFolderName { get; set; }
        /// <summary>
        /// Shared current project; ProjectObserverBase reads it on every access.
        /// </summary>
        public static Project Current { get; set; }

        /// <summary>
        /// The folder holding the project file, as the UNC form FilePath produces. It is null while
        /// Name is blank, and GetPath then has no root to build on.
        /// </summary>
        public string Directory
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Name))
                {
                    var path = new FilePath(FilePath.GetDirectoryName(Name, true), true);
                    return path.UncPath;
                }
                return null;
            }
        }

        public VcProjectServerBinding VcBinding { get; set; }

        [XmlIgnore]
        public ProjectItemFile ProjectFile { get; set; }

        public DatabaseInfo DefualtDbInfo { get; set; }

        /// <summary>
        /// A binding whose ServerPath is blank counts as not version-controlled.
        /// </summary>
        public bool IsVersionControlled
        {
            get { return VcBinding != null && !string.IsNullOrWhiteSpace(VcBinding.ServerPath); }
        }        

        /// <summary>
        /// Defaults to the whole tree and to a condition that accepts every file. Returns absolute
        /// paths in depth-first member order.
        /// </summary>
        public ICollection<string> GetFilePaths(ProjectItemFolder folder = null, Func<ProjectItemFile, bool> cond = null)
        {
            var filePaths = new List<string>();

            GetFilePaths(filePaths, folder ?? TopFolder, cond ?? (_ => true));

            return filePaths;
        }

        private void GetFilePaths(List<string> filePaths, ProjectItemFolder folder, Func<ProjectItemFile, bool> cond)
        {
            foreach (ProjectItem item in folder.Members)
            {
                if (item is ProjectItemFile file)
                {
                    if (cond(file))
                    {
                        filePaths.Add(GetPath(file));
                    }
                }
                else
                {
                    // Folders are walked in place, so their files appear at the position the
                    // folder holds among its siblings.
                    GetFilePaths(filePaths, item as ProjectItemFolder, cond);
                }
            }
        }

        /// <summary>
        /// Groups files whose extension matches fileType by folder. Keys start as the start
        /// folder's valid name joined with slashes; ReplaceTopFolderKey then rewrites them relative
        /// to that folder. For a start folder "Api" with files in Api and Api/v1, the keys "Api"
        /// and "Api/v1" become "*" and "v1".
        /// </summary>
        public DescendantsPathsInfo GetApisWithFolderName(ProjectItemFolder itemFolder, FileType fileType)
        {
            var pathsInfo = new DescendantsPathsInfo();
            var firstKey = Common.MakeValidName(itemFolder.Name);
            GetFilePaths(pathsInfo, itemFolder, firstKey,fileType);
            ReplaceTopFolderKey(pathsInfo,firstKey);
            return pathsInfo;
        }

        private static void ReplaceTopFolderKey(DescendantsPathsInfo pathsInfo, string firstKey)
        {
            // ToList takes a snapshot because SetupPathInfos removes and adds keys while the loop
            // runs.
            foreach (var path in 
                     
                         pathsInfo.Where(path => path.Key.StartsWith(firstKey))
                             .ToList())
            {
                SetupPathInfos(pathsInfo, path, firstKey);
            }
        }

        private static void SetupPathInfos(DescendantsPathsInfo pathsInfo,
            KeyValuePair<string, List<string>> path, string firstKey)
        {
            if (pathsInfo.ContainsKey(path.Key))
            {
                var val = pathsInfo[path.Key];
                pathsInfo.Remove(path.Key);
                var newKey = GetNewKey(path.Key,firstKey);
                // TryAdd leaves any entry already stored under newKey untouched.
                pathsInfo.TryAdd(newKey,val);
            }
        }

        /// <summary>
        /// The start folder's own key becomes "*". Other keys lose the leading firstKey and its
        /// slash, so "Api/v1/x" gives "v1/x".
        /// </summary>
        private static string GetNewKey(string key,string firstKey)
        {
            if (key.Equals(firstKey))
            {
                return "*";
            }

            return key.ReplaceFirst(firstKey + "/", string.Empty);
        }

        /// <summary>
        /// Collects files of the given type under key. When a subfolder is met, the files gathered
        /// so far are inserted as a copy and the buffer is cleared before recursing. Each folder's
        /// files thus land under its own key, and the rest are inserted after the loop. Extensions
        /// are compared lowercased against a dot followed by the type's description.
        /// </summary>
        private void GetFilePaths(DescendantsPathsInfo pathsInfo, ProjectItemFolder folder, string key,
            FileType fileType)
        {
            var filePaths = new List<string>();
            
            foreach (ProjectItem item in folder.Members)
            {
                if (item is ProjectItemFile file && FilePath.GetExtension(file.Name).ToLower() ==
                    ("." + EnumProcessor.GetDescription(fileType)).ToLower())
                {
                    filePaths.Add(GetPath(file));
                }
                else if (item is ProjectItemFolder folder2)
                {
                    var copyList = new List<string>();
                    copyList.AddRange(filePaths);
                    pathsInfo.Insert(key, copyList);
                    filePaths.Clear();
                    // The child key appends the subfolder's valid name, for example "Api" + "/" +
                    // "v1".
                    var key2 = key +"/" + Common.MakeValidName(folder2.Name);
                    GetFilePaths(pathsInfo, folder2, key2,fileType);
                }
            }
            
            pathsInfo.Insert(key, filePaths);
        }

        /// <summary>
        /// Only rooted or cloud paths are made relative to Directory; blank and already-relative
        /// input comes back unchanged.
        /// </summary>
        public string GetRelativePath(string absolutePath)
        {
            if (string.IsNullOrWhiteSpace(absolutePath) || !IsPathRooted(absolutePath))
            {
                return absolutePath;
            }
            
            return Path.GetRelativePath(Directory, absolutePath);
        }

        /// <summary>
        /// Cloud paths count as rooted without consulting Path.IsPathRooted.
        /// </summary>
        private static bool IsPathRooted(string absolutePath)
        {
            if (CloudPath.IsCloudPath(absolutePath))
            {
                return true;
            }

            return Path.IsPathRooted(absolutePath);
        }

        /// <summary>
        /// Matches case-insensitively, because the flag passed is false.
        /// </summary>
        public ProjectItem FindItemForRelativePath(string relativePath)
        {
            return TopFolder.FindItem(relativePath, false);
        }

        /// <summary>
        /// Includes startAt itself and every descendant folder, as absolute paths.
        /// </summary>
        public string[] GetFolderPaths(ProjectItemFolder startAt = null)
        {
            startAt ??= TopFolder;
            return startAt.GetAllFolders(true).Select(GetPath).ToArray();
        }
        
        /// <summary>
        /// Keeps only folders with at least one API file at or below them: GetApisWithFolderName
        /// recurses, and Insert stores no empty lists.
        /// </summary>
        public string[] GetDeployableFolderPaths(ProjectItemFolder startAt = null)
        {
            startAt ??= TopFolder;
            return startAt.GetAllFolders(true).Where(folder => GetApisWithFolderName(folder, FileType.API).Count > 0).Select(GetPath)
                .ToArray();
        }

        public ProjectItem FindItem(string fullPath)
        {
            var relativePath = GetRelativePath(fullPath);
            // Case sensitivity is decided from the original full path, not from the relative one.
            return TopFolder.FindItem(relativePath, IsCaseSensitiveCloudPath(fullPath));
        }

        /// <summary>
        /// Local paths match case-sensitively. Cloud paths match case-sensitively only when their
        /// provider reports a case-sensitive file system; a missing provider or any exception falls
        /// back to case-insensitive.
        /// </summary>
        private bool IsCaseSensitiveCloudPath(string path)
        {
            if(!CloudPath.IsCloudPath(path)) 
                return true;

            try
            {
                var fsProvider = CloudPath.GetWebInfo(path)?.GetProvider();
                return fsProvider?.SupportsCaseSensitiveFileSystem ?? false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public ProjectItem FindItemWithPrefix(string prefix)
        {
            var relativePath = GetRelativePath(prefix);
            return TopFolder.FindItemWithPrefix(relativePath, IsCaseSensitiveCloudPath(prefix));
        }

        /// <summary>
        /// Recurses up Parent links. The project file item maps to Name, and a parentless folder
        /// maps to Directory, so the root's own name is never part of a path. For example, file
        /// b.txt in folder a under the root becomes Directory combined with a, then with b.txt.
        /// </summary>
        public string GetPath(ProjectItem item)
        {
            if (null == item) throw new ArgumentNullException(nameof(item));

            if (item == ProjectFile) return Name;
            if (item is ProjectItemFolder && item.Parent == null) return Directory;

            return FilePath.Combine(((null == item.Parent) ? Directory : GetPath(item.Parent)), item.Name);
        }

        /// <summary>
        /// With no item, or an item that has no parent, the walk starts at TopFolder and also maps
        /// Name to ProjectFile; otherwise it starts at the item itself. Keys compare
        /// case-insensitively, and the first item added for a path wins.
        /// </summary>
        public Dictionary<string, ProjectItem> GetPathItems(ProjectItem item = null, bool filesOnly = false)
        {
            ProjectItem parent = (null == item?.Parent) ? TopFolder : item;

            var items = new Dictionary<string, ProjectItem>(JaldaLinContext.Comparers.CaseInsensitiveComparer);
            if (null == item?.Parent)
            {
                var name = Name;
                if (!items.ContainsKey(name))
                    items.Add(name, ProjectFile);
            }

            GetPathItems(items, parent, filesOnly);
            return items;
        }

        public Dictionary<string, ProjectItem> GetPathItems(ProjectItem[] items, bool filesOnly = false)
        {
            var projectItems = new Dictionary<string, ProjectItem>(JaldaLinContext.Comparers.CaseInsensitiveComparer);

            foreach (var item in items)
            {
                GetPathItems(projectItems, item, filesOnly);
            }

            return projectItems;
        }

        /// <summary>
        /// Adds the item, skipping folders when filesOnly is set, then recurses into folder
        /// members. A parentless project-file item also registers Name.
        /// </summary>
        private void GetPathItems(Dictionary<string, ProjectItem> items, ProjectItem item, bool filesOnly = false)
        {
            if (!filesOnly || item is ProjectItemFile)
            {
                var path = GetPath(item);
                if (!items.ContainsKey(path))
                    items.Add(path, item);
            }

            if (item.Parent == null && item.IsProjectFile)
            {
                var name = Name;
                if (!items.ContainsKey(name))
                    items.Add(name, ProjectFile);
            }

            if (!(item is ProjectItemFolder folder))
                return;

            // Members are copied with ToList before recursing.
            foreach (var member in folder.Members.ToList())
            {
                GetPathItems(items, member, filesOnly);
            }
        }

        /// <summary>
        /// Returns sourceName unchanged if it is free. Otherwise it prefixes "Copy of " and appends
        /// a counter before the extension: with "a.txt" taken, the tries are "Copy of a.txt", then
        /// "Copy of a1.txt", "Copy of a2.txt". Folders keep the whole name, with no extension
        /// split.
        /// </summary>
        public string GetUniqueName(ProjectItemFolder folder, string sourceName, bool isFolder = false)
        {
            if (!folder.Contains(sourceName))
            {
                return sourceName;
            }

            // A name that already starts with "Copy of" gets no second prefix.
            var baseName = (sourceName.StartsWith(STR_CopyOf) ? "" : STR_CopyOf + " ") +
                           (isFolder ? sourceName : FilePath.GetFileNameWithoutExtension(sourceName));
            var extension = isFolder ? string.Empty : FilePath.GetExtension(sourceName);
            var n = 1;

            var name = baseName + extension;
            while (folder.Contains(name))
            {
                name = baseName + n++ + extension;
            }

            return name;
        }

        /// <summary>
        /// Deserializes first, then sets ExpandableFileTypes, ProjectFile and Name. Setting Name
        /// renames the root folder and may fill CatalogName. Directory only exists once Name is
        /// set, so ProjectPath is assigned last.
        /// </summary>
        public static Project Load(string filePath, FileType[] expandableFileTypes = null,
            IFileContext? context = null)
        {
            expandableFileTypes ??= [];
            var project = new ProjectPersister().LoadXmlFromFile(filePath, context);
            project.ExpandableFileTypes = expandableFileTypes;
            project.ProjectFile = new ProjectItemFile(FilePath.GetFileName(filePath));
            project.Name = filePath;
            project.RegressionProperties.ProjectPath = project.Directory;
            return project;
        }
        
        /// <summary>
        /// Performs the same steps as Load after awaiting the asynchronous read.
        /// </summary>
        public static async Task<Project> LoadAsync(string filePath, FileType[] expandableFileTypes = null,
            IFileContext context = null)
        {
            expandableFileTypes ??= [];
            var project = await new ProjectPersister().LoadXmlFromFileAsync(filePath, context);
            project.ExpandableFileTypes = expandableFileTypes;
            project.ProjectFile = new ProjectItemFile(FilePath.GetFileName(filePath));
            project.Name = filePath;
            project.RegressionProperties.ProjectPath = project.Directory;
             
            return project;
        }

        /// <summary>
        /// Writes back to the path held in Name.
        /// </summary>
        public void Save()
        {
            SaveAs(Name);
        }

        public void SaveAs(string filePath)
        {
            new ProjectPersister().SaveXmlToFile(this, filePath);
        }

        /// <summary>
        /// Detaches the item from its parent by name; an item with no parent is left as it is.
        /// </summary>
        public void RemoveItem(ProjectItem item)
        {
            item.Parent?.RemoveMember(item.Name);
        }

        /// <summary>
        /// Raises Progress only when a handler is attached.
        /// </summary>
        public void FireNotificationEvent(string message)
        {
            Progress?.Invoke(new RepairPathEventArgs(message));
        }

        [XmlIgnore]
        public FileType[] ExpandableFileTypes { get; set; } = [];

        public List<string> OpenFiles { get; } = new List<string>();

        /// <summary>
        /// Lists direct files first, then, if recursive, the files of each subfolder depth-first;
        /// the result is materialized as an array.
        /// </summary>
        public IEnumerable<ProjectItemFile> GetFileItems(ProjectItemFolder startAt, bool recursive = false)
        {
            var files = startAt.Members.OfType<ProjectItemFile>();
            if (recursive)
                files = files.Concat(startAt.Members.OfType<ProjectItemFolder>()
                    .SelectMany(item => GetFileItems(item, true)));

            return files.ToArray();
        }

        /// <summary>
        /// Version this code expects; it is a public static field, not a constant.
        /// </summary>
        public static string CurrentVerion = "1.3";
    }
}
