/*
 * Adds label background and foreground brushes to an AI tree node; each setter raises a change
 * notification carrying the old and the new brush.
 */
using System.Windows.Media;

namespace Selmerel.BaseControls;

public class AiHeaderTreeNodeViewModel(string text, TreeViewBaseWPF treeView) : AiTreeNodeViewModel(text, treeView)
{
    private Brush _labelBackground;
    private Brush _labelForeground;

    #region Properties

    public Brush LabelBackground
    {
        get => _labelBackground;
        set
        {
            // The old brush is captured before the field is overwritten, so the notification can
            // carry both values.
            var oldValue = LabelBackground;
            _labelBackground = value;
            OnPropertyChanged(oldValue, LabelBackground, nameof(LabelBackground));
        }
    }

    public Brush LabelForeground
    {
        get => _labelForeground;
        set
        {
            var oldValue = _labelForeground;
            _labelForeground = value;
            OnPropertyChanged(oldValue, LabelForeground, nameof(LabelForeground));
        }
    }

    #endregion
}
