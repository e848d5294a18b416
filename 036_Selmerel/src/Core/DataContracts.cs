using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using MassTransit;

namespace Selmerel.Core
{
    [System.Diagnostics.DebuggerDisplay("{Uri}")]
    public class SecurableUriTemplate
    {
        public string BasePath { get; set; } = string.Empty;

        public const string STR_Parameter = @"PARAMETER";

        /// <summary>
        /// These are the query keys recognised by ParseAdditionalInfo; the switch compares them
        /// exactly, so a lower-case key such as "method" is rejected.
        /// </summary>
        public const string STR_METHOD = @"METHOD";

        public const string STR_AUTHPARAM = @"AUTHPARAM";

        public const string STR_PERMISSION = @"PERMISSION";

        public const string STR_YES = @"YES";

        public const string STR_NO = @"NO";

        /// <summary>
        /// Explicit resource type passed to SetUri; when it is null, the ResourceType getter falls
        /// back to the first parsed node.
        /// </summary>
        private string _resourceType;

        public object Data;

        public SecurableUriTemplate()
        {
        }

        /// <summary>
        /// Parses at once unless parseUri is false; a null or blank uri makes SetUri throw
        /// ArgumentNullException.
        /// </summary>
        public SecurableUriTemplate(string uri, string resourceType = null, bool parseUri = true, string description = "")
        {
            SetUri(uri, resourceType, parseUri, description);
        }

        public List<UriNode> Nodes { get; set; } = new List<UriNode>();

        /// <summary>
        /// Returning true here makes a uri with no "://" prefix and no explicit resource type an
        /// error in ParseResourceType; an override returning false lets such a uri through
        /// unchanged.
        /// </summary>
        protected virtual bool HasResourceType
        {
            get { return true; }
        }

        public string Uri { get; set; }

        public string Description { get; set; }

        public string ResourceType
        {
            get => _resourceType ?? Nodes.FirstOrDefault()?.Text;
            set => _resourceType = value;
        }

        public string Path { get; set; }

        public string Permission { get; set; }

        /// <summary>
        /// Holds one entry per METHOD= token, each paired with the template's Description as it
        /// stood at parse time.
        /// </summary>
        public List<(string Method, string description)> Methods { get; set; } = new List<(string, string)>();

        public List<string> AuthParams { get; set; } = new List<string>();

        /// <summary>
        /// Description is assigned before Parse runs so that METHOD entries pick it up. Nodes are
        /// appended to and never cleared, so calling SetUri or Parse twice on one instance
        /// duplicates them.
        /// </summary>
        public void SetUri(string uri, string resourceType = null, bool parseUrl = true, string description = "")
        {
            if (string.IsNullOrWhiteSpace(uri)) throw new ArgumentNullException("uri");
            _resourceType = resourceType;
            Description = description;
            Uri = uri;
            if (parseUrl) Parse();
        }

        /// <summary>
        /// The resource type is stripped first so that "://" is not split into path segments. The
        /// rest is split on '?', and only the text between the first '?' and any second one is read
        /// as the query.
        /// </summary>
        public void Parse()
        {
            var temp = this.Uri;
            temp = this.ParseResourceType(temp);
            var parts = temp.Split('?');
            this.ParseUriPath(parts[0]);
            if (parts.Length > 1) this.ParseAdditionalInfo(parts[1]);
        }

        /// <summary>
        /// Each &amp;-separated token must be exactly KEY=value, so "METHOD" or "A=B=C" throws
        /// CPException, as does any key other than METHOD, PERMISSION or AUTHPARAM. A repeated
        /// PERMISSION keeps the last value, while METHOD and AUTHPARAM entries accumulate.
        /// </summary>
        private void ParseAdditionalInfo(string addInfo)
        {
            if (string.IsNullOrWhiteSpace(addInfo)) return;
            var infos = addInfo.Split('&');
            foreach (string token in infos)
            {
                var t = token.Split('=');
                if (t.Length != 2) throw new CPException(string.Format(Selmerel.Localization.Localizable.Messages.InvalidUriTemplateP0StartingAtP1.Text, this.Uri, token));
                switch (t[0])
                {
                    case STR_METHOD:
                        this.Methods.Add((t[1], Description));
                        break;
                    case STR_PERMISSION:
                        this.Permission = t[1];
                        break;
                    case STR_AUTHPARAM:
                        this.AuthParams.Add(t[1]);
                        break;
                    default:
                        throw new CPException(string.Format(Selmerel.Localization.Localizable.Messages.UnrecognizedTokenP0InUriP1.Text, t[1], Uri));
                }
            }
        }

