/*
 * Folder node of the project tree. It owns an ordered, name-keyed member list and keeps each
 * member's Parent in step with membership through AddMember and RemoveMember. Lookups split a
 * relative path on either slash kind and walk down one segment per level. At each level the
 * segment is checked against the folder's own name before its members. Other helpers gather
 * folders, or files by extension, recursively. VcItemFolder adds a server path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Core.Versioning;

namespace Selmerel.Versioning
{
    public class ProjectItemFolder : ProjectItem
    {
        public bool IsExpanded { get; set; }

        /// <summary>
        /// True if this folder or any descendant is checked out; the search stops at the first hit.
        /// </summary>
        public override bool IsThisOrDescendentCheckedOut
        {
            get
            {
                if (IsCheckedOut) return true;
                foreach (ProjectItem item in Members)
                    if (item.IsThisOrDescendentCheckedOut) return true;

                return false;
            }
        }

        public ProjectItemList Members { get; } = new ProjectItemList();

        public bool Contains(string name) => Members.Contains(name);

        /// <summary>
        /// Parent is set before the item is added, so the member's path resolves through this
        /// folder.
        /// </summary>
        public void AddMember(ProjectItem item)
        {
            item.Parent = this;
            Members.Add(item);
        }

        /// <summary>
        /// Clears the removed member's Parent; an unknown name is ignored.
        /// </summary>
        public void RemoveMember(string name)
        {
            var index = Members.IndexOf(name);
            if (index >= 0)
            {
                Members[index].Parent = null;
                Members.RemoveAt(index);
            }
        }

        /// <summary>
        /// Searches all descendants depth-first. "*" matches every file; otherwise the name ending
        /// is compared case-insensitively, so ".xml" matches "A.XML".
        /// </summary>
        public IEnumerable<ProjectItemFile> FindFilesForExtension(string extension)
        {
            var files = new List<ProjectItemFile>();
            FindFilesForExtension(files, Members, extension);
            return files;
        }

        private void FindFilesForExtension(List<ProjectItemFile> list, ProjectItemList members, string extension)
        {
            foreach (ProjectItem item in members)
            {
                if (item is ProjectItemFolder folder)
                {
                    FindFilesForExtension(list, folder.Members, extension);
                    continue;
                }

                if (item is ProjectItemFile file)
                {
                    if (file.Name.EndsWith(extension, JaldaLinContext.Comparers.CaseInsensitiveStringComparison) || extension == "*")
                    {
                        list.Add(file);
                    }
                }
            }
        }

        public void ExcludeFromProject(ProjectItem item)
        {
            RemoveMember(item.Name);
        }

        /// <summary>
        /// A null path gives null. Empty segments from doubled or trailing slashes are dropped, so
        /// "a//b/" becomes ["a","b"].
        /// </summary>
        public ProjectItem FindItem(string relativePath, bool isCaseSensativeMatch)
        {
            var token = relativePath?.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
            return FindItem(token, isCaseSensativeMatch);
        }
        
        public ProjectItem FindItemWithPrefix(string prefix, bool isCaseSensativeMatch)
        {
            var token = prefix?.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
            return FindItemWithPrefix(token, isCaseSensativeMatch);
        }

        /// <summary>
        /// Looks only at direct members, using exact case-sensitive name equality.
        /// </summary>
        public ProjectItem FindChildItem(string name)
        {
            foreach (ProjectItem item in Members)
            {
                if (item.Name == name)
                    return item;
            }

            return null;
        }

        /// <summary>
        /// Returns this folder when its name matches the last token. Because this own-name test
        /// runs at every level before the members are checked, a last segment that repeats the
        /// current folder's name returns that folder. Otherwise the first member matching the
        /// current token is used. A file, or a match on the last token, is returned even if tokens
        /// remain, so "f.txt/extra" yields f.txt. A folder match recurses with the next token.
        /// </summary>
        private ProjectItem FindItem(string[] token, bool isCaseSensativeMatch, int startAt = 0)
        {
            if (token == null || startAt >= token.Length) 
                return null;

            var comparer = isCaseSensativeMatch ?
                JaldaLinContext.Comparers.CaseSensitiveComparer : JaldaLinContext.Comparers.CaseInsensitiveComparer;

            if (comparer.Compare(Name, token[startAt]) == 0 && startAt + 1 == token.Length)
                return this;

            foreach (ProjectItem item in Members)
            {
                if (comparer.Compare(item.Name, token[startAt]) == 0)
                {
                    if (item is ProjectItemFile || startAt + 1 == token.Length)
                    {
                        return item;
                    }

                    return ((ProjectItemFolder) item).FindItem(token, isCaseSensativeMatch, startAt + 1);
                }
            }

            return null;
        }

        /// <summary>
        /// Same walk as FindItem, except that at this level members match when their name starts
        /// with the token; deeper levels continue through FindItem with whole names.
        /// </summary>
        private ProjectItem FindItemWithPrefix(string[] token, bool isCaseSensativeMatch, int startAt = 0)
        {
            if (token == null || startAt >= token.Length) 
                return null;
            
            var comparer = isCaseSensativeMatch ?
                JaldaLinContext.Comparers.CaseSensitiveComparer : JaldaLinContext.Comparers.CaseInsensitiveComparer;

            if (comparer.Compare(Name, token[startAt]) == 0 && startAt + 1 == token.Length)
                return this;

            foreach (ProjectItem item in Members)
            {
                // This prefix test follows the case flag, and only the first member that matches is
                // followed.
                if (item.Name.StartsWith(token[startAt], isCaseSensativeMatch ? StringComparison.Ordinal : JaldaLinContext.Comparers.CaseInsensitiveStringComparison))
                {
                    if (item is ProjectItemFile || startAt + 1 == token.Length)
                    {
                        return item;
                    }

                    return ((ProjectItemFolder) item).FindItem(token, isCaseSensativeMatch, startAt + 1);
                }
            }

            return null;
        }

        /// <summary>
        /// Always puts this folder first. With recursive false it adds only direct subfolders;
        /// otherwise it adds all descendants depth-first, each parent before its children.
        /// </summary>
        public ProjectItemFolder[] GetAllFolders(bool recursive = false)
        {
            var folders = new List<ProjectItemFolder>();
            AddDescendentFolders(folders, recursive);
            return folders.ToArray();
        }

        public void AddDescendentFolders(List<ProjectItemFolder> folders, bool recursive = false)
        {
            folders.Add(this);
            foreach (ProjectItem item in Members)
            {
                if (item is ProjectItemFolder)
                {
                    var folder = item as ProjectItemFolder;
                    if (recursive)
                        folder.AddDescendentFolders(folders, true);
                    else
                    {
                        folders.Add(folder);
                    }
                }
            }

        }

    }

    /// <summary>
    /// A folder that also records a server path.
    /// </summary>
    public class VcItemFolder : ProjectItemFolder
    {
        public string ServerPath { get; set; }
    }
}
