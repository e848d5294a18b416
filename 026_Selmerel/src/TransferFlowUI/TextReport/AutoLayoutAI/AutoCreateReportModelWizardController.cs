/*
 * Shows the layout wizard pre-filled with the user's last layout and cache choice. On confirmation
 * it stores both back as user defaults and copies them into the shared options that the
 * orchestrator checks; a cancelled wizard leaves the options and the defaults unchanged.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI.TextReport.AutoLayoutAI;

public class AutoCreateReportModelWizardController
{
	private readonly AutoCreateReportModelOptions _autoCreateReportModelOptions;

	private string _layoutCacheJsonFlagKey;
	private string _layoutDefaultKey;

	public AutoCreateReportModelWizardController(AutoCreateReportModelOptions autoCreateReportModelOptions)
	{
		Init();
		_autoCreateReportModelOptions = autoCreateReportModelOptions;
	}

	private void Init()
	{
		_layoutDefaultKey = "AutoLayoutCache_layout";
		_layoutCacheJsonFlagKey = "AutoLayoutCache_jsonFlag";
	}

	public bool ShowWizardAndSaveResults()
	{
		var layoutWizard = new SelmerelNorthStarSchemaWizardWPF();

		LoadDefaults(layoutWizard);

		layoutWizard.ShowDialog();
		if (layoutWizard.DialogResult is not true)
		{
			return false;
		}

		SaveDefaults(layoutWizard);
		_autoCreateReportModelOptions.Layout = layoutWizard.Layout;
		_autoCreateReportModelOptions.UseCache = layoutWizard.UseCacheJsons;
		return true;
	}

	private void SaveDefaults(SelmerelNorthStarSchemaWizardWPF layoutWizard)
	{
		// The layout is kept as BaseLayout XML and the flag as bool text, the forms that
		// LoadDefaults reads back.
		JaldaLinContext.UserContext.DepositDefault(_layoutDefaultKey, XmlConverter.ClassObjectToXml(layoutWizard.Layout, typeof(BaseLayout)));
		JaldaLinContext.UserContext.DepositDefault(_layoutCacheJsonFlagKey, layoutWizard.UseCacheJsons.ToString());
	}

	private void LoadDefaults(SelmerelNorthStarSchemaWizardWPF layoutWizard)
	{
		layoutWizard.SetLayout((BaseLayout)JaldaLinContext.UserContext.RetrieveAndDeserialize(_layoutDefaultKey, typeof(BaseLayout)));
		// A missing or unparsable flag leaves the wizard's own setting in place.
		if (bool.TryParse(JaldaLinContext.UserContext.Retrieve(_layoutCacheJsonFlagKey), out var useFlag)) layoutWizard.UseCacheJsons = useFlag;
	}
}
