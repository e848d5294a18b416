using Selmerel.Core.Files;
using Selmerel.Localization;
using DEDrake;

namespace Selmerel.Core
{
    public class PubFileActionPath
    {
        public const string Prefix = "Pub://";

        public PubFileActionPath(IServerComponentHost host)
        {
            Host = host;
        }

        IServerComponentHost Host { get; }

        public string BuildUploadPath(string path, string directory)
        {
            var fileName = FilePath.GetFileName(path).RemoveSurroundingTextQualifiers('"');
            return Prefix + "files" + '/' + directory + '/' + fileName;
        }

        /// <summary>
        /// Returns false for non-Pub paths. Exceptions from ConvertPubToLocal are not caught here.
        /// </summary>
        public bool TryGetPubPath(string pubPath, IFileContext context, out string path)
        {
            path = ConvertPubToLocal(pubPath, context);
            bool isValid = !string.IsNullOrWhiteSpace(path);
            return isValid;
        }

        public string ConvertPubToLocal(string pubPath, IFileContext context)
        {
            // Every double quote becomes a space before trimming, so outer quotes disappear but
            // inner ones turn into spaces.
            pubPath = pubPath.Replace('\"', ' ').Trim();
            var uri = new UriPath(pubPath);

            if (!IsPubFile(uri))
            {
                return string.Empty;
            }

            // A Pub path that cannot be resolved throws SelmerelApiNotFoundException; only non-Pub
            // paths give an empty result.
            return GetAboslutePath(pubPath, context);
        }

        private string GetAboslutePath(string pubPath, IFileContext context)
        {
            var aboslutePath = Host.GetAbsoultePath(pubPath, context);

            if (!string.IsNullOrWhiteSpace(aboslutePath))
            {
                return aboslutePath;
            }

            throw new SelmerelApiNotFoundException(string.Format(Localizable.Strings.CouldNotFindFileInPubDirectory, pubPath));
        }
        private bool IsPubFile(UriPath uri)
        {
            // Requires the exact Prefix casing as the protocol and exactly three nodes.
            return uri.Protocol == Prefix && uri.Nodes.Count == 3;
        }

        public bool IsPubUploadPath(string path)
        {
            // This prefix check ignores case and does not check the node count, so it accepts more
            // paths than IsPubFile.
            return !string.IsNullOrEmpty(path) && path.ToLower().StartsWith(Prefix.ToLower());
        }

        public string GetVirtualPath(string path)
        {
            // A new ShortGuid is generated on each call, so every virtual path gets its own
            // directory segment.
            var langid = ShortGuid.NewGuid().ToString();
            return BuildUploadPath(path, langid);
        }
    }
}
