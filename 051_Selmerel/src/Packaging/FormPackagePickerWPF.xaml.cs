/*
 * Dialog where the user picks the product, language, license package, optional add-on features and
 * a set of startup switches. The window binds to itself, fills its combo boxes and feature list in
 * the constructor, then copies the current PackagePickerData into the controls. Confirming copies
 * the control states back into that data object, saves it and a don't-show-again flag in the user
 * context, and closes with a true dialog result. Assigning Data after construction pushes the new
 * values into the controls again.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Reflection;
using System.Text;
using QuaneniaSoftware.Windows.Extensions;
using QuaneniaSoftware.Windows.Themes;
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
namespace Selmerel.Packaging;

public partial class FormPackagePickerWPF:
    BaseWindowWpf
{
    /// <summary>
    /// Created with PackagePickerData's defaults on the first read of Data, so the constructor
    /// works before any caller assigns one.
    /// </summary>
    private PackagePickerData _Data;

    public bool IsMac => JaldaLinContext.IsMac;

    /// <summary>
    ///     Gets or sets the feature item.
    /// </summary>
    /// <value>The feature item.</value>
    public ObservableCollection<CheckableFeatureItem> FeatureItems { get; set; } = [];

    /// <summary>
    ///     Gets or sets the package items.
    /// </summary>
    /// <value>The package items.</value>
    public ObservableCollection<string> PackageItems { get; set; } = [];

    /// <summary>Initializes a new instance of the <see cref="FormPackagePickerWPF"/> class.</summary>
    public FormPackagePickerWPF()
    {
        InitializeComponent();
        SetWindowChrome();
        // Makes the window's own properties, such as FeatureItems and PackageItems, the binding
        // source for the XAML.
        DataContext = this;
        // FillComBo must run before SetValues, because SetValues selects among the items it adds.
        FillComBo();
        FillFeatureList();
        SetValues();
    }

    /// <summary>Gets or sets the package picker data.</summary>
    /// <value>PackagePickerData.</value>
    public PackagePickerData Data
    {
        get
        {
            _Data ??= new PackagePickerData();
            return _Data;
        }
        set
        {
            // A null assignment is ignored, so the controls keep showing the previous values.
            if (value != null)
            {
                _Data = value;
                SetValues();
            }
        }
    }

    private void SetWindowChrome()
    {
        // The custom window chrome is applied only on Windows.
        if (JaldaLinContext.IsWindows)
        {
            WindowChrome.SetChrome(this, new WindowChrome());
        }
    }

    private void FillFeatureList()
    {
        var packageAddons = new PackageAddons();
        foreach (var item in packageAddons.Addons)
        {
            // Every add-on starts unchecked; the module object is kept so that RefreshValues can
            // read its name later.
            FeatureItems.Add(new CheckableFeatureItem
            {
                Name = item.ModuleName,
                IsChecked = false,
                Package = item
            });
        }
    }

    private void FillComBo()
    {
        ComboBoxLanguageWpf.Items.Add("ar");
        ComboBoxLanguageWpf.Items.Add("de");
        ComboBoxLanguageWpf.Items.Add("en-US");
        ComboBoxLanguageWpf.Items.Add("es");
        ComboBoxLanguageWpf.Items.Add("fr");
        ComboBoxLanguageWpf.Items.Add("hi");
        ComboBoxLanguageWpf.Items.Add("it");
        ComboBoxLanguageWpf.Items.Add("ru");
        ComboBoxLanguageWpf.Items.Add("ur");
        ComboBoxLanguageWpf.Items.Add("zh-CN");
        // With default data this selects en-US, one of the codes just added.
        ComboBoxLanguageWpf.SelectedValue = Data.Language;

        EnumComboBoxProductWpf.EnumType = typeof(ProductType);
        EnumComboBoxProductWpf.CurrentEnumValue = Data.Product;
        try
        {
            // Package names come from the license manager. Type-load failures while listing them
            // are rethrown as one ApplicationException that holds a formatted line for each loader
            // exception, with the original exception as its inner exception.
            var enumerable = JaldaLinContext.Client.LicenseManager.GetPackageList();
            PackageItems.AddRange(enumerable.Select(i => i.PackageName));
        }
        catch (ReflectionTypeLoadException e)
        {
            var errorBuilder = new StringBuilder();
            foreach (var ex in e.LoaderExceptions!)
            {
                errorBuilder.AppendLine(string.Format(Messages.CouldNotLoadType_P0.Text, ex.Message));
            }

            throw new ApplicationException(errorBuilder.ToString(), e);
        }
    }

    private void SetValues()
    {
        EnumComboBoxProductWpf.CurrentEnumValue = Data.Product;
        ComboBoxLanguageWpf.SelectedItem = Data.Language;
        ComboBoxAPackagesWpf.SelectedItem = Data.PackageName;
        CheckBoxEmbeddedServerWpf.IsChecked = Data.EnableEmbeddedServer;
        CheckBoxClientPreviewWpf.IsChecked = Data.ClientPreview;
        DateTimePickerDateWpf.IsEnabled = CheckBoxOverrideDateWpf.IsChecked.GetValueOrDefault();
        CheckBoxShowStartupPageWpf.IsChecked= Data.ShowStartPage;
        CheckBoxShowWizardsAsPopups.IsChecked= Data.ShowWizardAsPopups;
        CheckBoxMonolithServerRunning.IsChecked= Data.IsMonolithServerRunning;
        CheckBoxUseAzureAuthForTenant.IsChecked = Data.UseAzureAuthForTenant;
        CheckBoxIsCloudDeployment.IsChecked = Data.IsCloudDeployment;
        CheckBoxIsServerInCloud.IsChecked = Data.IsServerInCloud;
    }

    private void Button1_Click(object sender, EventArgs e)
    {
        RefreshValues();
        // RefreshValues runs first so that the serialized data reflects the current control
        // states.
        JaldaLinContext.Client.UserContext.DepositDefault("PackagePickeDisabled", CheckBoxDontShowAgainWpf.IsChecked.ToString());
        JaldaLinContext.Client.UserContext.SerializeAndDeposit("PackagePickerData",Data);
        // Setting DialogResult closes the window when it was shown with ShowDialog.
        DialogResult = true;
    }

    private void RefreshValues()
    {
        Data.Product = (ProductType)EnumComboBoxProductWpf.CurrentEnumValue;
        Data.Language = ComboBoxLanguageWpf.SelectedItem?.ToString();
        Data.PackageName = ComboBoxAPackagesWpf.SelectedItem?.ToString();
        // An unchecked checkbox, or one whose IsChecked is null, is stored as false.
        Data.EnableEmbeddedServer = CheckBoxEmbeddedServerWpf.IsChecked.GetValueOrDefault();
        Data.ClientPreview = CheckBoxClientPreviewWpf.IsChecked.GetValueOrDefault();
        Data.OverrideSystemTime = CheckBoxOverrideDateWpf.IsChecked.GetValueOrDefault();
        // When no date is chosen, the current time is stored instead.
        Data.SystemTimeOverride = DateTimePickerDateWpf.SelectedDate ?? DateTime.Now;
        Data.IsTestLicense = CheckBoxTestLicenseWpf.IsChecked.GetValueOrDefault();
        Data.ShowStartPage=  CheckBoxShowStartupPageWpf.IsChecked.GetValueOrDefault();
        Data.ShowWizardAsPopups = CheckBoxShowWizardsAsPopups.IsChecked.GetValueOrDefault();
        Data.IsMonolithServerRunning = CheckBoxMonolithServerRunning.IsChecked.GetValueOrDefault();
        Data.UseAzureAuthForTenant = CheckBoxUseAzureAuthForTenant.IsChecked.GetValueOrDefault();
        Data.IsCloudDeployment = CheckBoxIsCloudDeployment.IsChecked.GetValueOrDefault();
        Data.IsServerInCloud = CheckBoxIsServerInCloud.IsChecked.GetValueOrDefault();

        // The list is rebuilt from scratch, so features unchecked since the last save are dropped;
        // for example, with two of five items checked it ends up holding exactly those two module
        // names.
        Data.AdditionalFeatures.Clear();

        // Each item in this list box is cast to CheckableFeatureItem, so an item of any other type
        // throws InvalidCastException.
        foreach (CheckableFeatureItem item in CheckedListBoxConnectorsWpf.Items)
        {
            if (item.IsChecked)
            {
                Data.AdditionalFeatures.Add(item.Package.ModuleName);
            }
        }
    }

    private void checkBoxOverrideDate_CheckedChanged(object sender, EventArgs e)
    {
        // The date can be edited only while the override checkbox is checked.
        DateTimePickerDateWpf.IsEnabled = CheckBoxOverrideDateWpf.IsChecked.GetValueOrDefault();
    }

    private void checkBoxTestLicense_CheckedChanged(object sender, EventArgs e)
    {
    }

    private void CheckBoxIsServerInCloud_OnChecked(object sender, RoutedEventArgs e)
    {
        // When server-in-cloud reads true, this checks cloud deployment and Azure auth, clears the
        // monolith server flag and disables all three. When it reads false, it unchecks the first
        // two, checks the monolith flag and enables all three. A null state stays null through the
        // lifted negation, and ?? true leaves the boxes enabled.
        CheckBoxIsCloudDeployment.IsChecked = CheckBoxIsServerInCloud.IsChecked;
        CheckBoxIsCloudDeployment.IsEnabled = !CheckBoxIsServerInCloud.IsChecked ?? true;
        CheckBoxMonolithServerRunning.IsChecked = !CheckBoxIsServerInCloud.IsChecked;
        CheckBoxMonolithServerRunning.IsEnabled = !CheckBoxIsServerInCloud.IsChecked ?? true;
        CheckBoxUseAzureAuthForTenant.IsChecked = CheckBoxIsServerInCloud.IsChecked;
        CheckBoxUseAzureAuthForTenant.IsEnabled = !CheckBoxIsServerInCloud.IsChecked ?? true;
    }
}
