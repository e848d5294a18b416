/*
 * Warns that another system shares the radio pin and offers three choices. Each button stores a
 * Results value, sets PopupResult to OK and closes the popup, so a caller awaiting ShowPopup reads
 * Result to learn which choice was taken.
 */
namespace JaldaLin;

public class DuplicatedRadioPinPopup : MessagePopup
{
    public enum Results
    {
        Option1,
        Option2,
        Ignore
    }
    
    public Results Result { get; private set; }
    
    public DuplicatedRadioPinPopup()
    {
        Title = Localization.Current.general_jaldalin;
        Message = "Another Selmerel system was found to use the same Radio Pin!\n\nYou are expected to have these problems:\n\n - Some lights don’t react to the app and are not shown in the list.\n - Lights don’t appear in the list after pairing.\n\nThis can be avoided by using a unique pin for each system. Please remember that ART7 boxes keep sending on the same pin until they are power-cycled.\n\nYou have two options now:\n 1) Change to another Radio Pin and pair some of your lights again.\n 2) Find the other BTB that is using the same pin and change it.\n\nWhat do you want to do?";

        // The default buttons are removed so that only the three choice buttons remain.
        ClearButtons();
        
         AddButton("Option 1", Option1Handler);
         AddButton("Option 2", Option2Handler);
         AddButton("Ignore", IgnoreHandler);
    }

    private void Option1Handler(object sender, EventArgs e)
    {
        OnResult(Results.Option1);
    }

    private void Option2Handler(object sender, EventArgs e)
    {
        OnResult(Results.Option2);
    }
    
    private void IgnoreHandler(object sender, EventArgs e)
    {
        OnResult(Results.Ignore);
    }

    private void OnResult(Results result)
    {
        // PopupResult is OK for every button, so the choices can be told apart only through
        // Result.
        this.PopupResult = PopupResult.OK;
        Result = result;
        SelmerelNavigation.Current.ClosePopup(this);
    }
}
