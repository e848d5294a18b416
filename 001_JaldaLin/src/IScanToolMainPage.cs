namespace JaldaLin;

/// <summary>
/// The main page of the scan tool mode; AppNavigation resolves it and shows it as the app's page.
/// </summary>
public interface IScanToolMainPage
{
    void StopScan();
}
