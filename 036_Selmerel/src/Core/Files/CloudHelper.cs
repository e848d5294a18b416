/*
 * Normalizes and tests slash-separated paths. RectifyPath rewrites input into a forward-slash path
 * rooted at "/" and sets or strips the trailing slash according to PathType. The segment helpers
 * split on "/", so they expect that form. MatchesWildcard turns * and ? patterns into anchored,
 * case-insensitive regexes.
 */
using System.IO;
using System.Text.RegularExpressions;

namespace Selmerel.Core.Files;

public static class CloudHelper
{
    public static string RectifyPath(string path, PathType pathType)
    {
        // Either lone separator counts as root and returns "/" at once, so it is never stripped to
        // empty as a File.
        if (path == CloudConstants.BackSlashString || path == CloudConstants.ForwardSlashString)
        {
            return CloudConstants.ForwardSlashString;
        }

        // This check runs before backslashes are replaced. A UNC path therefore keeps its
        // backslashes and gets no leading slash or trailing-slash change.
        if (IsUnc(path))
        {
            return path;
        }

        path = path.Replace('\\', '/');

        if (!path.StartsWith(CloudConstants.ForwardSlashString))
        {
            path = "/" + path;
        }

        // Example: "a\b\" as File becomes "/a/b/" and then "/a/b"; "docs" as Folder becomes
        // "/docs/". Only one trailing slash is removed. An empty string reaches this point as "/",
        // which File strips back to empty.
        switch (pathType)
        {
            case PathType.File:
            {
                if (IsDirectory(path))
                {
                    // Remove the trailing forward slash from the path.
                    path = path[..^1];
                }

                break;
            }
            case PathType.Folder:
            {
                if (!IsDirectory(path))
                {
                    path += "/";
                }

                break;
            }
        }

        return path;
    }

    public static string GetPathWithoutFile(string fullPath)
    {
        bool firstIncrement = true;
        string path = string.Empty;

        // Example: "/a/b/c.txt" splits into "", "a", "b", "c.txt". All but the last rejoin as
        // "/a/b", and then "/" is added. A bare "c.txt" gives "/".
        string[] operations = fullPath.Split('/');
        for (int i = 0; i < operations.Length - 1; i++)
        {
            if (firstIncrement)
            {
                path += operations[i];
                firstIncrement = false;
            }
            else
            {
                path = path + "/" + operations[i];
            }
        }

        path += "/";

        return path;
    }

    public static bool TokensStartsWith(string source, string destination)
    {
        string[] sourceChars = source.Split('/');
        string[] destinationChars = destination.Split('/');

        // Segments are compared whole and case-sensitively, so source "/a/bc" does not start with
        // "/a/b". A destination with a trailing slash, such as "/a/", ends in an empty segment, so
        // it only matches a source that also has an empty segment there.
        for (int index = 0 ; index < destinationChars.Length; index++)
        {
            if (index >= sourceChars.Length || !sourceChars[index].Equals(destinationChars[index]))
            {
                return false;
            }
        }

        return true;
    }

    public static bool IsDirectory(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return false;
        }

        // The separator tested is "/" if the path contains one, otherwise "\". A mixed path such
        // as "a/b\" is therefore not a directory.
        string forwardOrBackSlash = path.Contains(CloudConstants.ForwardSlashString)
            ? CloudConstants.ForwardSlashString
            : CloudConstants.BackSlashString;

        return path.EndsWith(forwardOrBackSlash);
    }

    public static string Join(params string[] paths)
    {
        return Join(false, paths);
    }

    public static string Join(bool appendSlash, params string[] paths)
    {
        return CloudPath.Join(CloudConstants.ForwardSlashString, appendSlash, paths);
    }

    public static bool IsRoot(string path)
    {
        return string.IsNullOrEmpty(path) || path == CloudConstants.ForwardSlashString || path == CloudConstants.BackSlashString;
    }

    public static bool MatchesWildcard(string str, string pattern)
    {
        return Regex.IsMatch(
            str,
            WildcardToRegex(pattern),
            RegexOptions.Compiled);
    }

    /// <summary>
    /// Example: "*.txt" escapes to "\*\.txt" and becomes "(?i)^.*\.txt$". Because "." matches any
    /// character except a newline, "*" also spans "/".
    /// </summary>
    public static string WildcardToRegex(string pattern)
    {
        return "(?i)^" + Regex.Escape(pattern).
            Replace("\\*", ".*").
            Replace("\\?", ".") + "$";
    }

    public static bool ContainsIllegalChars(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return false;
        }

        char[] invalidPathCharacters = FilePath.GetInvalidPathChars();
        foreach (char c in invalidPathCharacters)
        {
            if (path.Contains(c))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks if the path is PlatForm Safe Path(UNC)
    /// </summary>
    public static bool IsUnc(string path)
    {
        if (string.IsNullOrEmpty(path) || !path.StartsWith(@"\\"))
        {
            return false;
        }

        try
        {
            var uri = new Uri(path);

            return uri.IsUnc;
        }
        catch (UriFormatException)
        {
            return false;
        }
    }
}
