/*
 * Lets the user pick one or more endpoints from a dropdown. Setting Endpoints fills the dropdown
 * with a sorted copy of the list. OK requires at least one selection, then stores the selection in
 * SelectedEndpoints and closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
    public partial class FormApiBrowserSelectEndpointsWPF : OKCancelDialogFormWPF
    {
        public List<string> Endpoints
        {
            get => _endpoints;
            set
            {
                _endpoints = value;
                // Each assignment refills the dropdown.
                AddItemsToDropDown();
            }
        }
        public bool IsValidated { get; set; }

        private List<string> _endpoints = new List<string>();
        public List<string> SelectedEndpoints { get; set; } = new List<string>();

        public FormApiBrowserSelectEndpointsWPF()
        {
            InitializeComponent();
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            if (!ValidateInput())
            {
                // The dialog stays open until at least one endpoint is selected.
                return;
            }

            SelectedEndpoints = GetSelectedEndpoints();
            Close();
        }

        private List<string> GetSelectedEndpoints()
        {
            return endpointsMultiSelectDropDown.SelectedItems;
        }

        public void AddItemsToDropDown() 
        {

            // The dropdown gets a copy of the list, so sorting its items leaves the caller's list
            // in its original order.
            endpointsMultiSelectDropDown.ItemsSource = Endpoints.ToList();
            endpointsMultiSelectDropDown.ItemsSource.Sort();
        
        }

        public bool ValidateInput()
        {
            // A null selection and an empty selection are both rejected.
            if (endpointsMultiSelectDropDown.SelectedItems == null || !endpointsMultiSelectDropDown.SelectedItems.Any())
            {
                InfoBoxWPF.ShowValidation(Localizable.Messages.ApiImport_EndpointSelect_Warning.Text);

                return false;
            }

            return true;
        }

    }
}
