/*
 * Wraps one file location as three linked strings: the path as given, a UNC form used for every
 * check and for display, and a link relative to a reference folder. It also offers many static
 * file helpers that ask CloudPath whether a path is a cloud path, hand it to CloudPath if so, and
 * otherwise call System.IO. Relative and absolute forms are converted through UriPath:
 * SetRelativePath stores the link, and GetAbsolutePath and SetAbsolutePath resolve it again,
 * searching folders when the file has moved. Server/client conversion flips a private flag so each
 * direction is applied once. Writes and opens pass through wrappers that raise before and after
 * events on the shared event manager.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Selmerel.Core.Files;
using Selmerel.DataContracts.Files;
using Selmerel.Events;
using Selmerel.Events.FileEvents;
using static Selmerel.Localization.Localizable;
using Newtonsoft.Json;

namespace Selmerel.Core
{
  [Serializable]
  public class FilePath
  {
    #region Ctors

    /// <summary>
    /// XmlSerializer needs a public parameterless constructor; it leaves both path fields as empty
    /// strings and RelativePath null.
    /// </summary>
    public FilePath()
    {
    }

    /// <summary>
    /// Copies the other instance's location. When the other has no relative link, one is built
    /// against the current project path instead.
    /// </summary>
    public FilePath(FilePath other)
    {
      // Reads through the getter, so when other has no separate UNC form this stores other.Path as
      // an explicit UNC value.
      UncPath = other.UncPath;
      Path = other.Path;
     
      if (string.IsNullOrEmpty(other.RelativePath))
      {
        // Must run after UncPath is copied, because the link is derived from it. A null project
        // controller passes null, which leaves RelativePath null.
        SetRelativePath(JaldaLinContext.Client.ProjectController?.CurrentProjectPath);
      }
      else
      {
        RelativePath = other.RelativePath;
      }
    }

    /// <summary>
    /// Stores both strings as given, without checking that they agree, then derives the UNC form
    /// from filePath alone.
    /// </summary>
    public FilePath(string filePath, string relativePath)
    {
      Path = filePath;
      RelativePath = relativePath;

      UpdateUncPath();
    }

    /// <summary>
    /// With updateUncPath false the UNC field stays empty, so UncPath reads back as Path until
    /// UpdateUncPath is called.
    /// </summary>
    public FilePath(string filePath, bool updateUncPath = true)
    {
      SetPath(filePath, updateUncPath);
    }

    #endregion

    /// <summary>
    /// True after ToServer has rewritten the path and until ToClient reverses it. It keeps either
    /// conversion from being applied twice in a row.
    /// </summary>
    private bool _isServer;
    private string _path = string.Empty;
    /// <summary>
    /// Empty means no separate UNC form; the UncPath getter then falls back to Path.
    /// </summary>
    private string _uncPath = string.Empty;

    public string Path
    {
      get { return _path; }
      set { _path = value; }
    }

    public string UncPath
    {
      // The fallback gives callers a usable location even when no mapped-drive conversion was
      // done. For example, Path "C:\a.txt" with an empty field reads as "C:\a.txt".
      get { return string.IsNullOrEmpty(_uncPath) ? Path : _uncPath; }
      set { _uncPath = value; }
    }

    /// <summary>
    /// Link from a reference folder to the file, as produced by UriPath.MakeRelativeUri in
    /// SetRelativePath. It is null when either side was blank.
    /// </summary>
    public string RelativePath { get; set; }

    /// <summary>
    /// Set by SetAbsolutePath from its repository argument.
    /// </summary>
    public string RepositoryPath { get; set; }

    /// <summary>
    /// When set, GetAbsolutePath also accepts a resolved relative location that exists inside this
    /// archive. It is left out of XML and JSON output.
    /// </summary>
    [XmlIgnore, JsonIgnore]
    public IArchive Archive { get; set; }

    /// <summary>
    /// Only a drive-letter path on a fixed drive counts. UNC paths, cloud paths and mapped network
    /// drives give false.
    /// </summary>
    public bool IsLocalPath => IsLocalDrive(this.UncPath);

    /// <summary>
    /// Checks only the shape: a letter first and a colon at index 1. For example, "D:\x" passes
    /// while "\\srv\x" and "1:" fail. It does not check that the drive exists.
    /// </summary>
    private static bool IsValidDriveFormat(string filePath)
    {
      return !string.IsNullOrEmpty(filePath) && char.IsLetter(filePath[0]) && filePath.IndexOf(':') == 1;
    }

    /// <summary>
    /// A bad format yields null drive info, and a lifted comparison with null is false, so this
    /// returns false instead of throwing.
    /// </summary>
    public static bool IsLocalDrive(string filePath)
    {
      var driveInfo = GetDriveInfo(filePath);
      return driveInfo?.DriveType == DriveType.Fixed;
    }

    public static bool IsMappedNetworkDrive(string filePath)
    {
      var driveInfo = GetDriveInfo(filePath);
      return driveInfo?.DriveType == DriveType.Network;
    }

    /// <summary>
    /// Passes only the first two characters to DriveInfo, for example "D:" from "D:\data\a.txt".
    /// </summary>
    private static DriveInfo? GetDriveInfo(string filePath)
    {
      if (!IsValidDriveFormat(filePath))
      {
        return null;
      }
      return new DriveInfo(filePath[..2]);
    }

    /// <summary>
    /// Purely textual: it touches neither the network nor the disk.
    /// </summary>
    public static bool IsUncPath(string unc)
    {
      // The length test runs on the trimmed text, so "  \\ " is rejected here.
      if (string.IsNullOrEmpty(unc) || unc.Trim().Length <= 2)
      {
        return false;
      }

      unc = unc.Trim();

      if (unc[..2] != @"\\")
      {
        return false;
      }

      // Strips every double-backslash pair and then needs at least two backslash-separated parts.
      // For example, "\\srv\share" becomes "srv\share", which has two parts, so it is true.
      // "\\srv" becomes "srv", which has one part, so it is false.
      unc = unc.Replace(@"\\", "");
      return unc.Split('\\').Length >= 2;
    }

    /// <summary>
    /// Textual test: ":\" anywhere or a leading "\\" qualifies. "C:/x" with forward slashes does
    /// not.
    /// </summary>
    public static bool IsWindowsPath(string path)
    {
      if (string.IsNullOrWhiteSpace(path))
        return false;

      return path.Contains(@":\") || path.StartsWith(@"\\");
    }

    /// <summary>
    /// Any path starting with '/' counts, so every Unix-style absolute path is treated as a Mac
    /// path here.
    /// </summary>
    public static bool IsMacPath(string path)
    {
      if (string.IsNullOrWhiteSpace(path))
        return false;

      return path.StartsWith("/") || path.Contains("/Volumes/");
    }

    public static char DirectorySeparatorChar => System.IO.Path.DirectorySeparatorChar;

    /// <summary>
    /// This is the separator between entries of a path list (';' on Windows), not the separator
    /// between folders.
    /// </summary>
    public static char PathSeparator => System.IO.Path.PathSeparator;

    #region instance methods

    /// <summary>
    /// Checks UncPath, not Path. Any exception, including one from a cloud lookup, becomes false
    /// unless the caller asks for it to be rethrown; throw; keeps the original stack trace.
    /// </summary>
    public bool FileExists(bool throwExceptionOnError = false)
    {
      if (string.IsNullOrEmpty(UncPath))
        return false;

      try
      {
        return FileExists(UncPath);
      }
      catch (Exception)
      {
        if (throwExceptionOnError)
          throw;

        return false;
      }
    }

    /// <summary>
    /// Tests the folder that contains UncPath, not UncPath itself. For example, for
    /// "\\srv\share\a.txt" it checks "\\srv\share".
    /// </summary>
    public bool DirectoryExists(bool throwExceptionOnError = false)
    {
      if (string.IsNullOrEmpty(UncPath))
        return false;

      try
      {
        return DirectoryExists(System.IO.Path.GetDirectoryName(UncPath));
      }
      catch (Exception)
      {
        if (throwExceptionOnError)
          throw;

        return false;
      }
    }

    /// <summary>
    /// Static form of the instance check, with an explicit context for cloud lookups. Empty input
    /// and exceptions are handled in the same way.
    /// </summary>
    public static bool IsFileExists(string path, IFileContext context, bool throwExceptionOnError = false)
    {
      if (string.IsNullOrEmpty(path))
        return false;

      try
      {
        return FileExists(path, context);
      }
      catch (Exception)
      {
        if (throwExceptionOnError)
          throw;

        return false;
      }
    }

    /// <summary>
    /// Same pattern as IsFileExists, but for folders.
    /// </summary>
    public static bool IsDirectoryExists(string path, IFileContext context, bool throwExceptionOnError = false)
    {
      if (string.IsNullOrEmpty(path))
        return false;

      try
      {
        return DirectoryExists(path, context);
      }
      catch (Exception)
      {
        if (throwExceptionOnError)
          throw;

        return false;
      }
    }

    public void SetRelativePath(string referencePath)
    {
      // if the reference path doesn't exist, get out of here

      if (string.IsNullOrWhiteSpace(referencePath) || string.IsNullOrWhiteSpace(UncPath))
      {
        // Blank input on either side clears the link, so an older value is never left behind.
        this.RelativePath = null;
        return;
      }

      var uriFilePath = new UriPath(UncPath);
      var uriReferencePath = new UriPath(referencePath);
      // Both ends are wrapped in UriPath and the reference builds the link to the file; the
      // reference is used exactly as passed.
      this.RelativePath = uriReferencePath.MakeRelativeUri(uriFilePath).ToString();
    }

    /// <summary>
    /// Static version that changes no instance. A path that is neither rooted nor a cloud path is
    /// taken as relative already and is returned unchanged.
    /// </summary>
    public static string GetRelativePath(string absolutePath, string referencePath)
    {
      if (string.IsNullOrWhiteSpace(referencePath) || string.IsNullOrWhiteSpace(absolutePath))
        return null;

      if (!IsPathRooted(absolutePath))
        return absolutePath;

      var uriFilePath = new UriPath(absolutePath);
      var uriReferencePath = new UriPath(referencePath);

      return uriReferencePath.MakeRelativeUri(uriFilePath).ToString();
    }

    /// <summary>
    /// Splits on the platform folder separator and compares segments case-insensitively from the
    /// start until the first mismatch. For example, "C:\a\b\x.txt" and "c:\A\c" share two segments,
    /// giving "c:\A\". The casing comes from the shorter array, and a trailing separator is added.
    /// Null input throws at Split.
    /// </summary>
    public static string GetCommonRootDirectory(string path1, string path2)
    {
      var sepChar = DirectorySeparatorChar;

      var segments1 = path1.Split(sepChar);
      var segments2 = path2.Split(sepChar);

      // We have to operate on the shorter array
      var shortestArray = segments1.Length > segments2.Length ? segments2 : segments1;
      // With equal lengths, the shorter is segments1 and the longer is segments2, so the two never
      // refer to the same array.
      var longestArray = shortestArray == segments1 ? segments2 : segments1;

      int commonLength;
      for (commonLength = 0; commonLength < shortestArray.Length; commonLength++)
      {
        if (!shortestArray[commonLength]
              .Equals(longestArray[commonLength], JaldaLinContext.Comparers.CaseInsensitiveStringComparison))
        {
          break;
        }
      }

      var common = shortestArray.Take(commonLength).ToArray();
      var result = string.Join(sepChar.ToString(), common);
      // An empty join, or one equal to "CP:" ignoring case, counts as no common root and gives an
      // empty string.
      if (string.IsNullOrEmpty(result) || result.ToUpper().Equals("CP:"))
      {
        return string.Empty;
      }

      return $"{result}{sepChar}";
    }

    /// <summary>
    /// Tries to point this instance at where the file really is, seen from referencePath. It
    /// returns true only when the stored location was changed here. The order is: the resolved
    /// relative location, then a same-name search if a search path is given, then the same file
    /// name placed directly in the reference folder.
    /// </summary>
    public bool SetAbsolutePath(string referencePath, string repository, string searchPathIfNotFound = null, IFileContext context = null)
    {
      // A context that offers an archive slot left null never counts as repository use.
      bool usingRepository = IsUsingRepository(repository, context);
      RepositoryPath = repository;

      // This call may already rewrite UncPath to the resolved relative location.
      string absolutePath = GetAbsolutePath(referencePath, context);
      if (absolutePath == null) return false;

      // When using repository, returns false to leave the original *.json file path untouched if the file is not found
      if (usingRepository) return false;

      if (FileExists(absolutePath, context))
      {
        // Found at the resolved location, so it is adopted as Path and the UNC form is refreshed
        // from it.
        SetPath(absolutePath, true);
      }
      else if (!string.IsNullOrWhiteSpace(searchPathIfNotFound))
      {
        // If a file does not exist in reference path, then search in the given search path (if provided)
        var directory = GetDirectoryName(referencePath);
        // The name comes from the current UncPath, which GetAbsolutePath may just have changed. It
        // is looked for under the reference's folder, for example "C:\proj" for "C:\proj\p.json".
        var fileName = GetFileName(this.UncPath);
        if (directory == null || fileName == null) return false;

        // The search is recursive. The caller's search path is tried only when the reference
        // folder tree has no match.
        var files = GetFiles(directory, fileName, SearchOption.AllDirectories);
        if (files.Length == 0)
        {
          files = GetFiles(searchPathIfNotFound, fileName, SearchOption.AllDirectories);
        }

        // With several matches, the one whose folder shares the longest tail with the current
        // folder wins.
        var correctPath = GetBestPath(this.UncPath, files);

        // An unchanged location means nothing is reported, so the result is false.
        if (correctPath == this.UncPath) return false;
        SetPath(correctPath, true);
      }
      else // set absolute path to the reference path if file is not found
      {
        var directory = GetDirectoryName(referencePath);
        var fileName = GetFileName(this.UncPath);
        if (directory == null || fileName == null) return false;
        // Places the file directly beside the reference. For example, UncPath "D:\old\a.txt" with
        // reference "C:\proj\p.json" becomes "C:\proj\a.txt".
        var fileFullPath = Combine(directory, fileName);
        if (fileFullPath == this.UncPath) return false;
        // Only the UNC field is replaced and Path keeps its old value; because the field is now
        // non-empty, the getter returns the new location.
        this.UncPath = fileFullPath;
      }
      return true;
    }

    private static bool IsUsingRepository(string repositoryPath, IFileContext context)
    {
      // The pattern matches only an IHasArchive whose Archive is null. Any other context,
      // including null, passes, so the result then depends only on repository being non-blank.
      return context is not IHasArchive { Archive: null } && !string.IsNullOrWhiteSpace(repositoryPath);
    }

    /// <summary>
    /// Returns the best known absolute location. As a side effect, it replaces UncPath when
    /// RelativePath resolved against the reference points to a file that exists on disk, in the
    /// cloud or in Archive. Otherwise the current UncPath (or Path) is returned even if it does not
    /// exist.
    /// </summary>
    public string GetAbsolutePath(string referencePath, IFileContext context = null)
    {
      bool IsFileThere(UriPath uri)
      {
        // The archive is checked first, so an entry found there counts even when nothing exists on
        // disk.
        return (Archive != null && Archive.DoesFileExist(uri.LocalPath)) ||
               FileExists(uri.LocalPath, context);
      }

      if (CloudPath.IsCloudPath(referencePath))
      {
        // A cloud reference returns Path as it stands, without resolving or changing RelativePath.
        return Path;
      }

      // Null needs a blank reference, or both RelativePath and Path blank.
      if (string.IsNullOrWhiteSpace(referencePath) || (string.IsNullOrWhiteSpace(RelativePath) && 
                                                       string.IsNullOrWhiteSpace(Path)))
      {
        return null;
      }

      if (!string.IsNullOrWhiteSpace(RelativePath))
      {
        var reference = new UriPath(referencePath);
        // Resolves RelativePath against the reference; its LocalPath is the form that gets checked
        // and stored.
        var relative = new UriPath(reference, RelativePath);

        if (!string.IsNullOrEmpty(relative.LocalPath) && IsFileThere(relative))
        {
          // Goes through the UncPath setter only, so Path is left as it was.
          UncPath = relative.LocalPath;
        }
      }

      return UncPath;
    }

    /// <summary>
    /// Null or empty input gives null. A single match is applied to this instance with SetPath as
    /// well as returned.
    /// </summary>
    private string GetBestPath(string referencePath, string[] files)
    {
      if (files == null || files.Length == 0) return null;
      if (files.Length == 1)
      {
        SetPath(files[0], true);
        return files[0];
      }

      var refDirectory = GetDirectoryName(referencePath);
      int correctFileIndex = -1;
      // Scores start at -1 and are replaced only by strictly larger ones, so the first of equal
      // scores wins. Because a mismatch at the last character also scores -1, every file may fail
      // to beat the start; the first file is then used.
      int maxMatchingCharCount = -1;
      for (int i = 0; i < files.Length; i++)
      {
        var directory = GetDirectoryName(files[i]);
        int matchingCharCount = GetBackwardMatchingCharacterCount(refDirectory, directory);
        if (matchingCharCount > maxMatchingCharCount)
        {
          maxMatchingCharCount = matchingCharCount;
          correctFileIndex = i;
        }
      }

      if (correctFileIndex >= 0) return files[correctFileIndex];
      return files[0];
    }

    /// <summary>
    /// Compares the two folder strings from their last character backwards, ignoring case. At the
    /// first mismatch at reverse position i it returns i - 1; if one is a suffix of the other it
    /// returns the shorter length. For example, "C:\proj\data" against "D:\old\data" matches
    /// "\data" and fails at i = 5, giving 4.
    /// </summary>
    private int GetBackwardMatchingCharacterCount(string refDirectory, string directory)
    {
      char[] backwardsRefDirectory = refDirectory.Reverse().ToArray();
      char[] backwardsDirectory = directory.Reverse().ToArray();
      for (int i = 0; i < backwardsRefDirectory.Length && i < backwardsDirectory.Length; i++)
      {
        if (char.ToUpper(backwardsRefDirectory[i]) !=
            char.ToUpper(backwardsDirectory[i]))
        {
          return i - 1;
        }
      }

      return Math.Min(backwardsRefDirectory.Length, backwardsDirectory.Length);
    }

    /// <summary>
    /// Blank or null input clears the UNC field. With updateUnc false, any earlier UNC value is
    /// kept and still overrides the new Path in the UncPath getter.
    /// </summary>
    public void SetPath(string filePath, bool updateUnc = true)
    {
      Path = filePath;

      if (string.IsNullOrWhiteSpace(Path))
      {
        UncPath = string.Empty;
        return;
      }
      if (updateUnc)
      {
        UpdateUncPath();
      }
    }

    public void UpdateUncPath()
    {
      // Only mapped network drive letters are rewritten. Local, UNC and cloud paths are copied as
      // they are, so UncPath equals Path unless the drive is a network mapping.
      UncPath = IsMappedNetworkDrive(Path) ? ConvertMappedPathToUnc(Path) : Path;
    }

    public static string ConvertMappedPathToUnc(string filePath)
    {
      return MappedDriveResolver.ConvertMappedPathToUnc(filePath);
    }

    /// <summary>
    /// Uses UncPath, so string output shows the network form when one is set.
    /// </summary>
    public override string ToString()
    {
      return UncPath;
    }

    #endregion instance methods

    #region static methods

    public static void CreateDirectory(string directory, UserInfo permittedUser, IFileContext context = null)
    {
    }

    /// <summary>
    /// Ensures ancestors first by recursing on the parent, then creates this folder. Recursion
    /// stops at an existing folder, at an empty parent above the root, or at the first cloud path,
    /// which CloudPath creates in one call.
    /// </summary>
    public static void CreateDirectory(string directory, IFileContext context)
		{
			if (string.IsNullOrEmpty(directory) || DirectoryExists(directory, context))
			{
				return;
			}

			if (CloudPath.IsCloudPath(directory))
			{
				CreateCloudDirectory(directory, context);
        return;
			}

			CreateDirectory(GetDirectoryName(directory), context);
			System.IO.Directory.CreateDirectory(directory);
		}

    /// <summary>
    /// Async form of the recursive create, with the same stopping rules.
    /// </summary>
    public static async Task CreateDirectoryAsync(string directory, IFileContext context)
    {
      if (string.IsNullOrEmpty(directory) || await DirectoryExistsAsync(directory, context))
      {
        return;
      }

      if (CloudPath.IsCloudPath(directory))
      {
        await CreateCloudDirectoryAsync(directory, context);
        return;
      }

      await CreateDirectoryAsync(GetDirectoryName(directory), context);
      System.IO.Directory.CreateDirectory(directory);
    }

    private static string[] SplitPath(string path)
    {
      // Splits on the list separator and on both slash kinds and drops empty parts, so
      // "\\srv\share\" and "/srv/share" both give ["srv", "share"].
      return path.Split(new[] { PathSeparator, '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
    }

    public static void CreateCloudDirectory(string directory, IFileContext context = null)
    {
      CloudPath.CreateDirectory(directory, context);
		}

    public static async Task CreateCloudDirectoryAsync(string directory, IFileContext context = null)
    {
      await CloudPath.CreateDirectoryAsync(directory, context);
    }

    /// <summary>
    /// Compares component lists, so separator style and doubled or trailing separators do not
    /// matter. The ancestry test itself is ObjectPath.IsAncestorOf, with path1 as the candidate
    /// ancestor.
    /// </summary>
    public static bool IsSelfOrAncestor(string path1, string path2)
    {
      var path1Components = new ObjectPath(SplitPath(path1));
      var path2Components = new ObjectPath(SplitPath(path2));

      return ObjectPath.IsAncestorOf(path1Components, path2Components);
    }

    /// <summary>
    /// Deletes files only; folders, including now-empty subfolders in recursive mode, remain. Each
    /// file goes through DeleteFile, so cloud files are handled per file.
    /// </summary>
    public static void DeleteDirectoryContents(string path, bool recursive = false)
    {
	    foreach (var f in GetFiles(path, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
	    {
		    DeleteFile(f);
	    }
    }

    /// <summary>
    /// Recursively copies files and subfolders. Any failure, including the index error from an
    /// empty destination, is wrapped in CPException so callers see one exception type.
    /// </summary>
    public static void CopyDirectory(string source, string destination)
    {
      try
      {
        // A trailing separator is ensured so names can be appended by plain concatenation, for
        // example "D:\out" + "a.txt" becomes "D:\out\a.txt".
        if (destination[^1] != DirectorySeparatorChar)
        {
          destination += DirectorySeparatorChar;
        }

        if (!DirectoryExists(destination))
        {
          CreateDirectory(destination);
        }

        // Entries are listed with System.IO directly, so the source is read from the local file
        // system.
        var entries = Directory.GetFileSystemEntries(source);

        foreach (var entry in entries)
        {
          if (DirectoryExists(entry))
          {
            CopyDirectory(entry, destination + GetFileName(entry));
          }
          else
          {
            // Three arguments bind to the three-parameter Copy overload, a plain System.IO copy
            // that overwrites.
            Copy(entry, destination + GetFileName(entry), true);
          }
        }
      }
      catch (Exception ex)
      {
        throw new CPException(ex);
      }
    }

    public static string GetChecksum(string filePath)
    {
      using (var bufferedStream = new BufferedStream(OpenWrite(filePath), 1200000))
      {
        var sha = new System.Security.Cryptography.SHA256Managed();
        byte[] checksum = sha.ComputeHash(bufferedStream);
        // The SHA-256 result becomes 64 uppercase hex characters once BitConverter's dashes are
        // removed.
        return BitConverter.ToString(checksum).Replace("-", String.Empty);
      }
    }

    /// <summary>
    /// Every part is substituted in place, which also changes the caller's array when one is passed
    /// directly. Only the first part decides between cloud and local combining, and an empty array
    /// throws at paths[0].
    /// </summary>
    public static string Combine(params string[] paths)
    {
      for (var i = 0; i < paths.Length; i++)
      {
        paths[i] = CloudPath.SubstitutePath(paths[i]);
      }

      if (CloudPath.IsCloudPath(paths[0]))
      {
        return CloudPath.Combine(paths);
      }

      return System.IO.Path.Combine(paths);
    }

    /// <summary>
    /// Either argument being a cloud path selects cloud combining, and this check runs before
    /// substitution. An empty second part returns the substituted first part.
    /// </summary>
    public static string Combine(string path1, string path2)
    {
      if (CloudPath.IsCloudPath(path1) || CloudPath.IsCloudPath(path2))
      {
        return CloudPath.Combine(path1, path2);
      }

      path1 = CloudPath.SubstitutePath(path1);

      if (String.IsNullOrEmpty(path2))
        return path1;

      path2 = CloudPath.SubstitutePath(path2);
      return System.IO.Path.Combine(path1, path2);
    }

    public static string GetExtension(string path)
    {
      path = CloudPath.SubstitutePath(path);
      return System.IO.Path.GetExtension(path);
    }
    /// <summary>
    /// Strips the leading dot, for example ".json" becomes "json". An empty result from
    /// GetExtension is returned as it is.
    /// </summary>
    public static string GetExtensionWithoutDot(string path)
    {
      path = CloudPath.SubstitutePath(path);
      var extension = System.IO.Path.GetExtension(path);
      if (string.IsNullOrEmpty(extension))
      {
        return extension;
      }
      return extension.Substring(1);
    }

    /// <summary>
    /// Lists only the top level of a local folder. Extensions keep their dot and are de-duplicated
    /// case-sensitively, so ".TXT" and ".txt" both appear, in no defined order.
    /// </summary>
    public static string[] GetExtensionsInDirectory(string directoryPath)
    {
      var allFilesPath = Directory.GetFiles(directoryPath);
      HashSet<string> allExtensions = new HashSet<string>();
      foreach (var filePath in allFilesPath)
      {
        var ext = GetExtension(filePath);
        if (!string.IsNullOrEmpty(ext))
        {
          allExtensions.Add(ext);
        }
      }

      return allExtensions.ToArray();
    }

    /// <summary>
    /// Custom-scheme paths go to CloudPath so their own separators are honoured; other paths use
    /// System.IO.
    /// </summary>
    public static string GetFileName(string path)
    {
      path = CloudPath.SubstitutePath(path);

      return CloudPath.IsCustomSchemePath(path) ? CloudPath.GetFileName(path, false) : System.IO.Path.GetFileName(path);
    }

    /// <summary>
    /// Throws by default. With throwExceptionOnError false, any failure gives null; System.IO also
    /// gives null for a root such as "C:\".
    /// </summary>
    public static string GetDirectoryName(string path, bool throwExceptionOnError = true)
    {
      try
      {
        path = CloudPath.SubstitutePath(path);
        return CloudPath.IsCustomSchemePath(path) ? CloudPath.GetDirectoryName(path) : System.IO.Path.GetDirectoryName(path);
      }
      catch (Exception)
      {
        if (throwExceptionOnError)
          throw;

        return null;
      }
    }

    /// <summary>
    /// DirectoryInfo.Name is the last segment, for example "data" from "C:\proj\data"; the folder
    /// need not exist.
    /// </summary>
    public static string GetFolderName(string directory, bool throwExceptionOnError = true)
    {
      try
      {
        directory = CloudPath.SubstitutePath(directory);

        var di = new DirectoryInfo(directory);
        return di.Name;
      }
      catch (Exception)
      {
        if (throwExceptionOnError)
          throw;

        return null;
      }
    }

    public static string GetFileNameWithoutExtension(string path)
    {
      path = CloudPath.SubstitutePath(path);
      return System.IO.Path.GetFileNameWithoutExtension(path);
    }

    /// <summary>
    /// Cloud paths also count as rooted, which GetRelativePath relies on.
    /// </summary>
    public static bool IsPathRooted(string path)
    {
      path = CloudPath.SubstitutePath(path);
      return System.IO.Path.IsPathRooted(path) || CloudPath.IsCloudPath(path);
    }

    public static string ChangeExtension(string path, string extension)
    {
      path = CloudPath.SubstitutePath(path);
      return System.IO.Path.ChangeExtension(path, extension);
    }

    public static char[] GetInvalidPathChars()
    {
      return System.IO.Path.GetInvalidPathChars();
    }

    public static char[] GetInvalidFileNameChars()
    {
      return System.IO.Path.GetInvalidFileNameChars();
    }

    public static bool HasExtension(string path)
    {
      path = CloudPath.SubstitutePath(path);
      return System.IO.Path.HasExtension(path);
    }

    public static string GetTempPath()
    {
      return System.IO.Path.GetTempPath();
    }

    public static string GetFullPath(string path)
    {
      path = CloudPath.SubstitutePath(path);
      return System.IO.Path.GetFullPath(path);
    }
    
    /// <summary>
    /// Local only. The reported size is the UTF-8 count of the lines joined by newlines, for
    /// example 5 for ["ab", "c"] on Windows.
    /// </summary>
    public static void WriteAllLines(string path, string[] content)
    {
      ExecuteWithStreamEvents(() =>
      {
        System.IO.File.WriteAllLines(path, content);
      }, path, System.Text.Encoding.UTF8.GetByteCount(string.Join(Environment.NewLine, content)));
    }

    /// <summary>
    /// Plain local copy, chosen over the four-parameter overload whenever exactly three arguments
    /// are passed.
    /// </summary>
    public static void Copy(string source, string target, bool overwrite)
    {
      System.IO.File.Copy(source, target, overwrite);
    }
    
    #region DIRECTORY ---------------------------------------

    public static string[] GetFiles(string directory, string? filter = null, SearchOption option = SearchOption.TopDirectoryOnly)
    {
      if (CloudPath.IsCloudPath(directory))
      {
        return GetCloudFiles(directory, filter, option).ToArray();
      }

      // A local search with no filter uses "*.*".
      return Directory.GetFiles(directory, filter ?? "*.*", option);
    }

    public static async Task<IEnumerable<string>> GetFilesAsync(string directory, string? filter = null, SearchOption option = SearchOption.TopDirectoryOnly)
    {
      if (CloudPath.IsCloudPath(directory))
      {
        return await GetCloudFilesAsync(directory, filter, option);
      }

      return Directory.GetFiles(directory, filter ?? "*.*", option);
    }

    private static IEnumerable<string> GetCloudFiles(string directory, string? filter, SearchOption option)
    {
      return CloudPath.GetList(new ListOptions(directory, filter ?? "*.*")).Select(item => item.FullName);
    }

    private static async Task<IEnumerable<string>> GetCloudFilesAsync(string directory, string? filter, SearchOption option)
    {
      // Only non-folder items are kept.
      return (await CloudPath.GetListAsync(new ListOptions(directory, filter ?? "*.*"))).Where(item => !item.IsDirectory).Select(item => item.FullName);
    }

    /// <summary>
    /// A comma in filter means several patterns. All files are then listed with "*.*" and narrowed
    /// by the FSItem Filter extension; for example "*.txt,*.csv" lists everything and keeps the
    /// matches. Folder and pattern are lowercased, and a null filter throws at Split.
    /// </summary>
    public static FSItem[] GetFileInfos(string directory, string? filter = "*.*", SearchOption option = SearchOption.TopDirectoryOnly)
    {
      var numberOfPatterns = filter.Split(",").Count();

      FSItem[] GetInitialFileItems()
      {
        var searchPattern = filter;

        if (numberOfPatterns > 1)
        {
          searchPattern = "*.*";
        }

        var files = new DirectoryInfo(directory.ToLower()).GetFiles(searchPattern.ToLower(), option);

        return files.Select(item => new FSItem(item)).ToArray();
      }

      var result = GetInitialFileItems();

      return numberOfPatterns > 1 ? result.Filter(filter) : result;
    }

    /// <summary>
    /// Local folders only, wrapped in FSItem.
    /// </summary>
    public static FSItem[] GetDirectoryInfos(string directory, string? filter = "*.*", SearchOption option = SearchOption.TopDirectoryOnly)
    {
      IEnumerable<DirectoryInfo> directories = new DirectoryInfo(directory).GetDirectories(filter, option);
      return directories.Select(item => new FSItem(item)).ToArray();
    }

    /// <summary>
    /// Wraps a local FileInfo, which needs no existing file, or CloudPath's info in an FSItem.
    /// </summary>
    public static FSItem GetFileInfo(string filePath)
    {
      FileSystemInfo fileItem;

      if (!CloudPath.IsCloudPath(filePath))
      {
        fileItem = new FileInfo(filePath);
      }
      else
      {
        fileItem = CloudPath.GetFileInfo(filePath);
      }

      return new FSItem(fileItem);
    }

    public static string[] GetFiles(string directory, SearchOption option)
    {
      return GetFiles(directory, null, option);
    }

    /// <summary>
    /// Local only; this overload does not check for cloud paths.
    /// </summary>
    public static string[] GetDirectories(string directory, string filter, SearchOption option)
    {
      return System.IO.Directory.GetDirectories(directory, filter, option);
    }

    public static string[] GetDirectories(string directory)
    {
      if (CloudPath.IsCloudPath(directory))
      {
        return GetCloudDirectories(directory);
      }

      return Directory.GetDirectories(directory);
    }

    public static async Task<string[]> GetDirectoriesAsync(string directory)
    {
      if (CloudPath.IsCloudPath(directory))
      {
        return await GetCloudDirectoriesAsync(directory);
      }

      return Directory.GetDirectories(directory);
    }

    private static string[] GetCloudDirectories(string directory)
    {
      // Cloud listings mix files and folders, so only folder items are kept.
      return CloudPath.GetList(new ListOptions(directory, "*.*")).Where(item => item.IsDirectory).Select(item => item.FullName).ToArray();
    }

    private static async Task<string[]> GetCloudDirectoriesAsync(string directory)
    {
      return (await CloudPath.GetListAsync(new ListOptions(directory, "*.*"))).Where(item => item.IsDirectory).Select(item => item.FullName).ToArray();
    }

    public static void DeleteDirectory(string directory, bool recursive)
    {
      if (CloudPath.IsCloudPath(directory))
      {
        CloudPath.Delete(directory);
        return;
      }
      
      // With recursive false, a non-empty local folder makes Directory.Delete throw.
      Directory.Delete(directory, recursive);
    }

    public static void CreateDirectory(string directory)
    {
      if (CloudPath.IsCloudPath(directory))
      {
        CreateCloudDirectory(directory);
        return;
      }

      // Directory.CreateDirectory also creates absent parents and does nothing when the folder
      // already exists.
      Directory.CreateDirectory(directory);
    }

    public static string GetCurrentDirectory()
    {
      return Directory.GetCurrentDirectory();
    }

    public static string? GetParent(string path)
    {
      // Null for a root path.
      return Directory.GetParent(path)?.FullName;
    }

    #endregion DIRECTORY -------------------------------------

    public static void MoveDirectory(string from, string to, IFileContext context = null)
    {
      if (CloudPath.IsCloudPath(from) || CloudPath.IsCloudPath(to))
      {
        // A backslash is appended to both names before CloudPath.Rename.
        from += "\\";
        to += "\\";
        CloudPath.Rename(from, to, context);
      }
      else
      {
        // Directory.Move fails when the target already exists.
        Directory.Move(from, to);
      }
    }

    /// <summary>
    /// Returns a name only, not a full path. It tries the plain name first, then numbered suffixes,
    /// for example "report.csv", then "report_1.csv", then "report_2.csv".
    /// </summary>
    public static string GetUniqueFileName(string directory, string fileName, FileType fileType)
    {
      var uniqueFileName = fileName + fileType.GetExtention();
      if (!FileExists(Combine(directory, uniqueFileName)))
      {
        return uniqueFileName;
      }

      return GetUniqueName(directory, fileName, fileType.GetExtentionWithoutDot());
    }

    /// <summary>
    /// Same idea as GetUniqueFileName, but the extension is given as text and the suffix is a new
    /// GUID.
    /// </summary>
    public static string GetUniqueFileNameUsingGuid(string directory, string fileName, string fileType)
    {
      var uniqueFileName = fileName + '.' + fileType;
      if (!FileExists(Combine(directory, uniqueFileName)))
      {
        return uniqueFileName;
      }

      return GetUniqueNameUsingGuid(directory, fileName, fileType);
    }

    private static string GetUniqueName(string directory, string fileName, string fileType)
    {
      int count = 1;
      string newFile;
      do
      {
        // count++ yields 1 on the first pass, so the first candidate is fileName_1.
        newFile = fileName + '_' + count++ + "." + fileType;
      }
      while (FileExists(Combine(directory, newFile)));

      return newFile;
    }

    private static string GetUniqueNameUsingGuid(string directory, string fileName, string fileType)
    {
      string newFile;
      do
      {
        // A fresh GUID per try makes collisions unlikely, but the loop still checks each
        // candidate.
        newFile = fileName + '_' + Guid.NewGuid() + "." + fileType;
      }
      while (FileExists(Combine(directory, newFile)));

      return newFile;
    }

    /// <summary>
    /// Matches each FileType's description, uppercased, against the extension without its dot, for
    /// example "a.Json" gives "JSON". A call with only a path binds to the one-parameter overload
    /// below, so this one runs only when the flag is passed.
    /// </summary>
    public static FileType GetFileType(string path, bool throwOnUnsupportedFileType = true)
    {
      if (string.IsNullOrWhiteSpace(path))
      {
        throw new Exception(Strings.PathCannotBeEmpty);
      }

      var ext = GetExtension(path);
      // An empty extension returns None instead of throwing, whatever the flag says.
      if (string.IsNullOrWhiteSpace(ext))
      {
        //assume it is a directory
        return FileType.None;
      }

      var extName = ext[1..].ToUpper();

      var allFileTypes = EnumProcessor.GetAllValues(typeof(FileType));

      foreach (FileType fileType in allFileTypes)
      {
        //Using description as not all file types are same as file extension
        if (EnumProcessor.GetDescription(fileType).ToUpper() == extName)
        {
          return fileType;
        }
      }

      if (throwOnUnsupportedFileType)
      {
        throw new Exception(Strings.UnsupportedFileType);
      }

      return FileType.None;
    }

    /// <summary>
    /// Matches the enum member name rather than its description, ignoring case under the current
    /// culture. Both an unknown extension and no extension throw.
    /// </summary>
    public static FileType GetFileType(string path)
    {
      var extension = GetExtensionWithoutDot(path);

      foreach (FileType fileType in EnumProcessor.GetAllValues(typeof(FileType)))
      {
        if (string.Equals(fileType.ToString(), extension, StringComparison.CurrentCultureIgnoreCase))
        {
          return fileType;
        }
      }

      throw new Exception(Selmerel.Localization.Localizable.Messages.FiletypeNotFound.Text);
    }

    public static string GetFileExtension(string path)
    {
      return GetExtension(path);
    }


    #endregion static methods

    #region server/client conversion

    /// <summary>
    /// Converts from UncPath, then SetPath refreshes the UNC form from the new Path. The flag makes
    /// repeat calls do nothing until ToClient runs.
    /// </summary>
    public void ToServer(IServerComponentHost host)
    {
      if (_isServer)
        return;

      var serverPath = ToServer(host, UncPath);
      SetPath(serverPath, true);
      _isServer = true;
    }

    /// <summary>
    /// Reverse of ToServer; it does nothing unless ToServer ran last.
    /// </summary>
    public void ToClient(IServerComponentHost host)
    {
      if (!_isServer)
        return;

      var path = ToClient(host, UncPath);
      SetPath(path, true);
      _isServer = false;
    }

    /// <summary>
    /// Port the path to the client and used the file protocol to specify a path to the Resources folder.
    /// Needed to make the file accessable from the client when specified in Trace messages.
    /// </summary>
    public static string ToClientTrace(IServerComponentHost host, string path)
    {
      if (string.IsNullOrWhiteSpace(path)) return path;
      
      var ctPath  = ToClient(host, path).Replace(" ", "%20");
      var traceIcon = "file://" + ctPath;

      return traceIcon;
    }

    public static string ToServer(IServerComponentHost host, string path)
    {
      if (string.IsNullOrWhiteSpace(path)) return path;
      
      if (!JaldaLinContext.IsCloudDeployment)
      {
        // A missing host or settings, or a null mapping result, gives the path back unchanged.
        return host?.ClusterSettings?.PathToServer(path) ?? path;
      }

      // Cloud deployments skip the cluster mapping and only substitute.
      return CloudPath.SubstitutePath(path);
    }

    public static string ToClient(IServerComponentHost host, string filePath)
    {
      if (string.IsNullOrWhiteSpace(filePath)) return filePath;

      // Same null fallbacks as ToServer, with no cloud-deployment branch.
      return host?.ClusterSettings?.PathToClient(filePath) ?? filePath;
    }



    /// <summary>
    /// For an existing file or folder, returns the full path with its first character lowercased,
    /// for example "C:\Data\a.txt" becomes "c:\Data\a.txt". Cloud paths come back as they are, and
    /// any error gives null.
    /// </summary>
    public static string GetPhysicalPath(string path, IFileContext context)
    {
      if (string.IsNullOrWhiteSpace(path))
        return null;

      if (CloudPath.IsCloudPath(path))
      {
        return path;
      }

      var isFile = IsFileExists(path, context);

      var isDirectory = IsDirectoryExists(path, context);

      if (isFile || isDirectory)
      {
        try
        {
          var physicalPath = System.IO.Path.GetFullPath(path);

          if (!string.IsNullOrEmpty(physicalPath))
          {
            var chars = physicalPath.ToCharArray();
            chars[0] = char.ToLower(chars[0]);
            return new string(chars);
          }

          return physicalPath;
        }
        catch (Exception)
        {
          return null;
        }
      }

      // For a path that does not exist, it climbs to the nearest existing parent and reattaches
      // each level's name on the way back. For example, "C:\Data\x\y.txt" with only "C:\Data"
      // present gives "c:\Data\x\y.txt". No existing ancestor gives null.
      var directory = GetDirectoryName(path, false);
      if (string.IsNullOrEmpty(directory))
      {
        return null;
      }

      var realDirectory = GetPhysicalPath(directory, context);
      if (realDirectory != null)
        return Combine(realDirectory, GetFileName(path));

      return null;
    }

    #endregion server/client conversion

    /// <summary>
    /// Blank input is false without a lookup. File.Exists returns false rather than throwing for a
    /// bad local path.
    /// </summary>
    public static bool FileExists(string filePath, IFileContext? context = null)
    {
      if (string.IsNullOrWhiteSpace(filePath))
      {
        return false;
      }

      if (CloudPath.IsCloudPath(filePath))
      {
        return CloudPath.FileExists(filePath, context);
      }

      return System.IO.File.Exists(filePath);
    }

    public static async Task<bool> FileExistsAsync(string filePath, IFileContext? context = null)
    {
      if (string.IsNullOrWhiteSpace(filePath))
      {
        return false;
      }

      var result = CloudPath.IsCloudPath(filePath)
        ? await CloudPath.FileExistsAsync(filePath, context)
        : System.IO.File.Exists(filePath);

      return result;
    }

    /// <summary>
    /// No blank check here, so blank input goes straight to the cloud test.
    /// </summary>
    public static bool DirectoryExists(string filePath, IFileContext? context = null)
    {
      if (CloudPath.IsCloudPath(filePath))
      {
        return CloudPath.DirectoryExists(filePath, context);
      }

      return Directory.Exists(filePath);
    }

    public static async Task<bool> DirectoryExistsAsync(string filePath, IFileContext? context = null)
    {
      if (CloudPath.IsCloudPath(filePath))
      {
        return await CloudPath.DirectoryExistsAsync(filePath, context);
      }

      return Directory.Exists(filePath);
    }

    /// <summary>
    /// An empty path is ignored. File.Delete does not throw for an absent file in an existing
    /// folder.
    /// </summary>
    public static void DeleteFile(string filePath,
      IFileContext context = null)
    {
      if (string.IsNullOrEmpty(filePath))
      {
        return;
      }

      if (CloudPath.IsCloudPath(filePath))
      {
        CloudPath.Delete(filePath, context);
        return;
      }

      System.IO.File.Delete(filePath);
    }

    public static void DeleteFileIfExists(string filePath, IFileContext? context = null)
    {
      if (FileExists(filePath, context))
      {
        DeleteFile(filePath, context);
      }
    }

    /// <summary>
    /// Cloud targets are written to a local copy, or to a new temp file when getting the copy
    /// throws CPException, and then uploaded. The events report the cloud path and the UTF-8 byte
    /// count. An empty local path ends quietly without writing.
    /// </summary>
    public static void WriteAllText(string filePath, string text, IFileContext? context = null)
    {
      string localPath;
      if (CloudPath.IsCloudPath(filePath))
      {
        try
        {
          localPath = CloudPath.GetLocalCopy(filePath, context: context);
        }
        catch (CPException)
        {
          var localBaseDir = "FSTemp";

          localPath = TempFileManager
            .GetTempFileName(localBaseDir);
        }

        if (string.IsNullOrEmpty(localPath))
          {
            return;
          }
        ExecuteWithStreamEvents(() =>
        {
          System.IO.File.WriteAllText(localPath, text);
        }, filePath, System.Text.Encoding.UTF8.GetByteCount(text));
        CloudPath.Upload(localPath, filePath, GetFileName(filePath), null);
      }
      else
      {
        ExecuteWithStreamEvents(() =>
        {
          System.IO.File.WriteAllText(filePath, text);
        }, filePath, System.Text.Encoding.UTF8.GetByteCount(text));
      }
    }

    public static void Move(string sourceFileName, string destFileName, IFileContext? context = null)
    {
      if (CloudPath.IsCloudPath(sourceFileName) || CloudPath.IsCloudPath(destFileName))
      {
        CloudPath.Move(sourceFileName, destFileName, context);
      }
      else
      {
        System.IO.File.Move(sourceFileName, destFileName);
      }
    }

    /// <summary>
    /// SpecialFilePathHandler, not CloudPath, decides here. Special paths are read from a local
    /// copy, and an unavailable copy gives null instead of throwing. No events are raised.
    /// </summary>
    public static string ReadAllText(string filePath, IFileContext? context = null)
    {
      if (!SpecialFilePathHandler.IsSpecialPath(filePath))
      {
        return File.ReadAllText(filePath);
      }
      
      string localPath = SpecialFilePathHandler.GetLocalCopy(filePath, context);
      return !string.IsNullOrEmpty(localPath) ? File.ReadAllText(localPath) : null;
    }

    public static byte[] ReadAllBytes(string filePath, IFileContext context = null)
    {
      if (!SpecialFilePathHandler.IsSpecialPath(filePath))
      {
        return File.ReadAllBytes(filePath);
      }

      string localPath = SpecialFilePathHandler.GetLocalCopy(filePath, context);
      return !string.IsNullOrEmpty(localPath) ? File.ReadAllBytes(localPath) : null;
    }

    /// <summary>
    /// An existing cloud file is written over its local copy and a new one into a temp file; the
    /// result is then uploaded with the context. An empty local path writes nothing.
    /// </summary>
    public static void WriteAllBytes(string filePath, byte[] bytes, IFileContext context = null)
    {
      if (CloudPath.IsCloudPath(filePath))
      {
        var localBaseDir = "FSTemp";
        var localPath = CloudPath.FileExists(filePath, context)
          ? CloudPath.GetLocalCopy(filePath, context:context)
          : TempFileManager.GetTempFileName(localBaseDir);

        if (string.IsNullOrEmpty(localPath))
        {
          return;
        }
        ExecuteWithStreamEvents(() =>
        {
          System.IO.File.WriteAllBytes(localPath, bytes);
        }, filePath, bytes.Length);
        CloudPath.Upload(localPath, filePath, GetFileName(filePath), context);
      }
      else
      {
        ExecuteWithStreamEvents(() =>
        {
          System.IO.File.WriteAllBytes(filePath, bytes);
        }, filePath, bytes.Length);
      }
    }

    /// <summary>
    /// Local writes return the event-wrapped task. For cloud writes, the upload runs in a
    /// continuation, and ContinueWith without options runs it whether the write succeeded or
    /// failed.
    /// </summary>
    public static Task? WriteAllBytesAsync(string filePath, byte[] bytes, IFileContext? context = null)
    {
      if (!CloudPath.IsCloudPath(filePath))
      {
        return ExecuteWithStreamEventsAsync(() => File.WriteAllBytesAsync(filePath, bytes)
          , filePath, bytes.Length);
      }

      var localPath = CloudPath.GetLocalCopy(filePath, context: context);

      if (string.IsNullOrEmpty(localPath))
      {
        return Task.CompletedTask;
      }

      return ExecuteWithStreamEventsAsync(() => File.WriteAllBytesAsync(localPath, bytes),
          filePath, bytes.Length)
        .ContinueWith(_ =>
        {
          CloudPath.Upload(localPath, filePath, GetFileName(filePath), context);
        });
    }

    public static DateTime GetCreationTime(string filePath, IFileContext? context = null)
    {
      if (!CloudPath.IsCloudPath(filePath))
      {
        return System.IO.File.GetCreationTime(filePath);
      }

      // Lists the parent folder filtered by the file name and takes the first entry.
      var files = CloudPath.GetList(new ListOptions(GetDirectoryName(filePath), GetFileName(filePath)),
        context).ToList();

      if (files.Any() && files[0] != null)
      {
        return files[0].CreationTime;
      }

      // An empty cloud listing falls back to the local call on the cloud path string itself.
      return File.GetCreationTime(filePath);
    }

    /// <summary>
    /// Same lookup as GetCreationTime, but reading UpdateDtTm.
    /// </summary>
    public static DateTime GetLastWriteTime(string filePath, IFileContext? context = null)
    {
      if (!CloudPath.IsCloudPath(filePath))
      {
        return System.IO.File.GetLastWriteTime(filePath);
      }

      var files = CloudPath.GetList(new ListOptions(GetDirectoryName(filePath), GetFileName(filePath)),
        context).ToList();

      if (files.Any() && files[0] != null)
      {
        return files[0].UpdateDtTm;
      }

      return File.GetLastWriteTime(filePath);
    }

    public static Stream? OpenWrite(string filePath, IFileContext? context = null)
    {
      return CPFileStream.CreateWrite(filePath, context);
    }

    /// <summary>
    /// Cloud files are opened from a local copy, and no copy gives null. The events report the
    /// original path either way.
    /// </summary>
    public static StreamReader OpenText(string filePath, IFileContext context = null)
    {
      if (!CloudPath.IsCloudPath(filePath))
      {
        return ExecuteWithOpenEvents(() => System.IO.File.OpenText(filePath), filePath);
      }

      var cloudLocalCopies = CloudPath.GetLocalCopy(filePath, context: context);
      if (string.IsNullOrEmpty(cloudLocalCopies))
      {
        return null;
      }
      return ExecuteWithOpenEvents(()=> System.IO.File.OpenText(cloudLocalCopies), filePath);

    }

    /// <summary>
    /// Local only, wrapped in open events.
    /// </summary>
    public static FileStream Open(string filePath, FileMode mode, FileAccess access)
    {
      return ExecuteWithOpenEvents(() => System.IO.File.Open(filePath, mode, access), filePath);
    }


    /// <summary>
    /// Local lines are read lazily. A cloud file with no local copy gives an empty list.
    /// </summary>
    public static IEnumerable<string> ReadLines(string filePath, IFileContext? context = null)
    {
      if (!CloudPath.IsCloudPath(filePath))
      {
        return System.IO.File.ReadLines(filePath);
      }

      var localPath = CloudPath.GetLocalCopy(filePath, context: context);

      if (string.IsNullOrEmpty(localPath))
      {
        return new List<string>();
      }

      return File.ReadLines(localPath);
    }

    public static Stream Create(string filePath, IFileContext context = null)
    {
      return CPFileStream.CreateWrite(filePath, context);
    }

    /// <summary>
    /// Every copy goes through CloudPath.Copy, local ones included. An existing target is
    /// overwritten only with overWrite; otherwise it throws FSException.
    /// </summary>
    public static void Copy(string sourceFileName, string destFileName, bool overWrite = false, IFileContext context = null)
    {
      if (FileExists(destFileName, context))
      {
        if (overWrite)
        {
          CloudPath.Copy(sourceFileName, destFileName, context, null, overWrite);
        }
        else
        {
          throw new FSException(Messages.FileOrDirectoryAlreadyExists.Text);
        }
      }
      else
      {
        CloudPath.Copy(sourceFileName, destFileName, context);
      }
    }

    /// <summary>
    /// Async form of the four-parameter Copy, with the same existing-target rules.
    /// </summary>
    public static async Task CopyAsync(string sourceFileName, string destFileName, bool overWrite = false, IFileContext context = null)
    {
      if (await FileExistsAsync(destFileName, context))
      {
        if (overWrite)
        {
          await CloudPath.CopyAsync(sourceFileName, destFileName, context, null, overWrite);
        }
        else
        {
          throw new FSException(Messages.FileOrDirectoryAlreadyExists.Text);
        }
      }
      else
      {
        await CloudPath.CopyAsync(sourceFileName, destFileName, context);
      }
    }

    /// <summary>
    /// Unlike WriteAllText, no stream events are raised; for cloud files, the upload runs in a
    /// continuation after the local write.
    /// </summary>
    public static Task? WriteAllTextAsync(string filePath, string text, IFileContext context = null)
    {
      if (!CloudPath.IsCloudPath(filePath))
      {
        return File.WriteAllTextAsync(filePath, text);
      }

      var local = CloudPath.GetLocalCopy(filePath, context: context);

      if (string.IsNullOrEmpty(local))
      {
        return Task.CompletedTask;
      }

      return File.WriteAllTextAsync(local, text)
        .ContinueWith(_ =>
        {
          CloudPath.Upload(local, filePath, GetFileName(filePath), context);
        });
    }

    public static void AppendAllText(string filePath, string text, IFileContext context = null)
    {
      if (CloudPath.IsCloudPath(filePath))
      {
        var local = CloudPath.GetLocalCopy(filePath, context: context);

        if (string.IsNullOrEmpty(local))
        {
          return;
        }
        ExecuteWithStreamEvents(() =>
        {
          System.IO.File.AppendAllText(local, text);
        }, filePath, System.Text.Encoding.UTF8.GetByteCount(text));
        CloudPath.Upload(local, filePath, GetFileName(filePath), context);
        return;
      }
      // The local branch writes without stream events.
      System.IO.File.AppendAllText(filePath, text);
    }

    /// <summary>
    /// Both sides are turned from mapped drives to UNC, then compared case-insensitively.
    /// Separators and "." or ".." segments are not normalised, so "C:\a\" and "C:\a" differ.
    /// </summary>
    public static bool AreFilePathsEqual(string firstPath, string secondPath)
    {
      string NormalizePath(string filePath)
      {
        return ConvertMappedPathToUnc(filePath);
      }

      var normalizedFirstPath = NormalizePath(firstPath);
      var normalizedSecondPath = NormalizePath(secondPath);

      return JaldaLinContext.Comparers.CaseInsensitiveComparer.Compare(normalizedFirstPath,
        normalizedSecondPath) == 0;
    }

    public static void SetAttributes(string filePath, FileAttributes attributes, IFileContext context = null)
    {
      // Applied through System.IO to a local path.
      File.SetAttributes(filePath, attributes);
    }

    private static IEventManager EventManager => JaldaLinContext.EventManager;

    /// <summary>
    /// Raises the before event, runs the operation, then raises the after event with the start
    /// time. If the operation throws, no after event is raised. A null size is reported as 0.
    /// </summary>
    public static async Task ExecuteWithStreamEventsAsync(Func<Task> operation, string filePath, int? fileSize = null, FileAccess? access = null, FileMode? mode = null)
    {
      RaiseBeforeFileStreamEvent(filePath, fileSize, access, mode);

      var startTime = DateTime.Now;

      await operation();

      RaiseAfterFileStreamEvent(filePath, fileSize ?? 0, startTime, access, mode);
    }

    public static async Task<T> ExecuteWithStreamEventsAsync<T>(Func<Task<T>> operation, string filePath, int? fileSize = null, FileAccess? access = null, FileMode? mode = null)
    {
      RaiseBeforeFileStreamEvent(filePath, fileSize, access, mode);

      var startTime = DateTime.Now;

      var result = await operation();

      RaiseAfterFileStreamEvent(filePath, fileSize ?? 0, startTime, access, mode);

      return result;
    }
    /// <summary>
    /// Synchronous form: before event, operation, after event; an exception skips the after event.
    /// </summary>
    public static void ExecuteWithStreamEvents(Action operation, string filePath, int? fileSize = null, FileAccess? access = null, FileMode? mode = null)
    {
      RaiseBeforeFileStreamEvent(filePath, fileSize, access, mode);

      var startTime = DateTime.Now;

      operation();

      RaiseAfterFileStreamEvent(filePath, fileSize ?? 0, startTime, access, mode);
    }

    public static T ExecuteWithStreamEvents<T>(Func<T> operation, string filePath, int? fileSize = null, 
      FileAccess? access = null, FileMode? mode = null)
    {
      RaiseBeforeFileStreamEvent(filePath, fileSize, access, mode);

      var startTime = DateTime.Now;

      var result = operation();

      RaiseAfterFileStreamEvent(filePath, fileSize ?? 0, startTime, access, mode);

      return result;
    }

    /// <summary>
    /// Only an explicit FileAccess.Read yields read events. Null access, which the writers in this
    /// class pass, and Write or ReadWrite all yield write events, with the size in BytesToWrite.
    /// </summary>
    private static void RaiseBeforeFileStreamEvent(string filePath, int? bytesToWrite = null, 
      FileAccess? access = null, FileMode? mode = null)
    {
      FileResourceEvent args = access == FileAccess.Read
        ? new FileBeforeReadEvent(filePath, access, mode) { BytesToRead = bytesToWrite ?? 0 }
        : new FileBeforeWriteEvent(filePath, access, mode) { BytesToWrite = bytesToWrite ?? 0 };

      EventManager.RaiseEvent(args);
    }
    /// <summary>
    /// Uses the same read-or-write choice as the before event and stamps start and end with
    /// DateTime.Now local time.
    /// </summary>
    private static void RaiseAfterFileStreamEvent(string filePath, long bytesWritten, DateTime startTime, 
      FileAccess? access = null, FileMode? mode = null)
    {
      FileResourceEvent args = access == FileAccess.Read
          ? new FileAfterReadEvent(filePath, bytesWritten, access, mode) { Started = startTime, Ended = DateTime.Now }
          : new FileAfterWriteEvent(filePath, bytesWritten, access, mode) { Started = startTime, Ended = DateTime.Now };
      EventManager.RaiseEvent(args);
    }

    /// <summary>
    /// Raises opening and opened events around the call. An exception skips the opened event and
    /// reaches the caller.
    /// </summary>
    public static T ExecuteWithOpenEvents<T>(Func<T> operation, string filePath, FileAccess? access = null, FileMode? mode = null)
    {
      RaiseBeforeOpenEvent(filePath, access, mode);
      var startTime = DateTime.Now;

      var result = operation();

      RaiseAfterOpenEvent(filePath, startTime, access, mode);
      return result;
    }

    private static void RaiseAfterOpenEvent(string path, DateTime startTime, FileAccess? access = null, FileMode? mode = null)
    {
      FileOpenedEvent args = new(path, access, mode) { Started = startTime, Ended = DateTime.Now };

      EventManager.RaiseEvent(args);
    }

    private static void RaiseBeforeOpenEvent(string filePath, FileAccess? access = null, FileMode? mode = null)
    {
      FileOpeningEvent args = new(filePath, access, mode);
      EventManager.RaiseEvent(args);
    }
  }
}
