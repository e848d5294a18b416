using System.Linq;
using Selmerel.Core;
using PaginationFieldsPageNumber = Selmerel.DataTransfer.REST.PaginationFieldsPageNumber;

namespace Selmerel.WindowsControls.RestApi
{
    public partial class ApiPaginationPageNumberControlWPF : ApiPaginationControlBaseWPF
    {
        /// <summary>
        /// Blocks the change handlers while RefreshView loads values, so they are not written back.
        /// </summary>
        private bool _refreshing;

        public ApiPaginationPageNumberControlWPF()
        {
            InitializeComponent();
            numericUpDownStartPage.ValueChanged += numericUpDownStartPage_ValueChanged;
            numericUpDownEndPage.ValueChanged += numericUpDownEndPage_ValueChanged;
            comboBoxParameter.SelectionChanged += comboBoxParameter_SelectedIndexChanged;
        }

        private PaginationFieldsPageNumber PaginationFields => ItemData?.PaginationFields as PaginationFieldsPageNumber;

        protected override void RefreshView()
        {
            if (PaginationFields == null)
                return;

            _refreshing = true;
            numericUpDownStartPage.Value = PaginationFields.StartPageNumber;
            numericUpDownEndPage.Value = PaginationFields.EndPageNumber;

            comboBoxParameter.Items.Clear();
            ItemData.RestParameters.ForEach(p => comboBoxParameter.Items.Add(p.Name));

            // A stored name that no longer matches a request parameter is dropped.
            if (!ItemData.RestParameters.Any(p => p.Name == PaginationFields.PageNumberParameterName))
                PaginationFields.PageNumberParameterName = null;

            comboBoxParameter.SelectedItem = PaginationFields.PageNumberParameterName;
            _refreshing = false;
        }

        // A cleared box stores 0, as the page number then is not set.
        private void numericUpDownStartPage_ValueChanged(object sender, System.EventArgs e)
        {
            if (_refreshing || PaginationFields == null) return;
            PaginationFields.StartPageNumber = (long)(numericUpDownStartPage.Value ?? 0);
        }

        private void numericUpDownEndPage_ValueChanged(object sender, System.EventArgs e)
        {
            if (_refreshing || PaginationFields == null) return;
            PaginationFields.EndPageNumber = (long)(numericUpDownEndPage.Value ?? 0);
        }

        private void comboBoxParameter_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_refreshing || comboBoxParameter.SelectedItem == null || PaginationFields == null) return;
            PaginationFields.PageNumberParameterName = comboBoxParameter.SelectedItem.ToString();
        }
    }
}