        private string ParseResourceType(string temp)
        {
            if (!string.IsNullOrWhiteSpace(_resourceType))
            {
                this.Nodes.Add(new UriNode { NodeType = UriNodeType.ResourceType, Text = _resourceType });
            }
            else
            {
                var pos = temp.IndexOf(@"://");
                // A position of 0, as in "://a", counts as no resource type at all.
                if (pos <= 0)
                {
                    if (this.HasResourceType) throw new CPException(string.Format(Selmerel.Localization.Localizable.Messages.UriP0DoesNotHaveAnyResourceTypeSpecified.Text, Uri));
                    return temp;
                }

                var first = temp.Substring(0, pos);
                if (!ResourceTypes.Contains(first, JaldaLinContext.Comparers.CaseInsensitiveComparer))
                    throw new CPException(string.Format(Selmerel.Localization.Localizable.Messages.InvalidResourceTypeP0.Text, first));

                this.Nodes.Add(new UriNode { Text = temp.Substring(0, pos + 3), NodeType = UriNodeType.ResourceType });
                temp = temp.Substring(pos + 3);
            }
            return temp;
        }

        /// <summary>
        /// Empty segments are dropped, so "a//{id}/" yields a Path node "a" and a Parameter node
        /// "{id}".
        /// </summary>
        private void ParseUriPath(string uriPath)
        {
            if (string.IsNullOrEmpty(uriPath)) return;
            BasePath = uriPath;
            var tokens = uriPath.Split('/');
            if (tokens.Length == 0) throw new CPException(string.Format(Selmerel.Localization.Localizable.Messages.InvalidUriPathP0.Text, Uri));
            foreach (string t in tokens.Where(t => !string.IsNullOrEmpty(t)))
            {
                if (this.IsParameter(t)) Nodes.Add(new UriNode { NodeType = UriNodeType.Parameter, Text = t });
                else Nodes.Add(new UriNode { NodeType = UriNodeType.Path, Text = t });
            }
        }

        /// <summary>
        /// Only a whole segment in braces counts: "{id}" is a parameter, while "x{id}" is a path
        /// segment.
        /// </summary>
        private bool IsParameter(string token)
        {
            return token.StartsWith("{")
            && token.EndsWith("}");
        }

        /// <summary>
        /// Holds the names EnumProcessor.GetNames returns for SecurableResourceType; a scheme
        /// prefix in a parsed uri must match one of them.
        /// </summary>
        static readonly string[] ResourceTypes = EnumProcessor.GetNames(typeof(SecurableResourceType)).ToArray();

        /// <summary>
        /// Creates a new Uri with the authorization parameters like METHOD and/or PERMISSION embedded in it in the right format.
        /// </summary>
        /// <returns></returns>
        public string RebuildUri()
        {
            var uri = new StringBuilder();
            uri.Append(Nodes.First().Text);
            uri.Append(Nodes.Skip(1).Select(item => item.Text).ToDelimitedString("/"));
            if (Methods.Count == 0 && AuthParams.Count == 0 && string.IsNullOrWhiteSpace(Permission))
                return Uri = uri.ToString();
            else
            {
                string mp = GetMethodsAndPermisions();
                if (!string.IsNullOrWhiteSpace(mp))
                {
                    uri.Append(@"?");
                    uri.Append(mp);
                }
                return uri.ToString();
            }
        }

