/*
 * Parses a path string into an optional protocol prefix plus a list of node names, splitting on
 * both slash kinds. ToString rebuilds the path as the protocol followed by the nodes joined with
 * FilePath.DirectorySeparatorChar. The string constructor first passes the input through
 * CloudPath.SubstitutePath, then RemoveProtocol sets Protocol as a side effect while stripping it.
 * The two-path constructor resolves a relative path against an absolute one. MakeRelativeUri,
 * GetCommonPath and RemoveRelativeCharacters derive new instances from the Nodes lists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.IO;

namespace Selmerel.Core
{
    public class UriPath
    {
        public const string STR_Prot_http = "http://";
        public const string STR_Prot_https = "https://";
        public const string STR_Prot_ftp = "ftp://";
        public const string STR_Prot_tcp = "tcp://";
        public const string STR_Prot_car = "car://";
        public const string STR_Prot_file = "file://";
        /// <summary>
        /// STR_Prot_SharedDrive and STR_Prot_smb hold the same two-backslash text, so a parsed
        /// Protocol can never tell them apart.
        /// </summary>
        public const string STR_Prot_SharedDrive = @"\\";
        /// <summary>
        /// Static rather than const because it is built from the platform separator: cp:\ on
        /// Windows, cp:/ elsewhere.
        /// </summary>
        public static string STR_Prot_Cp = $"cp:{System.IO.Path.DirectorySeparatorChar}";
        public const string STR_Prot_Em = @"em:\";
        public const string STR_Prot_smb = @"\\";
        public const string STR_Prot_S3 = "s3://";
        private static readonly List<string> Protocols = new List<string>
        {
            STR_Prot_ftp,
            STR_Prot_http,
            STR_Prot_https,
            STR_Prot_tcp,
            STR_Prot_car,
            STR_Prot_file,
            STR_Prot_SharedDrive,
            STR_Prot_Cp,
            STR_Prot_smb,
            STR_Prot_Em,
            "Pub://"
        };
        /// <summary>
        /// Segments after the protocol; a leading, trailing or doubled separator yields an empty
        /// node, e.g. "a/b/" gives [a, b, ""].
        /// </summary>
        public List<string> Nodes = new List<string>();
        /// <summary>
        /// Holds the substituted input string, not the ToString form. Instances from the private
        /// constructor, and from the non-protocol branch of the two-path constructor, leave it
        /// null.
        /// </summary>
        public string Path;
        private UriPath()
        {
        }

        public UriPath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                throw new ArgumentNullException("path");

            Path = path = CloudPath.SubstitutePath(path);
            // Example: "C:\data\x.txt" sets Protocol to "C:\" and Nodes to [data, x.txt].
            foreach (string s in RemoveProtocol(path).Split(new[] { '\\', '/' }))
                Nodes.Add(s?.Trim() ?? string.Empty);
        }

        public UriPath(UriPath absoluteUri, string relativePath)
        {
            // Parsing the relative string also detects its protocol, which selects the branch
            // below.
            var childUri = new UriPath(relativePath);

            //if childUri contains protocol, return child uri path
            //if childUri does not contain protocol then 
            // add its nodes to the parent uri.

            if (!string.IsNullOrWhiteSpace(childUri.Protocol))
            {
                Protocol = childUri.Protocol;
                Nodes = childUri.Nodes;
                Path = childUri.Path;
            }
            else
            {
                Protocol = absoluteUri.Protocol;

                // Stops one short of the parent's last node, so the relative part resolves against
                // the containing folder. For example, parent [a, b, f.txt] with child [.., c.txt]
                // gives [a, c.txt].
                for (int i = 0; i < absoluteUri.Nodes.Count - 1; i++)
                {
                    Nodes.Add(absoluteUri.Nodes[i]);
                }

                for (int i = 0; i < childUri.Nodes.Count; i++)
                {
                    // A ".." with nothing left to remove fails this test and falls through to the
                    // last branch, so it is kept as a literal node.
                    if (childUri.Nodes[i] == ".." && Nodes.Count > 0)
                    {
                        Nodes.RemoveAt(Nodes.Count - 1);

                    }
                    else if (childUri.Nodes[i] == ".")
                    {
                        continue;
                    }
                    else
                    {
                        Nodes.Add(childUri.Nodes[i]);
                    }
                }
            }
        }

        public string Protocol { get; set; }

        public bool IsCpProtocol => Protocol == STR_Prot_Cp;

        public bool IsEmailProtocol => Protocol == STR_Prot_Em;

        public string LocalPath => this.ToString();

        public UriPath MakeRelativeUri(UriPath absoluteUri)
        {
            // Protocols are compared with ordinal string equality, so "C:\" and "c:\" count as
            // different. In that case the target is returned itself rather than made relative.
            if (absoluteUri.Protocol != Protocol)
                return absoluteUri;

            int i = FindCommonNodes(this, absoluteUri);

            var relativeUri = new UriPath();
            // Adds one ".." for each of this path's nodes after the common prefix, excluding its
            // last node. Example: from [a, b, f.txt] to [a, c, g.txt], the common index is 0,
            // which gives [.., c, g.txt]. The result has a null Protocol and Path.
            for (int j = Nodes.Count - 2; j > i; j--)
                relativeUri.Nodes.Add("..");

            for (int j = i + 1; j < absoluteUri.Nodes.Count; j++)
                relativeUri.Nodes.Add(absoluteUri.Nodes[j]);
            return relativeUri;
        }

        /// <summary>
        /// Returns the index of the last position where both lists match case-sensitively, or -1
        /// when the first nodes differ or either list is empty.
        /// </summary>
        private static int FindCommonNodes(UriPath uri1, UriPath uri2)
        {
            int result = -1;
            for (int i = 0; i < uri1.Nodes.Count; i++)
            {
                if (i >= uri2.Nodes.Count || uri1.Nodes[i] != uri2.Nodes[i])
                    break;
                result = i;
            }
            return result;
        }

        /// <summary>
        /// Compares from the end of both lists using CaseInsensitiveStringComparison and returns
        /// the longest matching suffix as a path without a protocol. For example, [x, a, b] and [y,
        /// a, b] give [a, b].
        /// </summary>
        public static UriPath GetCommonPath(UriPath uri1, UriPath uri2)
        {
            UriPath uriPath1 = uri1.Nodes.Count > uri2.Nodes.Count ? uri1 : uri2;
            UriPath uriPath2 = uriPath1 == uri1 ? uri2 : uri1;
            int num = 0;
            for (int index = 0; index < uriPath2.Nodes.Count; ++index)
            {
                if (!uriPath2.Nodes[uriPath2.Nodes.Count - index - 1].Equals(uriPath1.Nodes[uriPath1.Nodes.Count - index - 1], JaldaLinContext.Comparers.CaseInsensitiveStringComparison))
                    break;
                num = index + 1;
            }

            UriPath uriPath3 = new UriPath();
            uriPath3.Nodes.AddRange(uriPath2.Nodes.GetRange(uriPath2.Nodes.Count - num, num));
            return uriPath3;
        }

        public UriPath RemoveRelativeCharacters()
        {
            var newUri = new UriPath {Path = Path, Nodes = Nodes.CloneObject()};

            //Removes the relative ("." and "..") characters from the uri
            newUri.Nodes.RemoveAll(
                x =>
                {
                    if (x == "." || x == "..")
                    {
                        return true;
                    }

                    return false;
                });

            return newUri;
        }

        private string RemoveProtocol(string filePath)
        {
            var result = filePath;

            // A null Protocol leaves the whole string as the node source.
            Protocol = GetProtocol(filePath);

            if (Protocol != null)
                result = filePath.Substring(Protocol.Length);

            return result;
        }

        public static string GetLocalDrive(string str)
        {
            // A drive letter counts as the protocol: "C:" gives "C:", "C:\x" gives "C:\", and
            // "C:x" or "C:/x" give "C:". The three-character "C:\" falls through and returns null.
            if (str.Length >= 2 && char.IsLetter(str[0]) && str[1] == ':')
            {
                if (str.Length > 3)
                {
                    if (str[2] != '\\')
                        return str.Substring(0, 2);

                    return str.Substring(0, 3);
                }
                else if (str.Length == 2)
                    return str;
            }
            return null;
        }

        /// <summary>
        /// A drive letter takes precedence over the listed prefixes. str must be non-null, since
        /// both checks read it.
        /// </summary>
        public static string GetProtocol(string str) => GetLocalDrive(str) ?? Protocols.FirstOrDefault(str.StartsWith);

        public override string ToString()
        {
            var sb = new StringBuilder();

            if (!string.IsNullOrWhiteSpace(Protocol))
                sb.Append(Protocol);

            // Joins nodes with FilePath.DirectorySeparatorChar whichever slash the input used, so
            // the output can differ from Path.
            for (int i = 0; i < Nodes.Count; ++i)
            {
                if (i != 0)
                    sb.Append(FilePath.DirectorySeparatorChar);
                sb.Append(Nodes[i]);
            }

            return sb.ToString();
        }
    }
}
