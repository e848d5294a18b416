/*
 * Popup asking for a backup name in one text entry prefilled with a localized default; Name
 * returns whatever text it holds when read.
 */
namespace JaldaLin;

/// <summary>
/// Modal for adding a new backup
/// </summary>
public class NewBackupNameEntryPopup : BaseEntryPopup
{
    private readonly SelmerelEntry _entry;

    public string Name => _entry.Text;

    public NewBackupNameEntryPopup() : base(true)
    {
        Title = Localization.Current.backups_createbackup;
        Description = Localization.Current.general_name;

        _entry = AddEntry(new SelmerelEntry{ Text = Localization.Current.backups_new_backup });
    }
}
