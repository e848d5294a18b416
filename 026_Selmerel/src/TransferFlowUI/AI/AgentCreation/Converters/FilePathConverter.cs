/*
 * WPF converter that shortens paths longer than 50 characters for display. It keeps the first two
 * segments and the file name and cuts the middle down to fit. Null and non-string values give
 * their ToString text or an empty string. ConvertBack throws, so bindings must be one-way.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;

namespace Selmerel.TransferFlowUI.AI.AgentCreation.Converters
{
    public class FilePathConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string fullPath && !string.IsNullOrEmpty(fullPath))
            {
                try
                {
                    // If path is short enough, return as-is
                    if (fullPath.Length <= 50)
                    {
                        return fullPath;
                    }

                    string[] pathParts = fullPath.Split(Path.DirectorySeparatorChar);
                    // With fewer than three segments there is no middle to cut, so the path is
                    // returned whole even when it is longer than 50 characters.
                    if (pathParts.Length < 3)
                    {
                        return fullPath;
                    }

                    const int maxLength = 50;

                    // Example: "C:\Users\someone\Documents\Projects\Agents\Config\settings.json"
                    // has 63 characters. The root is "C:\Users" (8) and the file is
                    // "settings.json" (13).
                    string root = pathParts[0] + Path.DirectorySeparatorChar + pathParts[1];
                    string fileName = pathParts[pathParts.Length - 1];

                    // Five characters are kept back for the two separators around the middle and
                    // the "..." marker. In the example, 50-8-13-5 gives 24.
                    int remainingLength = maxLength - root.Length - fileName.Length - 5;
                    if (remainingLength <= 0)
                    {
                        // When the root and file name leave no room, the whole middle becomes
                        // "...".
                        return root + @"\...\" + fileName;
                    }

                    var middleParts = new string[pathParts.Length - 2];
                    Array.Copy(pathParts, 2, middleParts, 0, pathParts.Length - 2);

                    string middlePath = string.Join(Path.DirectorySeparatorChar.ToString(), middleParts);

                    // If middle path fits, return as-is
                    if (middlePath.Length <= remainingLength)
                    {
                        return fullPath;
                    }

                    // The example's 40-character middle is cut to "someone\Documents\Projec..."
                    // and gives exactly 50 characters:
                    // "C:\Users\someone\Documents\Projec...\settings.json".
                    string truncatedMiddle = middlePath.Substring(0, remainingLength) + "...";

                    return $@"{root}\{truncatedMiddle}\{fileName}";
                }
                catch
                {
                    // Fallback: simple truncation if path processing fails
                    return fullPath.Length > 50 ? fullPath.Substring(0, 47) + "..." : fullPath;
                }
            }
            else
            {
                return value?.ToString() ?? string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
