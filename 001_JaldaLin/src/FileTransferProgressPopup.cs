namespace JaldaLin
{
    /// <summary>
    /// Progress popup for downloads; passes the cancellation source and false to the base.
    /// </summary>
    public class FileTransferProgressPopup : SelmerelProgressPopup
    {
        public FileTransferProgressPopup(CancellationTokenSource? cts) : base(cts, false)
        {
        }
    }
}
