/*
 * Wizard page for a COBOL source. Once base validation passes, it records the chosen encoding as a
 * default, requires a copybook path and makes sure the layout has metadata before advancing. The
 * metadata is rebuilt through the editor control when it is missing or when the editor flags a
 * rebuild as pending. If it is still missing afterwards, the page stays where it is without a
 * message.
 */
using System;
using System.IO;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Cobol;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using DefaultManager = Selmerel.BaseControls.Common.DefaultManager;

namespace Selmerel.Transfer.Wizards;

/// <summary>
/// Wizard page class for defining Cobol Source
/// </summary>
[PageProperties(ImageName = "CobolFilePage", Title = "Cobol Source", Tooltip = "Specify Cobol Source Information")]
public class WizardPageFileCobolSourceWPF : WizardPageFlowBaseWPF
{
    /// <summary>
    /// Refreshed from the item's layout on each check when the item is a COBOL source.
    /// </summary>
    public CobolLayout CobolLayout { get; set; }

    protected override Type EditorControlType => typeof(PageFileCobolSourceWPF);

    public override bool CanMoveNext
    {
        get
        {
            var itemData = ItemData as DataflowItemDataSourceCobol;
            var editorControlPageFileCobolSourceWPF = editorControl as PageFileCobolSourceWPF;

            if (itemData != null)
            {
                CobolLayout = itemData.Layout as CobolLayout;
            }

            if (!base.CanMoveNext)
                return false;

            // The encoding is stored as the default even if the copybook check below then fails.
            DefaultManager.EncodingSourceCobol = CobolLayout.ReaderOptions.Encoding;

            if (string.IsNullOrEmpty(CobolLayout.ReaderOptions.CopybookFilePathResolved.Path))
            {
                InfoBoxWPF.ShowError(Messages.COBOLCopybookFilePathMustBeProvided.Text);
                return false;
            }

            if (CobolLayout.Meta == null || editorControlPageFileCobolSourceWPF._RebuildMetaPending)
            {
                editorControlPageFileCobolSourceWPF.CreateMetaObject();
            }

            if (CobolLayout.Meta == null)
                return false;

            return true;
        }
    }
}
