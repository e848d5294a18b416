namespace Selmerel.Core
{
    /// <summary>
    /// Extension methods on strings that hold names and paths.
    /// </summary>
    public static class StringExtensionMethods
    {
        /// <summary>
        /// Replaces only the first occurrence, compared ordinally; a text without it comes back
        /// unchanged. For example, "Top/Sub/Top/X" with "Top/" gives "Sub/Top/X".
        /// </summary>
        public static string ReplaceFirst(this string text, string oldValue, string newValue)
        {
            var index = text.IndexOf(oldValue, StringComparison.Ordinal);
            if (index < 0)
                return text;

            return text.Substring(0, index) + newValue + text.Substring(index + oldValue.Length);
        }

        /// <summary>
        /// The file type of a file name or path, found from its extension as FilePath.GetFileType
        /// does; a name without an extension (a folder) or with an extension of no known type gives
        /// FileType.None, and a blank one throws.
        /// </summary>
        public static FileType GetFileType(this string path)
        {
            return FilePath.GetFileType(path, false);
        }

        /// <summary>
        /// The text without any of the given characters, e.g. "Order Lines" without ' ' gives
        /// "OrderLines". Null stays null.
        /// </summary>
        public static string RemoveChars(this string text, params char[] chars)
        {
            if (string.IsNullOrEmpty(text) || chars == null || chars.Length == 0)
                return text;

            var result = new System.Text.StringBuilder(text.Length);
            foreach (var c in text)
            {
                if (Array.IndexOf(chars, c) < 0)
                    result.Append(c);
            }

            return result.ToString();
        }

        /// <summary>
        /// The text without any occurrence of value, compared as comparison says (ordinal unless
        /// given). Null stays null; an empty value changes nothing.
        /// </summary>
        public static string RemoveString(this string text, string value, StringComparison comparison = StringComparison.Ordinal)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(value))
                return text;

            return text.Replace(value, string.Empty, comparison);
        }

        /// <summary>
        /// string.Format with the text as the format, e.g. "File {0} not found".FormatString(path).
        /// </summary>
        public static string FormatString(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        /// <summary>
        /// Puts a space between the words of a PascalCase text, e.g. "OrderLines" gives "Order Lines".
        /// </summary>
        public static string PascalCaseWithSpace(this string text)
        {
            return Common.BuildDescriptionFromCamelCase(text, false);
        }

        /// <summary>
        /// Substring that never throws: a start past the end gives "", a length of -1 (or one that
        /// runs past the end) takes the rest of the text. Null stays null.
        /// </summary>
        public static string SafeSubstring(this string text, int startIndex, int length = -1)
        {
            if (text == null)
                return null;

            if (startIndex < 0)
                startIndex = 0;

            if (startIndex >= text.Length)
                return string.Empty;

            if (length < 0 || startIndex + length > text.Length)
                length = text.Length - startIndex;

            return text.Substring(startIndex, length);
        }

        /// <summary>
        /// The bytes of the text in the encoding (UTF-8 unless given).
        /// </summary>
        public static byte[] ToByteArray(this string text, System.Text.Encoding encoding = null)
        {
            return (encoding ?? System.Text.Encoding.UTF8).GetBytes(text);
        }

        /// <summary>
        /// The name itself when isUnique accepts it, else the first of name_001, name_002, ... that it
        /// accepts; characterToAppend, when given, takes the place of '_'.
        /// </summary>
        public static string GetUniqueName(this string name, Func<string, bool> isUnique, char characterToAppend = default)
        {
            if (isUnique(name))
                return name;

            var separator = characterToAppend == default ? '_' : characterToAppend;
            var counter = 1;
            string candidate;
            do
            {
                candidate = $"{name}{separator}{counter++:000}";
            }
            while (!isUnique(candidate));

            return candidate;
        }

        /// <summary>
        /// Whether the text holds any of the characters; null text holds none.
        /// </summary>
        public static bool ContainsAnyChar(this string text, params char[] chars)
        {
            return text != null && text.IndexOfAny(chars) >= 0;
        }

        /// <summary>
        /// Whether the text is one e-mail address (as System.Net.Mail.MailAddress reads it, with
        /// nothing around it).
        /// </summary>
        public static bool IsValidEmail(this string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return false;

            return System.Net.Mail.MailAddress.TryCreate(text, out var address) && address.Address == text.Trim();
        }

        /// <summary>
        /// Whether the text meets the password rules the server's sign-in applies by default
        /// (ApiSettings.GetDefault: length, digit, upper/lower case, symbol, distinct characters).
        /// </summary>
        public static bool IsValidPassword(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return false;

            var rules = Selmerel.Transfer.Service.ApiSettings.GetDefault();
            return text.Length >= rules.PasswordLengthRequired
                && (!rules.PasswordRequireDigit || text.Any(char.IsDigit))
                && (!rules.PasswordRequireUppercase || text.Any(char.IsUpper))
                && (!rules.PasswordRequireLowercase || text.Any(char.IsLower))
                && (!rules.PasswordRequireNonAlphanumeric || text.Any(c => !char.IsLetterOrDigit(c)))
                && text.Distinct().Count() >= rules.PasswordUniqueCharsRequired;
        }

        /// <summary>
        /// string.IsNullOrEmpty as an extension.
        /// </summary>
        public static bool IsNullOrEmpty(this string text)
        {
            return string.IsNullOrEmpty(text);
        }

        /// <summary>
        /// The text without its last character; null or empty text comes back as it is.
        /// </summary>
        public static string RemoveLastChar(this string text)
        {
            return string.IsNullOrEmpty(text) ? text : text.Substring(0, text.Length - 1);
        }

        /// <summary>
        /// The text without its first character; null or empty text comes back as it is.
        /// </summary>
        public static string RemoveFirstChar(this string text)
        {
            return string.IsNullOrEmpty(text) ? text : text.Substring(1);
        }

        /// <summary>
        /// The run of digits the text ends with ("Pattern12" gives "12"); empty when it ends with none.
        /// </summary>
        public static string GetTrailingDigits(this string text)
        {
            var start = text.Length;
            while (start > 0 && char.IsDigit(text[start - 1]))
                start--;
            return text.Substring(start);
        }

        /// <summary>
        /// Whether the path names a folder, that is ends with a slash or backslash.
        /// </summary>
        public static bool IsDirectory(this string path)
        {
            return Files.CloudHelper.IsDirectory(path);
        }

        /// <summary>
        /// Whether the path is a UNC path (\\server\share).
        /// </summary>
        public static bool IsUnc(this string path)
        {
            return Files.CloudHelper.IsUnc(path);
        }

        /// <summary>
        /// The SHA-256 hash of the text's UTF-8 bytes, Base64Url-encoded without padding (the form
        /// an OAuth PKCE S256 code challenge takes).
        /// </summary>
        public static string ToSha256(this string text)
        {
            var hash = System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(text));
            return System.Convert.ToBase64String(hash).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// The text made into a valid name (see Common.MakeValidName).
        /// </summary>
        public static string MakeValidName(this string name, int maxLength = Common.MaxNameLength)
        {
            return Common.MakeValidName(name, maxLength);
        }

        /// <summary>
        /// The text after the first occurrence of value, e.g. "404 Not Found" right of " " gives
        /// "Not Found". Without value the whole text comes back, or an empty string when
        /// returnEmptyIfNotFound is set; with raiseIfNotFound a CPException is thrown instead.
        /// </summary>
        public static string GetRightOf(this string text, string value, bool returnEmptyIfNotFound = false, bool raiseIfNotFound = false)
        {
            if (text == null)
                return null;

            var index = text.IndexOf(value, StringComparison.Ordinal);
            if (index < 0)
            {
                if (raiseIfNotFound)
                    throw new CPException($"'{value}' is not found in '{text}'.");
                return returnEmptyIfNotFound ? string.Empty : text;
            }

            return text.Substring(index + value.Length);
        }

        /// <summary>
        /// The text after the first occurrence of the character; the whole text when it has none.
        /// </summary>
        public static string GetRightOf(this string text, char value)
        {
            return text.GetRightOf(value.ToString());
        }

        /// <summary>
        /// The text before the first occurrence of value; the whole text when it has none.
        /// </summary>
        public static string GetLeftOf(this string text, string value)
        {
            if (text == null)
                return null;

            var index = text.IndexOf(value, StringComparison.Ordinal);
            return index < 0 ? text : text.Substring(0, index);
        }

        /// <summary>
        /// The text before the given occurrence of the character, e.g. "/API/odata/Sales" left of
        /// the third '/' gives "/API/odata"; the whole text when there are fewer occurrences.
        /// </summary>
        public static string GetLeftOf(this string text, char value, int occurrence = 1)
        {
            if (text == null)
                return null;

            var index = -1;
            for (var i = 0; i < occurrence; i++)
            {
                index = text.IndexOf(value, index + 1);
                if (index < 0)
                    return text;
            }

            return text.Substring(0, index);
        }

        /// <summary>
        /// Moves a path from one folder to another: a path that starts with oldPath gets newPath in
        /// its place, e.g. "a/b/c.txt" from "a/b" to "x" gives "x/c.txt". Other paths come back
        /// unchanged.
        /// </summary>
        public static string ReplacePath(this string path, string oldPath, string newPath)
        {
            if (path == null || string.IsNullOrEmpty(oldPath) || !path.StartsWith(oldPath, StringComparison.OrdinalIgnoreCase))
                return path;

            return newPath + path.Substring(oldPath.Length);
        }

        /// <summary>
        /// Whether the text both starts and ends with the value, e.g. "\"a b\"" with "\"".
        /// </summary>
        public static bool StartsAndEndsWith(this string text, string value)
        {
            return text != null && text.StartsWith(value) && text.EndsWith(value);
        }

        /// <summary>
        /// Removes the qualifier when it both starts and ends the text, e.g. "\"a b\"" gives "a b".
        /// </summary>
        public static string RemoveSurroundingTextQualifiers(this string text, char qualifier = '"')
        {
            if (text == null || text.Length < 2 || text[0] != qualifier || text[text.Length - 1] != qualifier)
                return text;

            return text.Substring(1, text.Length - 2);
        }

        /// <summary>
        /// Removes every punctuation character (char.IsPunctuation), e.g. "a.b, c!" gives "ab c".
        /// </summary>
        public static string StripPunctuation(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            return new string(text.Where(c => !char.IsPunctuation(c)).ToArray());
        }

        /// <summary>
        /// Surrounds the text with the qualifier when surrounding is required, e.g. "a b" with '"'
        /// gives "\"a b\""; the reverse of RemoveSurroundingTextQualifiers. A '\0' qualifier means none.
        /// </summary>
        public static string BuildQualifiedString(this string text, char qualifier, bool mustSurround)
        {
            if (text == null || qualifier == '\0' || !mustSurround)
                return text;

            return qualifier + text + qualifier;
        }

        /// <summary>
        /// Compares two resource paths without their leading and trailing slashes, ignoring case,
        /// so "/users/{id}/" and "users/{id}" are identical.
        /// </summary>
        public static bool ArePathsIdentical(this string path, string other)
        {
            return string.Equals(path?.Trim('/'), other?.Trim('/'), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True when the path equals the other path or lies under it ("a/b/c" under "a/b", "A.B" under "A"),
        /// ignoring case.
        /// </summary>
        public static bool StartsWithOrEqualsPath(this string path, string other)
        {
            if (path == null || other == null || !path.StartsWith(other, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            return path.Length == other.Length || other.Length == 0 || "/\\.".IndexOf(other[^1]) >= 0 || "/\\.".IndexOf(path[other.Length]) >= 0;
        }

        /// <summary>
        /// Compares two texts ordinally, ignoring case.
        /// </summary>
        public static bool EqualsCi(this string text, string other)
        {
            return string.Equals(text, other, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// string.Format with the text as the format, e.g. "Table {0}".FormatWith(name).
        /// </summary>
        public static string FormatWith(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        /// <summary>
        /// The first length characters of the text; the whole text when it is shorter, an empty
        /// string for a negative length. Null stays null.
        /// </summary>
        public static string Left(this string text, int length)
        {
            if (text == null)
                return null;

            length = Math.Max(0, length);
            return text.Length <= length ? text : text.Substring(0, length);
        }

        /// <summary>
        /// The text with its first character in upper case and the rest unchanged, e.g. "import"
        /// gives "Import". Null or empty text comes back as it is.
        /// </summary>
        public static string FirstCharToUpper(this string text)
        {
            return string.IsNullOrEmpty(text) ? text : char.ToUpper(text[0]) + text.Substring(1);
        }

        /// <summary>
        /// Each word with its first letter in upper case and the rest in lower case, e.g. "CREATE"
        /// gives "Create" and "group by" gives "Group By". Null or empty text comes back as it is.
        /// </summary>
        public static string ToTitleCase(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            var textInfo = System.Globalization.CultureInfo.InvariantCulture.TextInfo;
            return textInfo.ToTitleCase(textInfo.ToLower(text));
        }

        /// <summary>
        /// Capitalizes the first letter of each word and puts the other letters in lower case, e.g.
        /// "JOHN SMITH" gives "John Smith" (the current culture's casing). Null or empty text comes
        /// back as it is.
        /// </summary>
        public static string Proper(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            var textInfo = System.Globalization.CultureInfo.CurrentCulture.TextInfo;
            return textInfo.ToTitleCase(textInfo.ToLower(text));
        }

        /// <summary>
        /// Removes leading and trailing white space (space, tab, return and linefeed) and turns
        /// each run of white space within the text into a single space. Null or empty text comes
        /// back as it is.
        /// </summary>
        public static string Compact(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            return System.Text.RegularExpressions.Regex.Replace(text.Trim(), @"\s+", " ");
        }

        /// <summary>
        /// The text between the first open character and the next close character after it, e.g.
        /// "Index[12]" between '[' and ']' gives "12"; an empty string when either is missing.
        /// </summary>
        public static string GetBetween(this string text, char open, char close)
        {
            if (text == null)
                return null;

            var start = text.IndexOf(open);
            if (start < 0)
                return string.Empty;

            var end = text.IndexOf(close, start + 1);
            return end < 0 ? string.Empty : text.Substring(start + 1, end - start - 1);
        }

        /// <summary>
        /// The text with the given text before and after it, e.g. "from" with " " gives " from ".
        /// </summary>
        public static string SurroundWith(this string text, string with)
        {
            return with + text + with;
        }

        /// <summary>
        /// The text inside the given braces, square brackets unless told, e.g. "Orders" gives
        /// "[Orders]" and with Round gives "(Orders)".
        /// </summary>
        public static string SurroundWith(this string text, BracesEnum braces = BracesEnum.Square)
        {
            return braces switch
            {
                BracesEnum.Curly => "{" + text + "}",
                BracesEnum.Round => "(" + text + ")",
                BracesEnum.Angular => "<" + text + ">",
                _ => "[" + text + "]"
            };
        }

        /// <summary>
        /// The text inside square brackets, e.g. "Filepath" gives "[Filepath]".
        /// </summary>
        public static string SurroundWithSquareBrackets(this string text)
        {
            return text.SurroundWith(BracesEnum.Square);
        }

        /// <summary>
        /// Doubles each backslash, so that a Windows path or a value written between double quotes
        /// into an R script or a JavaScript file reads back as the same text. Null stays null.
        /// </summary>
        public static string UnEscapeString(this string text)
        {
            return text?.Replace(@"\", @"\\");
        }

        /// <summary>
        /// The part of the array that starts at index and holds length items.
        /// </summary>
        public static T[] SubArray<T>(this T[] data, int index, int length)
        {
            var result = new T[length];
            Array.Copy(data, index, result, 0, length);
            return result;
        }

        /// <summary>
        /// The same as RemoveString with an ordinal comparison: the text without any occurrence of
        /// value. Null stays null.
        /// </summary>
        public static string RemoveStringAllOccurrence(this string text, string value)
        {
            return text.RemoveString(value);
        }

        /// <summary>
        /// Replaces every occurrence of lookFor, compared ordinally, with replaceWith (nothing when
        /// null). Null or empty text, or an empty lookFor, comes back as it is.
        /// </summary>
        public static string ReplaceAll(this string text, string lookFor, string replaceWith)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(lookFor))
                return text;

            return text.Replace(lookFor, replaceWith ?? string.Empty, StringComparison.Ordinal);
        }

        /// <summary>
        /// The text as Common.BuildDescriptionFromCamelCase gives it, e.g. "MaxRetries" gives
        /// "Max Retries".
        /// </summary>
        public static string BuildDescriptionFromCamelCase(this string name, bool replaceUnderscores)
        {
            return Common.BuildDescriptionFromCamelCase(name, replaceUnderscores);
        }

        /// <summary>
        /// Whether the text is a valid name (see Common.IsValidName).
        /// </summary>
        public static bool IsValidName(this string name, bool allowSpaces = false)
        {
            return Common.IsValidName(name, allowSpaces);
        }

        /// <summary>
        /// Whether the path names a flow document, by its file type.
        /// </summary>
        public static bool IsFlowDocument(this string path)
        {
            return path.GetFileType().IsFlowDocument();
        }

        /// <summary>
        /// Whether the path names a resource catalog file, by its file type.
        /// </summary>
        public static bool IsCatalogDocument(this string path)
        {
            return path.GetFileType().IsCatalogFile();
        }

        /// <summary>
        /// Whether the path names a data model, by its file type.
        /// </summary>
        public static bool IsDataModelDocument(this string path)
        {
            return path.GetFileType().IsDataModel();
        }

        /// <summary>
        /// Whether the path names a report model, by its file type.
        /// </summary>
        public static bool IsReportDocument(this string path)
        {
            return path.GetFileType() == FileType.Rmd;
        }

        /// <summary>
        /// Whether the path names a predictive analytics canvas (.pac) or model (.acm).
        /// </summary>
        public static bool IsAnalyticsDocument(this string path)
        {
            return path.GetFileType() is FileType.Pac or FileType.Acm;
        }

        public static bool IsAiTemplate(this string path)
        {
            return path.GetFileType() == FileType.Agnt;
        }

        public static bool IsPromptAgent(this string path)
        {
            return path.GetFileType() == FileType.PromptAgent;
        }

        #region Nodes
        // A path such as "Action.Input.Field" is a list of nodes parted by a separator, '.' unless
        // told. Node indexes count from 0; -1 stands for the last node. Where a node index is left
        // out it is 1, the node that follows the action name.

        private static int GetNodeIndex(string[] nodes, int index)
        {
            return index < 0 ? nodes.Length + index : index;
        }

        /// <summary>
        /// The number of nodes in the path; 0 for a null or empty path.
        /// </summary>
        public static int GetNodeCount(this string path, char separator = '.')
        {
            return string.IsNullOrEmpty(path) ? 0 : path.Split(separator).Length;
        }

        /// <summary>
        /// The text before the first separator, e.g. "Action.Input.Field" gives "Action"; the whole
        /// path when it has no separator.
        /// </summary>
        public static string GetFirstNode(this string path, char separator = '.')
        {
            if (path == null)
                return null;

            var index = path.IndexOf(separator);
            return index < 0 ? path : path.Substring(0, index);
        }

        /// <summary>
        /// The text after the last separator, e.g. "Action.Input.Field" gives "Field"; the whole
        /// path when it has no separator.
        /// </summary>
        public static string GetLastNode(this string path, char separator = '.')
        {
            if (path == null)
                return null;

            return path.Substring(path.LastIndexOf(separator) + 1);
        }

        /// <summary>
        /// The node at the index, e.g. "Action.Input.Field" at 1 gives "Input"; an empty string when
        /// the path has no such node.
        /// </summary>
        public static string GetNode(this string path, int index = 1, char separator = '.')
        {
            if (string.IsNullOrEmpty(path))
                return string.Empty;

            var nodes = path.Split(separator);
            index = GetNodeIndex(nodes, index);
            return index >= 0 && index < nodes.Length ? nodes[index] : string.Empty;
        }

        /// <summary>
        /// The nodes from startIndex on, e.g. "Action.Input.Rec.Field" from 1 gives "Input.Rec.Field";
        /// an empty string when the path has fewer nodes.
        /// </summary>
        public static string GetNodes(this string path, int startIndex, char separator = '.')
        {
            if (string.IsNullOrEmpty(path))
                return string.Empty;

            var nodes = path.Split(separator);
            startIndex = GetNodeIndex(nodes, startIndex);
            return startIndex >= nodes.Length
                ? string.Empty
                : string.Join(separator.ToString(), nodes.Skip(Math.Max(0, startIndex)));
        }

        /// <summary>
        /// The path without the node at the index, e.g. "Union.Input1.Field" gives "Union.Field";
        /// a path without such a node comes back unchanged.
        /// </summary>
        public static string RemoveNode(this string path, int index = 1, char separator = '.')
        {
            if (string.IsNullOrEmpty(path))
                return path;

            var nodes = path.Split(separator).ToList();
            index = GetNodeIndex(nodes.ToArray(), index);
            if (index < 0 || index >= nodes.Count)
                return path;

            nodes.RemoveAt(index);
            return string.Join(separator.ToString(), nodes);
        }

        /// <summary>
        /// The path with name inserted as the node at the index, e.g. "Action.Field" with "Output"
        /// gives "Action.Output.Field"; an index past the last node appends name.
        /// </summary>
        public static string InsertNode(this string path, string name, int index = 1, char separator = '.')
        {
            if (path == null)
                return null;

            var nodes = path.Split(separator).ToList();
            index = GetNodeIndex(nodes.ToArray(), index);
            nodes.Insert(Math.Clamp(index, 0, nodes.Count), name);
            return string.Join(separator.ToString(), nodes);
        }

        /// <summary>
        /// The path with the node at the index replaced by name, e.g. "Old.Input.Field" at 0 with
        /// "New" gives "New.Input.Field"; a path without such a node comes back unchanged.
        /// </summary>
        public static string ReplaceNode(this string path, int index, string name, char separator = '.')
        {
            if (path == null)
                return null;

            var nodes = path.Split(separator);
            index = GetNodeIndex(nodes, index);
            if (index < 0 || index >= nodes.Length)
                return path;

            nodes[index] = name;
            return string.Join(separator.ToString(), nodes);
        }

        /// <summary>
        /// The path after its first separator, e.g. "Action.Input.Field" gives "Input.Field"; an
        /// empty string when the path has a single node.
        /// </summary>
        public static string RemoveFirstNode(this string path, char separator = '.')
        {
            if (path == null)
                return null;

            var index = path.IndexOf(separator);
            return index < 0 ? string.Empty : path.Substring(index + 1);
        }

        /// <summary>
        /// The same as RemoveFirstNode.
        /// </summary>
        public static string StripFirstNode(this string path, char separator = '.')
        {
            return path.RemoveFirstNode(separator);
        }

        /// <summary>
        /// The path before its last separator, e.g. "Action.Input.Field" gives "Action.Input"; an
        /// empty string when the path has a single node.
        /// </summary>
        public static string RemoveLastNode(this string path, char separator = '.')
        {
            if (path == null)
                return null;

            var index = path.LastIndexOf(separator);
            return index < 0 ? string.Empty : path.Substring(0, index);
        }

        /// <summary>
        /// The same as RemoveLastNode.
        /// </summary>
        public static string StripLastNode(this string path, char separator = '.')
        {
            return path.RemoveLastNode(separator);
        }
        #endregion Nodes

        #region Files
        // Shorthands for the FilePath, CloudPath and XmlConverter methods of the same names.

        public static bool FileExists(this string path, IFileContext context = null)
        {
            return FilePath.FileExists(path, context);
        }

        public static void DeleteFile(this string path, IFileContext context = null)
        {
            FilePath.DeleteFile(path, context);
        }

        public static bool DirectoryExists(this string path, IFileContext context = null)
        {
            return FilePath.DirectoryExists(path, context);
        }

        public static string[] GetFiles(this string directory, string filter = null, SearchOption option = SearchOption.TopDirectoryOnly)
        {
            return FilePath.GetFiles(directory, filter, option);
        }

        public static void DeleteDirectory(this string directory, bool recursive)
        {
            FilePath.DeleteDirectory(directory, recursive);
        }

        public static void DeleteDirectoryContents(this string path, bool recursive = false)
        {
            FilePath.DeleteDirectoryContents(path, recursive);
        }

        public static string ReadAllText(this string path, IFileContext context = null)
        {
            return FilePath.ReadAllText(path, context);
        }

        public static bool IsCloudPath(this string path)
        {
            return CloudPath.IsCloudPath(path);
        }

        public static string GetFileName(this string path)
        {
            return FilePath.GetFileName(path);
        }

        public static string GetFileNameWithoutExtension(this string path)
        {
            return FilePath.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// The extension of the path without its dot, e.g. "report.pdf" gives "pdf".
        /// </summary>
        public static string GetFileTypeStr(this string path)
        {
            return FilePath.GetExtensionWithoutDot(path);
        }

        public static string GetDirectoryName(this string path, bool throwExceptionOnError = true)
        {
            return FilePath.GetDirectoryName(path, throwExceptionOnError);
        }

        public static T XmlToClassObject<T>(this string xml)
        {
            return XmlConverter.XmlToClassObject<T>(xml);
        }

        public static object XmlToClassObject(this string xml, Type type)
        {
            return XmlConverter.XmlToClassObject(xml, type);
        }
        #endregion Files

        /// <summary>
        /// Splits the text at delimiter into at most maxTokens tokens (-1 or 0: no limit; the last token
        /// keeps the rest) and gives the token at returnToken counting from the left, e.g. "a-b-c" with
        /// "-" gives "a", and with returnToken 1 and maxTokens 2 gives "b-c". An index past the tokens
        /// gives an empty string; null stays null.
        /// </summary>
        public static string LSplit(this string text, string delimiter, int returnToken = 0, int maxTokens = -1)
        {
            if (text == null || string.IsNullOrEmpty(delimiter))
                return text;

            var tokens = maxTokens > 0
                ? text.Split(delimiter, maxTokens, StringSplitOptions.None)
                : text.Split(delimiter, StringSplitOptions.None);

            return returnToken >= 0 && returnToken < tokens.Length ? tokens[returnToken] : string.Empty;
        }

        /// <summary>
        /// As LSplit, but tokens are split off and counted from the right: "a-b-c" with "-" gives "c",
        /// and with returnToken 1 and maxTokens 2 gives "a-b".
        /// </summary>
        public static string RSplit(this string text, string delimiter, int returnToken = 0, int maxTokens = -1)
        {
            if (text == null || string.IsNullOrEmpty(delimiter))
                return text;

            var tokens = new List<string>();
            var end = text.Length;
            while (maxTokens <= 0 || tokens.Count < maxTokens - 1)
            {
                var index = end > 0 ? text.LastIndexOf(delimiter, end - 1, end, StringComparison.Ordinal) : -1;
                if (index < 0)
                    break;

                tokens.Add(text.Substring(index + delimiter.Length, end - index - delimiter.Length));
                end = index;
            }

            tokens.Add(text.Substring(0, end));

            return returnToken >= 0 && returnToken < tokens.Count ? tokens[returnToken] : string.Empty;
        }

        /// <summary>
        /// Doubles each single ampersand so that a label shows it instead of taking it as an access
        /// key: "A&amp;B" gives "A&amp;&amp;B"; a pair already doubled stays as it is.
        /// </summary>
        public static string BuildDisplayAmpersand(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            return System.Text.RegularExpressions.Regex.Replace(text, "(?<!&)&(?!&)", "&&");
        }

        /// <summary>
        /// Trims the text and cuts every run of white space inside it to one space: "  a   b " gives "a b".
        /// </summary>
        public static string TrimExtraMiddleSpace(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            return System.Text.RegularExpressions.Regex.Replace(text.Trim(), @"\s+", " ");
        }

        /// <summary>
        /// Puts a space in place of each character that is neither a letter, a digit nor white space:
        /// "get_User-Info" gives "get User Info".
        /// </summary>
        public static string ReplaceAllSpecialCharWithSpace(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            var chars = text.ToCharArray();
            for (var i = 0; i < chars.Length; i++)
            {
                if (!char.IsLetterOrDigit(chars[i]) && !char.IsWhiteSpace(chars[i]))
                    chars[i] = ' ';
            }

            return new string(chars);
        }

        /// <summary>
        /// Percent-encodes the text for use in a URL (RFC 3986: all but letters, digits and "-._~").
        /// </summary>
        public static string EncodeURL(this string text)
        {
            return string.IsNullOrEmpty(text) ? text : Uri.EscapeDataString(text);
        }

        /// <summary>
        /// Decodes the percent-encoded sequences of a URL text; the reverse of EncodeURL.
        /// </summary>
        public static string DecodeURL(this string text)
        {
            return string.IsNullOrEmpty(text) ? text : Uri.UnescapeDataString(text);
        }

        /// <summary>
        /// The JSON text indented for reading; text that is not JSON comes back unchanged.
        /// </summary>
        public static string BeautifyJson(this string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return json;
            }

            try
            {
                using var document = System.Text.Json.JsonDocument.Parse(json);
                return System.Text.Json.JsonSerializer.Serialize(document.RootElement,
                    new System.Text.Json.JsonSerializerOptions { WriteIndented = true });
            }
            catch (System.Text.Json.JsonException)
            {
                return json;
            }
        }

        /// <summary>
        /// Swaps the double quotes around a path for spaces and trims them, so "C:\a b.txt" (with
        /// its quotes) gives C:\a b.txt.
        /// </summary>
        public static string ReplaceQoutesWithSpace(this string text)
        {
            return text?.Replace("\"", " ").Trim();
        }

        /// <summary>
        /// Splits a list of file paths on the spaces between them; a path holding spaces is written
        /// in double quotes and keeps them, so a.txt "b c.txt" gives a.txt and "b c.txt".
        /// </summary>
        public static string[] GetSpaceSeparatedFilepaths(this string text)
        {
            return System.Text.RegularExpressions.Regex.Matches(text, "\"[^\"]*\"|[^\\s\"]+")
                .Select(match => match.Value).ToArray();
        }
    }
}
