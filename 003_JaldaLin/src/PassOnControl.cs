/*
 * Resets SelmerelPref.current_setup_was_received to false when important changes are reported.
 */
namespace JaldaLin
{
    public static class PassOnControl
    {
        public static void OnImportantChanges()
        {
            SelmerelPref.current_setup_was_received = false;
        }
    }
}
