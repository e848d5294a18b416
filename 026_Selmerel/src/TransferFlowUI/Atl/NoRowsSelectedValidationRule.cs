/*
 * Rule that fails when the grid it was given has too few rows, and acts only on a
 * TriggerRulesObject flagged for apply-changes runs. For features in
 * FeaturesWhichContainNewPlaceHolder (only Aggregate) it fails when the placeholder is present and
 * the count is under two. For other features it fails when the count is at most one.
 */
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControls;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ValidationResult = System.Windows.Controls.ValidationResult;

namespace Selmerel.TransferFlowUI.Atl
{
	public class NoRowsSelectedValidationRule : ValidationRule
	{
        private DataGrid LayoutGrid = new DataGrid(); 
        private string ErrorMessage = string.Empty;
        private List<string> FeaturesWhichContainNewPlaceHolder = new List<string> () { DataPrepConstants.Aggregate };
        public NoRowsSelectedValidationRule(DataGrid gird, string errorMessage = "")
        {
            LayoutGrid = gird;
            ErrorMessage = !string.IsNullOrWhiteSpace(errorMessage) ? errorMessage : Messages.ErrorColumnNameRequired.Text;

        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var result = ValidationResult.ValidResult;
            var rule = value as TriggerRulesObject;

            if (rule != null && rule.RunOnApplyChangesButtonClick)
            {
                // The early return means the general count check below never runs for these
                // features.
                if (FeaturesWhichContainNewPlaceHolder.Contains(rule.FeatureType))
                {
                    // For example, Aggregate with only the placeholder has a count of 1 and fails,
                    // while the placeholder plus one row has a count of 2 and passes. Without a
                    // placeholder it passes even with zero items.
                    if (LayoutGrid.Items.Contains(CollectionView.NewItemPlaceholder) && LayoutGrid.Items.Count < 2)
                    {
                        result = new ValidationResult(false, ErrorMessage);
                    }
                    return result;
                }

                if (LayoutGrid.Items.Count <= 1 )
                {
                    result = new ValidationResult(false, ErrorMessage);
                }
            }

            return result;
        }
	}
}
