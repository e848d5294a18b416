/*
 * Grid editor for the fields of a source delimited layout. It marks itself as a non-destination
 * layout and supplies the column captions that the base editor builds its grid from.
 */
using System;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinGrid.Rendering;
using Selmerel.WindowsControls;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win;
using System.Windows.Forms;
using Selmerel.Localization;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
    internal class SourceDelimitedFieldsEditor : DelimitedFieldsEditor
    {
		public  SourceDelimitedFieldsEditor()
		{
			IsDestinationLayout = false;
		}

		protected override void BuildGrid()
		{
			string[] fields = new string[]{"Sequence", "Name", "Header", "Data Type", "Format", "Allows Null", "Description" };

			base.BuildGrid(fields);

		}


    }
}
