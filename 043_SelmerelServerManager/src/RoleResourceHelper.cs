/*
 * Validates, reads and builds role resource URIs, and finds the resource tree node that matches a
 * URI. A node's URI is made by walking up to the root and joining header texts, with a method node
 * adding a METHOD query part. FindByUri splits off the path part and takes the method from the
 * parsed template. It then descends the tree one path token per level, matching header texts
 * case-insensitively.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.ServerManager
{
    public class RoleResourceHelper
    {
        public static bool IsValid(string completeUri)
        {
            // Only null, empty or space-containing strings are rejected; other whitespace passes.
            return !string.IsNullOrEmpty(completeUri) && !completeUri.Contains(' ');
        }

        public static string GetCurrentUri(SelmerelDataGridWpf dataGrid, ResourceGridRow selectedRow)
        {
            return dataGrid.GetCellValue(selectedRow, "URLComplete")?.ToString();
        }

        public static string GetUriForNode(ResourceTreeNode node)
        {
            string uri = string.Empty;
            string separator = string.Empty;
            if (node.ParentNode is ResourceTreeNode parentNode)
            {
                uri += GetUriForNode(parentNode);
                separator = uri.EndsWith("//") ? "" : "/";
            }

            if (node.NodeType == ResourceNodeType.MethodNode)
            {
                uri = uri + "?METHOD=" + node.GetHeaderText();
            }
            else
            {
                uri = uri + separator + node.GetHeaderText();
            }

            return uri;
        }

        public static ResourceTreeNode FindByUri(IReadOnlyList<ResourceTreeNode> nodes, string uri)
        {
            if (string.IsNullOrWhiteSpace(uri))
            {
                throw new System.Exception(Localizable.Messages.UriIsNullOrEmpty.Text);
            }

            // Only the part before the first ? is used as the path; the method comes from the
            // template instead.
            string[] tokens = uri.Split('?');
            var uriTemplate = new SecurableUriTemplate(uri);
            string method = uriTemplate.Methods.FirstOrDefault().Item1;
            return FindInNodes(tokens[0], nodes, method);
        }

        private static ResourceTreeNode FindInNodes(string uri, IReadOnlyList<ResourceTreeNode> nodes, string method = null,
            int index = 0)
        {
            string[] tokens = uri.SplitUri();
            
            // Once the index passes the last path token, the method name is matched against the
            // next level.
            string current = index < tokens.Length ? tokens[index] : method;

            foreach (var node in nodes)
            {
                // CheckToken returns true on a mismatch, so this branch handles a matching node.
                // The search follows the first match only and never tries its siblings.
                if (!CheckToken(current, node))
                {
                    if (index == tokens.Length - 1)
                    {
                        return method == null ? node : FindInNodes(uri, node.Nodes, method, index + 1);
                    }

                    if (index == tokens.Length)
                    {
                        return node;
                    }

                    return FindInNodes(uri, node.Nodes, method, index + 1);
                }
            }

            return null;
        }

        private static ResourceTreeNode FindInNodes(
            string[] tokens,
            IReadOnlyList<ResourceTreeNode> nodes,
            int index)
        {
            if (index >= tokens.Length)
                return null;

            foreach (var node in nodes)
            {
                if (string.Equals(node.Text, tokens[index], System.StringComparison.OrdinalIgnoreCase))
                {
                    if (index == tokens.Length - 1)
                        return node;

                    var result = FindInNodes(tokens, node.Nodes, index + 1);
                    if (result != null)
                        return result;
                }
            }

            return null;
        }

        static private bool CheckToken(string token, ResourceTreeNode node)
        {
            string headerText = string.Empty;
            headerText = node.HeaderText.ToString();

            return !token.Equals(headerText, JaldaLinContext.Comparers.CaseInsensitiveStringComparison);
        }
    }
}
