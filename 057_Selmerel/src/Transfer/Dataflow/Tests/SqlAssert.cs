/*
 * Compares SQL text in tests while ignoring comments, blank lines and indentation.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Text.RegularExpressions;

namespace Selmerel.Transfer.Dataflow.Tests;

public static class SqlAssert
{
    public static void AreEqual(string expected, string actual)
    {
        Assert.AreEqual(NormalizeSql(expected), NormalizeSql(actual));
    }

    public static string NormalizeSql(string sql)
    {
        var lines = sql.Split('\n');
            
        // For example, "SELECT a -- x\n\n  FROM t" becomes "SELECT a FROM t". A "--" inside a
        // string literal is also cut off.
        var cleanLines = lines.Select(line => Regex.Replace(line, @"--.*$", ""))
                              .Select(line => line.Trim())
                              .Where(line => !string.IsNullOrWhiteSpace(line));

        return string.Join(" ", cleanLines).Trim();
    }
}
