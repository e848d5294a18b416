/*
 * Bundles field names, source file name, document text, layout JSON, a cache flag and a
 * cancellation token into one serializable object; Token is default(CancellationToken) unless set.
 */
using System.Threading;

namespace Selmerel.Core.CommonAIModels;
[Serializable]
public class DocumentTemplateDetectorContext
{
    public string FieldNames { get; set; }
    public CancellationToken Token { get; set; }
    public bool UseCache { get; set; }
    public string SourceFileName { get; set; }
    public string DocumentText { get; set; }
    public string DocumentLayoutJson { get; set; }
}
