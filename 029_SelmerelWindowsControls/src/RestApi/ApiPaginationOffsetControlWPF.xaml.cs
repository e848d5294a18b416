using System.Linq;
using Selmerel.Core;
using PaginationFieldsOffset = Selmerel.DataTransfer.REST.PaginationFieldsOffset;

namespace Selmerel.WindowsControls.RestApi
{
    public partial class ApiPaginationOffsetControlWPF : ApiPaginationControlBaseWPF
    {
        /// <summary>
        /// Blocks the change handlers while RefreshView loads values, so they are not written back.
        /// </summary>
        private bool _refreshing;

        public ApiPaginationOffsetControlWPF()
        {
            InitializeComponent();
            numericUpDownInitialOffset.ValueChanged += numericUpDownInitialOffset_ValueChanged;
            numericUpDownLimit.ValueChanged += numericUpDownLimit_ValueChanged;
            numericUpDownNoOfPages.ValueChanged += numericUpDownNoOfPages_ValueChanged;
            comboBoxOffsetParameter.SelectionChanged += ComboBoxOffsetParameter_SelectedIndexChanged;
            comboBoxLimitParameter.SelectionChanged += ComboBoxLimitParameter_SelectedIndexChanged;
        }

        public PaginationFieldsOffset PaginationFields => ItemData?.PaginationFields as PaginationFieldsOffset;

        protected override void RefreshView()
        {
            if (PaginationFields == null)
                return;

            _refreshing = true;
            numericUpDownInitialOffset.Value = PaginationFields.InitialOffset;
            numericUpDownLimit.Value = PaginationFields.Limit;
            numericUpDownNoOfPages.Value = PaginationFields.TotalPagesToRequest;

            // The lists are filled before selecting, as only listed names can be selected.
            FillParameterCombos();
            SelectParameters();
            _refreshing = false;
        }

        private void SelectParameters()
        {
            // Stored names that no longer match a request parameter are dropped.
            if (!ItemData.RestParameters.Any(p => p.Name == PaginationFields.OffsetParameterName))
                PaginationFields.OffsetParameterName = null;

            if (!ItemData.RestParameters.Any(p => p.Name == PaginationFields.LimitParameterName))
                PaginationFields.LimitParameterName = null;

            comboBoxOffsetParameter.SelectedItem = PaginationFields.OffsetParameterName;
            comboBoxLimitParameter.SelectedItem = PaginationFields.LimitParameterName;
        }

        private void FillParameterCombos()
        {
            comboBoxOffsetParameter.Items.Clear();
            comboBoxLimitParameter.Items.Clear();

            ItemData.RestParameters.ForEach(p =>
            {
                comboBoxOffsetParameter.Items.Add(p.Name);
                comboBoxLimitParameter.Items.Add(p.Name);
            });
        }

        private void numericUpDownInitialOffset_ValueChanged(object sender, System.EventArgs e)
        {
            if (_refreshing || PaginationFields == null || numericUpDownInitialOffset.Value == null) return;
            PaginationFields.InitialOffset = (long)numericUpDownInitialOffset.Value.Value;
        }

        private void numericUpDownLimit_ValueChanged(object sender, System.EventArgs e)
        {
            if (_refreshing || PaginationFields == null || numericUpDownLimit.Value == null) return;
            PaginationFields.Limit = (long)numericUpDownLimit.Value.Value;
        }

        private void numericUpDownNoOfPages_ValueChanged(object sender, System.EventArgs e)
        {
            if (_refreshing || PaginationFields == null || numericUpDownNoOfPages.Value == null) return;
            PaginationFields.TotalPagesToRequest = (long)numericUpDownNoOfPages.Value.Value;
        }

        private void ComboBoxLimitParameter_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_refreshing || comboBoxLimitParameter.SelectedItem == null || PaginationFields == null) return;
            PaginationFields.LimitParameterName = comboBoxLimitParameter.SelectedItem.ToString();
        }

        private void ComboBoxOffsetParameter_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_refreshing || comboBoxOffsetParameter.SelectedItem == null || PaginationFields == null) return;
            PaginationFields.OffsetParameterName = comboBoxOffsetParameter.SelectedItem.ToString();
        }
    }
}
