/*
 * Drives the user interface for automated tests: it dumps the logical element tree, lists
 * automation ids, resets preferences and restarts through the splash screen. It also taps,
 * scrolls, goes back and dismisses alerts. Elements are found by AutomationId in the topmost page.
 * Actions are queued onto the main thread and return at once, so their effects appear only after
 * the queued work runs.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace JaldaLin
{
    /// <summary>
    /// One node of the dumped tree: the element's type name and AutomationId. Children stays null
    /// for a leaf.
    /// </summary>
    public class TreeNode
    {
        public string Type { get; set; }
        public string Name { get; set; }
        public List<TreeNode> Children { get; set; }
    }
    public class UserActions_Test_Implementation : IUserActions_Test
    {
        public object Tree()
        {
            // Takes the first page from Find, while the other methods use the topmost page from
            // FindTop. First throws when no page exists.
            var page = SelmerelNavigation.Current.Find<Page>().First();
            var node = new TreeNode()
            {
                Type = page.GetType().Name,
                Name = page.AutomationId,
            };
            TreeChildren(node, page);
            return node;
        }
        public object List()
        {
            return UIUtils.Find<Element>(GetTopPage() as Page).Select(e => e.AutomationId).ToList();
        }
        public void Start(string lang, bool smallTiles, bool namePages, float scaleFactor)
        {
            // Resets the to-do flags and both filters, applies the requested preferences with
            // remote control autostart on, then restarts through the splash screen with a full
            // backup load. An empty lang keeps the current language.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                SelmerelPref.ResetTodo();
                DataService.Instance.LightFilter.ResetFilter();
                DataService.Instance.TargetFilter.ResetFilter();
                var backup = new BackupConfig()
                {
                    LoadMode = BackupMode.ALL
                };
                if (!string.IsNullOrEmpty(lang))
                    SelmerelPref.last_selected_language = lang;
                SelmerelPref.small_tiles = smallTiles;
                SelmerelPref.name_pages = namePages;
                SelmerelPref.ScaleFactor = scaleFactor;
                SelmerelPref.remotecontrol_autostart = true;
                AppNavigation.Current.StartSplash(backup);
            });
        }
        public object Info()
        {
            return new
                {
                    Top = AppNavigationTools.GetTopObject().GetType().Name,
                    Version = TiamatCommon.GetInfo(),
                    Page = GetTopPage().GetType().Name,
                    SmallTiles = SelmerelPref.small_tiles,
                    NamePages = SelmerelPref.name_pages,
                    TargetsView = SelmerelPref.targets_view
                 };
        }
        private object GetTopPage() => SelmerelNavigation.Current.FindTop<Page>().First();
        private void TreeChildren(TreeNode node, Element element)
        {
            foreach (var child in element.LogicalChildren)
            {
                string id = child.AutomationId;
                var childNode = new TreeNode
                {
                    Type = child.GetType().Name,
                    Name = id,
                };
                if (node.Children == null)
                    node.Children = new List<TreeNode>();
                node.Children.Add(childNode);
                // Recurses depth-first, so the tree mirrors LogicalChildren at every level.
                TreeChildren(childNode, child);
            }
        }
        public void Tap(string id, int index = 0)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // index picks among elements that share the id, so 1 is the second. An
                // out-of-range index gives null, which matches no branch, so nothing is tapped.
                var element = UIUtils.Find(GetTopPage() as Page, id).ToList().ElementAtOrDefault(index);
                if (element is SelmerelImageButton button1)
                {
                    button1.TestClick();
                }
                else if (element is Button button2)
                {
                    button2.SendClicked();
                }
                else if (element is View view)
                {
                    // A tap gesture recognizer is tried first. The touch effect gets the click
                    // only when no recognizer could be invoked.
                    bool gestureRecognizerClick = GestureRecognizerClick(view);
                    if (gestureRecognizerClick) return;
                    TouchEffectClick(view);
                }
                else if (element is ViewCell viewCell)
                {
                    // ViewCell is not a View, so cells reach this branch. The touch effect is
                    // searched for by the same id inside the cell's view.
                    bool gestureRecognizerClick = GestureRecognizerClick(viewCell.View);
                    if (gestureRecognizerClick) return;
                    TouchEffectClick(UIUtils.Find(viewCell.View, id).ToList().FirstOrDefault());
                }
            });
        }
        private static bool GestureRecognizerClick(View view)
        {
            // Only the first gesture recognizer is considered. Its non-public SendTapped is
            // invoked through reflection, and false is returned when it is not a tap recognizer or
            // the method is absent.
            var tapGestureRecognizer = view.GestureRecognizers.FirstOrDefault() as TapGestureRecognizer;
            if (tapGestureRecognizer == null) return false;
            var sendTappedMethod = tapGestureRecognizer?.GetType().GetMethod("SendTapped", BindingFlags.NonPublic | BindingFlags.Instance);
            if (sendTappedMethod == null) return false;
            sendTappedMethod.Invoke(tapGestureRecognizer, new object[] { view });
            return true;
        }
        private static void TouchEffectClick(Microsoft.Maui.Controls.Element view)
        {
            if (view == null) return;
            // Matches the exact TouchEffect type only. Without such an effect, nothing happens.
            TouchEffect effect = view.Effects.FirstOrDefault(effect => effect.GetType() == typeof(TouchEffect)) as TouchEffect;
            effect?.InvokeClick();
        }
        public void ScrollToPosition(string scrollId, int percentX = 0, int percentY = 100)
        {
            var element = UIUtils.Find(GetTopPage() as Page, scrollId).ToList().FirstOrDefault();
            if (element is ScrollView scrollView)
            {
                // Clamps to 0 to 100 and scrolls that share of the scrollable range: content
                // height 2000, viewport 500 and 100 percent give 1500.
                percentX = percentX < 0 ? 0 : percentX > 100 ? 100 : percentX;
                percentY = percentY < 0 ? 0 : percentY > 100 ? 100 : percentY;
                var offsetY = (scrollView.ContentSize.Height - scrollView.Height) * percentY / 100;
                var offsetX = (scrollView.ContentSize.Width - scrollView.Width) * percentX / 100;
                // The element is found on the calling thread, but the scroll runs on the main
                // thread and is not awaited.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    scrollView.ScrollToAsync(offsetX, offsetY, true);
                });
            }
        }
        public void Back()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                SelmerelNavigation.Current.PopAsync();
            });
        }
        public void DismissAlert(int index)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                SelmerelNavigation.Current.DismissAlert(index);
            });
        }
    }
}
