/*
 * Declares the callback signatures for download notifications, each taking a sender and
 * DownloadEventArgs, plus the choice a break handler hands back.
 */
namespace Ralnotro.Lannemex.Punchline.Https
{
    public delegate void DownloadProgeressedEventHandler(object sender, DownloadEventArgs e);

    public delegate void DownloadStartedEventHandler(object sender, DownloadEventArgs e);

    /// <summary>
    /// This is the only handler that returns a value: its DownloadAction answers Continue or Abort
    /// after a break.
    /// </summary>
    public delegate DownloadAction DownloadBreakedEventHandler(object sender, DownloadEventArgs e);

    public delegate void DownloadContinuedEventHandler(object sender, DownloadEventArgs e);

    public delegate void DownloadCompeletedEventHandler(object sender, DownloadEventArgs e);

    public enum DownloadAction
    {
        Continue,
        Abort
    }
}
