// Stand-in for Markdown.Xaml's Markdown (no registry serves it), written from the calls this product makes; not the
// vendor's code. The served Markdig.Wpf turns the text into the flow document.
using System.Windows.Documents;

namespace Markdown.Xaml
{
    public class Markdown
    {
        public FlowDocument Transform(string text) => Markdig.Wpf.Markdown.ToFlowDocument(text ?? string.Empty);
    }
}
