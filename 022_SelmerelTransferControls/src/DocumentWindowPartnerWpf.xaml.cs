/*
 * Shows an EDI trade partner profile in a document window and keeps the profile as the window's
 * current instance. Open and OpenAsync read the XML file through EdiPartnerPersister and hand the
 * result to the partner control. Only then do they register the path, title, recent-files entry
 * and file monitoring. Saving is gated on the profile having a dialect version before the base
 * window's save runs, and WriteToFile does the actual persisting.
 */
using System;
using System.Threading.Tasks;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Persistence;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls; 

public partial class DocumentWindowPartnerWpf : DocumentWindowPersistableBaseWPF, ISupportsVerify
{
    public DocumentWindowPartnerWpf(IDocumentWindow holder) 
        : base(holder) 
    {
        InitializeComponent();

        FileTypes = new FileType[] { Selmerel.Core.FileType.TradePartnerProfile };
        Text = Localizable.Strings.EdiTradePartnerProfile;
        MruTag = "Edi Trade Partner Profile";
    }

    /// <summary>
    /// Reads back null when the current instance is not an EdiPartner; setting it writes straight
    /// to CurrentInstance.
    /// </summary>
    private EdiPartner Partner
    {
        get => CurrentInstance as EdiPartner;
        set => CurrentInstance = value;
    }

    public object VerifyObject => Partner;

    public override bool Open(string filePath, IFileContext fileContext = null)
    {
        try
        {
            if (!Selmerel.Core.FilePath.FileExists(filePath))
            {
                InfoBoxWPF.ShowError(string.Format(Localizable.Messages.FileP0DoesNotExist.Text, filePath));
                RemoveFromMruList(filePath);
                return false;
            }

            // Read latest version from xml
            Partner = new EdiPartnerPersister().LoadXmlFromFile(filePath);
            PartnerWindowControl1.CurrentInstance = Partner;

            FilePath = filePath;
            Text = Localizable.Strings.EdiTradePartnerProfile + " - " + FilePath;

            AddToMruList(filePath);

            FileName = FilePath;

            IdeManager.Instance.FileMonitor.AddMonitor(filePath);
            return true;
        }
        catch (CPException ex)
        {
            RemoveFromMruList(filePath);
            InfoBoxWPF.ShowError(ex);
            return false;
        }
    }
        
    public override async Task<bool> OpenAsync(string filePath, IFileContext fileContext = null)
    {   
        try
        {
            if (!Selmerel.Core.FilePath.FileExists(filePath))
            {
                InfoBoxWPF.ShowError(string.Format(Localizable.Messages.FileP0DoesNotExist.Text, filePath));
                RemoveFromMruList(filePath);
                return false;
            }

            // Read latest version from xml
            Partner = await new EdiPartnerPersister().LoadXmlFromFileAsync(filePath);
            PartnerWindowControl1.CurrentInstance = Partner;

            FilePath = filePath;
            Text = Localizable.Strings.EdiTradePartnerProfile + " - " + FilePath;

            AddToMruList(filePath);

            FileName = FilePath;

            IdeManager.Instance.FileMonitor.AddMonitor(filePath);
            return true;
        }
        catch (CPException ex)
        {
            RemoveFromMruList(filePath);
            InfoBoxWPF.ShowError(ex);
            return false;
        }
    }

    protected override IObjectPersister CreatePersister()
    {
        return new EdiPartnerPersister();
    }

    public override bool Save()
    {
        // The && short-circuits, so base.Save is never reached when CanSave rejects the profile.
        return CanSave() && base.Save(); 
    }

    private bool CanSave()
    {
        // A null or empty dialect version blocks saving and shows a validation message asking for
        // a version.
        if (!string.IsNullOrEmpty(Partner.DialectSetting.Version))
        {
            return true;
        }

        InfoBoxWPF.ShowValidation(Localizable.Messages.PleasePickAVersion.Text);

        return false;
    }

    protected override bool WriteToFile(string filePath, IFileContext context = null)
    {
        // Always reports success; a failure inside the persister surfaces as an exception rather
        // than as false.
        new EdiPartnerPersister().Save(Partner, filePath, context);
        return true;
    }

    public void CreateNewPartner()
    {
        Partner = new EdiPartner();
        PartnerWindowControl1.CurrentInstance = Partner;
        // Nothing is read from or written to disk here; FileName just takes the current FilePath.
        FileName = FilePath;
    }
}