        /// <summary>
        /// Puts every METHOD entry first, then every AUTHPARAM, then PERMISSION, all joined with
        /// '&amp;'; besides returning this string, it assigns it to Uri.
        /// </summary>
        private string GetMethodsAndPermisions()
        {
            var uri = new StringBuilder();
            var additionalInfo = new List<string>();
            if(this.Methods != null)
                additionalInfo.AddRange(Methods.Select(item => @"METHOD=" + item.Method));
            if (this.AuthParams != null)
                additionalInfo.AddRange(AuthParams.Select(item => @"AUTHPARAM=" + item));
            if (!string.IsNullOrWhiteSpace(Permission))
                additionalInfo.Add(@"PERMISSION=" + Permission);
            uri.Append(additionalInfo.ToDelimitedString("&"));
            return Uri = uri.ToString();
        }

        /// <summary>
        /// Cuts the uri at the first "?PERMISSION" or, failing that, at "&amp;PERMISSION", and
        /// drops everything after it: "p?METHOD=GET&amp;PERMISSION=R&amp;AUTHPARAM=x" becomes
        /// "p?METHOD=GET". If PERMISSION appears without either prefix, the uri comes back
        /// unchanged.
        /// </summary>
        public static string RemovePermissionFromUri(string uri)
        {
            if (string.IsNullOrEmpty(uri) || uri.IndexOf(STR_PERMISSION) < 0) return uri;
            string ret = string.Empty;
            int index = uri.IndexOf(@"?PERMISSION");
            if (index < 0) index = uri.IndexOf(@"&PERMISSION");
            if (index > -1)
            {
                ret = uri.Substring(0, index);
            }
            else
            {
                ret = uri;
            }
            return ret;
        }

        /// <summary>
        /// Makes the same cut as RemovePermissionFromUri, keyed on "?AUTHPARAM" or
        /// "&amp;AUTHPARAM".
        /// </summary>
        public static string RemoveAuthParamFromUri(string uri)
        {
            if (string.IsNullOrEmpty(uri) || uri.IndexOf(STR_AUTHPARAM) < 0) return uri;
            string ret = string.Empty;
            int index = uri.IndexOf(@"?AUTHPARAM");
            if (index < 0) index = uri.IndexOf(@"&AUTHPARAM");
            if (index > -1)
            {
                ret = uri.Substring(0, index);
            }
            else
            {
                ret = uri;
            }
            return ret;
        }

        /// <summary>
        /// Round-trips the uri through a parsed template, so the uri needs a valid resource type or
        /// CPException is thrown. Any existing PERMISSION is replaced, and METHOD and AUTHPARAM
        /// entries are kept.
        /// </summary>
        public static string ChangePermission(string uri, string perm)
        {
            var tmplate = new SecurableUriTemplate(uri);
            tmplate.Permission = perm;
            return tmplate.RebuildUri();
        }

        /// <summary>
        /// Returns an empty string rather than null when the uri has no PERMISSION entry; an
        /// unparsable uri throws as in the constructor.
        /// </summary>
        public static string GetPermission(string uri)
        {
            var tmplate = new SecurableUriTemplate(uri);
            if (!string.IsNullOrEmpty(tmplate.Permission))
            {
                return tmplate.Permission;
            }
            return string.Empty;
        }

        public static string GetMethod(string uri)
        {
            var tmplate = new SecurableUriTemplate(uri);
            // With no METHOD, FirstOrDefault yields a default tuple whose Method is null, hence
            // the ?? fallback; with several methods only the first is returned.
            return tmplate.Methods.FirstOrDefault().Method ?? string.Empty;
        }

        public static string GetUrlWithoutParams(string uri)
        {
            var tmplate = new SecurableUriTemplate(uri);
            return tmplate.BasePath;
        }
    }

    public static class SecurableResources
    {
        /// <summary>
        /// Each list is loaded on the first access of its property and kept in its field
        /// afterwards; a null result leaves the field null, so the next access loads it again.
        /// </summary>
        static SecurableResourceList _CommandResources;
        static SecurableResourceList _UrlResources;
        static SecurableResourceList _ResourcesDescriptions;

