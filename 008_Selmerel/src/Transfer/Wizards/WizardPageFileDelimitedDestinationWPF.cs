/*
 * Wizard page for a delimited destination file. After the base validation passes, it pushes the
 * filter expression into the editor and saves the editor's settings as defaults.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;


namespace Selmerel.Transfer.Wizards;

/// <summary>
/// Wizard page class for defining Delimited Destination
/// </summary>
[PageProperties(ImageName = "DelimitedFilePage", Title = "Destination Delimited File", Tooltip = "Specify your destination file. Either pick an existing file to override by clicking on the " +
	"�Open� button to locate a Comma-Separated-Value (CSV) file you want to use as your destination file or write down the path of a new file.")]
public class WizardPageFileDelimitedDestinationWPF : WizardPageFlowBaseWPF
{
    protected override Type EditorControlType => typeof(PageFileDelimitedDestination);

    public override bool CanMoveNext
    {
        get
        {
            var pageFileDelimitedDestination = editorControl as PageFileDelimitedDestination;

            if (!base.CanMoveNext)
                return false;
            
            // These steps run only after validation succeeds, so a rejected page neither applies
            // the filter nor overwrites stored defaults.
            pageFileDelimitedDestination?.SetFilterExpression();
            pageFileDelimitedDestination.SaveDefaults();
            return true;
        }
    }
}
