/*
 * Wizard page that hosts the editor for choosing or naming the destination Parquet file, adding no
 * logic of its own.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(Title = "Destination Parquet File", Tooltip = "Specify your destination file. Either pick an existing file to override by clicking on the Open button to locate a Apache Parquet (.parquet) file you want to use as your destination file or write down the path of a new file.")]
    public class WizardPageFileParquetDestinationWPF : WizardPageFlowBaseWPF
    {
        /// <summary>
        /// With no CanMoveNext override, advancing depends only on the base page.
        /// </summary>
        protected override Type EditorControlType => typeof(PageFileParquetDestinationWPF);
    }
}
