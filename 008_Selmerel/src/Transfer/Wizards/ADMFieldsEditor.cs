/*
 * Sets up a destination-side database fields grid. BuildGrid overrides the base setup: it turns on
 * row numbers, stops users from adding rows, and passes seven fixed column headers to the base
 * BuildGrid(string[]). It then makes the two name columns read-only. Dispose releases the designer
 * container from InitializeComponent before the base class disposes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;


namespace Selmerel.Transfer.Wizards
{
    internal class ADMFieldsEditor : DestinationDatabaseFieldsEditor
    {
        private IContainer components;

        public ADMFieldsEditor()
        {
            InitializeComponent();
        }

        protected override void BuildGrid()
        {

            dataGridView.DisplayRowNumbers = true;
            this.dataGridView.AllowUserToAddRows = false;

            DatabaseInfo.GetProvider();

            List<string> headers = new List<string>();
            headers.Add("Name");
            headers.Add("Column Name");
            headers.Add("Data Type");
            headers.Add("Db Type");
            headers.Add("Length");
            headers.Add("Scale");
            headers.Add("Primary Key");

            BuildGrid(headers.ToArray());

            // Columns are looked up by their header text, so this must follow the BuildGrid call
            // that creates them. The strings must also match the headers listed above exactly.
            dataGridView.Columns["Name"].ReadOnly = true;
            dataGridView.Columns["Column Name"].ReadOnly = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
