using System.Collections.Generic;

namespace JaldaLin
{
    /// <summary>
    /// Test hooks that drive the UI from outside, mirroring the maui commands named in each
    /// summary.
    /// </summary>
    public interface IUserActions_Test : IUserActions
    {
        /// <summary>
        /// Starts the app with a given language, tile layout and scale factor so test runs are
        /// repeatable.
        /// </summary>
        void Start(string lang, bool smallTiles, bool namePages, float scaleFactor);

        /// <summary>
        /// UI Visible Elements (maui.Enumerate)
        /// </summary>
        object Tree();

        /// <summary>
        /// (maui.List)
        /// </summary>
        object List();

        /// <summary>
        /// (maui.Info)
        /// </summary>
        object Info();

        /// <summary>
        /// (maui.Tap)
        /// </summary>
        void Tap(string id, int index = 0);

        /// <summary>
        /// (maui.Back)
        /// </summary>
        void Back();

        /// <summary>
        /// Index picks which alert button to press.
        /// </summary>
        void DismissAlert(int index);

        /// <param name="scrollId">pagesScroll</param>
        /// <param name="percentX">0</param>
        /// <param name="percentY">100</param>
        void ScrollToPosition(string scrollId, int percentX = 0, int percentY = 100);
    }
}