        public static SecurableResourceList CommandResources
        {
            get
            {
                if (_CommandResources == null)
                {
                    _CommandResources = Load("Selmerel.DataContracts.Server.Authorization.Command_Securable_Resources.xml");
                }

                return _CommandResources;
            }
        }

        public static SecurableResourceList UrlResources
        {
            get
            {
                if (_UrlResources == null)
                {
                    _UrlResources = Load("Selmerel.DataContracts.Server.Authorization.Uri_Template_Securable_Resources.xml");
                }

                return _UrlResources;
            }
        }

        public static SecurableResourceList ResourcesDescriptions
        {
            get
            {
                if (_ResourcesDescriptions == null)
                {
                    _ResourcesDescriptions = Load("Selmerel.DataContracts.Server.Authorization.ResourceDescription.xml");
                }

                return _ResourcesDescriptions;
            }
        }

        static SecurableResourceList Load(string fullyQualifiedName)
        {
            // GetManifestResourceStream returns null for an unknown resource name, and
            // StreamReader rejects that with ArgumentNullException.
            using (var s = Assembly.GetExecutingAssembly().GetManifestResourceStream(fullyQualifiedName))
            {
                using (var reader = new StreamReader(s))
                {
                    return new XmlSerializer(typeof(SecurableResourceList)).Deserialize(reader) as SecurableResourceList;
                }
            }
        }
    }

    public class SecurableUrlTree
    {
        public UriTreeNode TopNode { get; set; } = new UriTreeNode();

        public SecurableUrlTree()
        {
            this.TopNode = new UriTreeNode();
        }

        /// <summary>
        /// Each resource Uri is parsed with that resource's Description, so an invalid Uri throws
        /// while Create runs.
        /// </summary>
        public static SecurableUrlTree Create(IEnumerable<SecurableResource> resources)
        {
            var table = new SecurableUrlTree();
            foreach (var res in resources)
            {
                table.Add(res);
            }
            return table;
        }

        public void Add(SecurableResource resource)
        {
            this.Add(new SecurableUriTemplate(resource.Uri, description: resource.Description));
        }

        public void Add(SecurableUriTemplate securableUriTemplate)
        {
            this.TopNode.Add(securableUriTemplate, 0);
        }

        /// <summary>
        /// SplitUri supplies the segments, and the results come back most specific first, as
        /// UriTreeNode.Find orders them.
        /// </summary>
        public List<SecurableUriTemplate> FindMatch(string uri, string method = null)
        {
            return this.TopNode.Find(uri.SplitUri(), new List<SecurableUriTemplate>(), 0, method);
        }
    }

    [System.Diagnostics.DebuggerDisplay("{NodeType} {Text}")]
    public class UriNode
    {
        /// <summary>
        /// Description of the secure resource
        /// </summary>
        public string Description { get; set; }

        public string Text { get; set; }

        public UriNodeType NodeType { get; set; }
    }

    [System.Diagnostics.DebuggerDisplay("{Text}")]
    public class UriTreeNode
    {
        /// <summary>
        /// Children are keyed by segment text under JaldaLinContext's comparer. Every parameter
        /// segment is stored under "*", so all parameter names at one level share a single child.
        /// </summary>
        public Dictionary<string, UriTreeNode> Nodes = new Dictionary<string, UriTreeNode>(JaldaLinContext.Comparers.CaseInsensitiveComparer);

        /// <summary>
        /// Holds, in insertion order, the templates whose node sequence ends exactly at this node;
        /// BestMatch picks among them.
        /// </summary>
        public List<SecurableUriTemplate> Templates = new List<SecurableUriTemplate>();

        /// <summary>
        /// Keep the URI to be available in case we reach the end
        /// </summary>
        public SecurableUriTemplate Uri { get; set; }

