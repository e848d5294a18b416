using QuaneniaSoftware.SyntaxEditor;
using Selmerel.Transfer;

namespace Selmerel.TransferControls.TextReport
{
  /// <summary>
  /// Represents node-specific parse data for the outlining node.
  /// </summary>
  internal class OutlineNodeParseData : IOutliningNodeParseData
  {
    public bool IndicatorVisible { get; set; }

    public bool IsLanguageTransition { get; set; }

    public string Key { get; set; }

    public bool IsUnused { get; set; }
  }
}
