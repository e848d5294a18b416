/*
 * Wizard page that edits how a REST OpenAPI dataflow item pages through results. OnActionChanged
 * loads the item's current paging info into apiPagingControl. Leaving the page in either direction
 * reads the control's values, validates them with ApiPagingInfo.Validate and, only when they are
 * valid, copies them onto the item. Invalid values show a warning and block both Next and Back, so
 * the page cannot be left until they validate.
 */
using System;
using Selmerel.Core;

using Selmerel.Transfer.Dataflow;
using System.Windows.Forms;
using Selmerel.Localization;
using Selmerel.Transfer.Rest;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// Wizard page for configuration of API Pagination Info
    /// </summary>
    [PageProperties(Title = "Rest API Paging Options", Tooltip = "Rest API Paging Options", ImageName = "MapPage")]
    public class WizardPageRestApiPaging : WizardPageBase
    {
        /// <summary>
        /// Initializes a new WizardPageRestApiPaging instance
        /// </summary>
        public WizardPageRestApiPaging()
        {
            InitializeComponent();
            // Overrides the designer value false that InitializeComponent sets just before.
            apiPagingControl.ShowHeadersList = true;
        }

        /// <summary>
        /// Occurs when Action is changed
        /// </summary>
        protected override void OnActionChanged()
        {
            // Other item types leave the control untouched.
            if (!(ItemData is DataflowItemDataRestOpenApi restOpenApi))
                return;

            apiPagingControl.SetPagingInfo(restOpenApi.GetPagingInfo());
        }

        /// <summary>
        /// Overrides CanMoveNext
        /// </summary>
        public override bool CanMoveNext
        {
            get
            {
                // Validation and saving are side effects of this getter, so each read may show a
                // warning or write to the item.
                var pagingInfo = apiPagingControl.GetPagingInfo();

                var validationResult = ValidatePagingInfo(pagingInfo);

                if (validationResult)
                {
                    this.SavePagingInfo(pagingInfo);
                }

                return validationResult;
            }
        }

        /// <summary>
        /// Overrides CanMoveBack
        /// </summary>
        public override bool CanMoveBack
        {
            get
            {
                // Back is guarded exactly like Next, so going back also saves valid values and is
                // refused on invalid ones.
                var pagingInfo = apiPagingControl.GetPagingInfo();

                var validationResult = ValidatePagingInfo(pagingInfo);

                if (validationResult)
                {
                    this.SavePagingInfo(pagingInfo);
                }

                return validationResult;
            }
        }

        private bool ValidatePagingInfo(ApiPagingInfo pagingInfo)
        {
            // Validate returns a pair: Item1 tells whether the info is valid, and Item2 holds the
            // warning text shown when it is not.
            var validationResult = ApiPagingInfo.Validate(pagingInfo);

            if (!validationResult.Item1)
            {
                InfoBox.ShowWarning(this, validationResult.Item2);
            }

            return validationResult.Item1;
        }

        private void SavePagingInfo(ApiPagingInfo pagingInfo)
        {
            // Nothing is written when ItemData is not a REST OpenAPI item, though the page still
            // reports the info as valid.
            if (ItemData is DataflowItemDataRestOpenApi restOpenApi)
            {
                restOpenApi.PagingPattern = pagingInfo.PagingPattern;
                restOpenApi.PagingFieldInfo = pagingInfo.PagingFieldInfo;
                restOpenApi.RangeSizeForGet = pagingInfo.RangeSizeForGet;
                restOpenApi.StartPageOrItemNumber = pagingInfo.StartPageOrItemNumber;
                restOpenApi.EndPageOrItemNumber = pagingInfo.EndPageOrItemNumber;
                // The next-page header takes the paging field's name and becomes null when there
                // is no paging field.
                restOpenApi.NextPageHeader = pagingInfo.PagingFieldInfo?.Name;
                restOpenApi.RepeatingNodePath = pagingInfo.RepeatingNodePath;
            }
        }

        private void InitializeComponent()
        {
            this.apiPagingControl = new Selmerel.WindowsControls.ApiPagingControl();
            this.SuspendLayout();
            // 
            // apiPagingControl
            // 
            this.apiPagingControl.AllowSkinning = true;
            this.apiPagingControl.ApplyControlFormatting = false;
            this.apiPagingControl.AutoScroll = true;
            this.apiPagingControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.apiPagingControl.Location = new System.Drawing.Point(0, 0);
            this.apiPagingControl.Name = "apiPagingControl";
            this.apiPagingControl.ShowHeadersList = false;
            this.apiPagingControl.Size = new System.Drawing.Size(579, 221);
            this.apiPagingControl.TabIndex = 1;
            // 
            // WizardPageRestApiPaging
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.apiPagingControl);
            this.Name = "WizardPageRestApiPaging";
            this.Size = new System.Drawing.Size(579, 221);
            this.ResumeLayout(false);
        }

        private ApiPagingControl apiPagingControl;
    }
}
