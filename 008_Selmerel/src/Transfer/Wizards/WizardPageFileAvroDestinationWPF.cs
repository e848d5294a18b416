/*
 * Wizard page for choosing the destination Avro file. It only names the editor control, so whether
 * the user can move to the next page depends on the flow base page's validation.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.WizardControls.Source_and_Destination.Avro;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards;

/// <summary>
/// Wizard page class for defining Avro Desintaion
/// </summary>
[PageProperties(Title = "Destination Avro File", Tooltip = "Specify your destination file. Either pick an existing file to override by clicking on the Open button to locate a Apache Avro (.Avro) file you want to use as your destination file or write down the path of a new file.")]
public class WizardPageFileAvroDestinationWPF : WizardPageFlowBaseWPF
{
    protected override Type EditorControlType => typeof(PageFileAvroDestinationControlWPF);
}