        /// <summary>
        /// Holds the segment text of the template that created this node; for a "*" child it keeps
        /// that first parameter name with its braces, which GetParameterValues strips.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// If we reach this node in the tree, then this description applies
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Add this node to the tree.
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="startAt"></param>
        public void Add(SecurableUriTemplate uri, int startAt = 0)
        {
            // Once every node is consumed, this node ends the template; each template ending here
            // overwrites Description, so the last one added wins.
            if (startAt == uri.Nodes.Count)
            {
                this.Description = uri.Description;
                this.Templates.Add(uri);
                return;
            }
            var key = uri.Nodes[startAt].Text;
            // If the URL part is enclosed in {} it is a parameter and in 
            // our URI tree, it must be shown with an *
            var k = key.StartsWith("{") && key.EndsWith("}") ? "*" : key;
            UriTreeNode node;
            // A later template reuses an existing child, so {id} and then {name} at the same level
            // both land in the node created for {id}.
            if (Nodes.TryGetValue(k, out node))
            {
                node.Add(uri, startAt + 1);
                return;
            }

            // Uri remembers the template that first created this node.
            node = new UriTreeNode { Text = key, Uri = uri };
            Nodes[k] = node;
            node.Add(uri, startAt + 1);
        }

        public bool Remove(SecurableUriTemplate uri, int startAt = 0)
        {
            // Past the template's last node, this reports whether the node has no children, and a
            // parent removes a child from Nodes only when that child reports empty.
            if (startAt >= uri.Nodes.Count) return this.Nodes.Count == 0;
            var key = uri.Nodes[startAt].Text;
            var k = key.StartsWith("{") && key.EndsWith("}") ? "*" : key;
            UriTreeNode node;
            if (Nodes.TryGetValue(k, out node))
            {
                if (node.Remove(uri, startAt + 1)) Nodes.Remove(k);
            }

            return this.Nodes.Count == 0;
        }


        public List<SecurableUriTemplate> Find(string[] path, List<SecurableUriTemplate> list = null, int startAt = 0, string method = null)
        {
            if (list == null) list = new List<SecurableUriTemplate>();

            // With a method given, this takes the first template in insertion order that either
            // lists that method or lists no method at all, so an earlier method-less template wins
            // over a later exact match; with a null method it takes the first template.
            SecurableUriTemplate BestMatch()
            {
                return Templates.FirstOrDefault(item =>
                {
                    if (method != null)
                        if (item.Methods.Select(x => x.Method).Contains(method, JaldaLinContext.Comparers.CaseInsensitiveComparer))
                            return true;
                        else return item.Methods.Count == 0;
                    return true;
                });
            }

            if (startAt >= path.Length)
            {
                var f = BestMatch();
                if (f != null) list.Add(f);
                return list;
            }

            UriTreeNode parameteredNode = null;
            // The || short-circuits: when an exact child is found, parameteredNode stays null and
            // the "*" lookup is skipped.
            if (Nodes.TryGetValue(path[startAt], out var node) || Nodes.TryGetValue("*", out parameteredNode))
            {
                list = (node ?? parameteredNode)?.Find(path, list, startAt + 1, method);
            }
            var temp = BestMatch();
            if (temp != null) list.Add(temp);
            return list;
        }

        /// <summary>
        /// Walks the tree like Find and stops at the first segment with neither an exact nor a "*"
        /// child, returning what it has collected. Whenever a level has a "*" child, the segment is
        /// stored under that child's name without braces, so child "{id}" and segment "5" give
        /// id=5, even if the walk then continues through an exact child. Dictionary.Add throws if
        /// the same name occurs twice along the path.
        /// </summary>
        public Dictionary<string, string> GetParameterValues(string[] path, Dictionary<string, string> parameters, int startAt = 0)
        {
            if (parameters == null) parameters = new Dictionary<string, string>();
            if (startAt >= path.Length) return parameters;

            UriTreeNode ppnode = null;     // Path parameter node
            var isPar = this.Nodes.TryGetValue("*", out ppnode);
            if (this.Nodes.TryGetValue(path[startAt], out var node) || isPar)
            {
                if (isPar) parameters.Add(ppnode.Text.Substring(1, ppnode.Text.Length - 2), path[startAt]);
                parameters = (node ?? ppnode)?.GetParameterValues(path, parameters, startAt + 1);
            }

            return parameters;
        }
    }
}
