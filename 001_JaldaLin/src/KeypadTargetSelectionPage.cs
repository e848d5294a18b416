/*
 * Lets the user pick one keypad target from a list and hands it back through a
 * TaskCompletionSource that the caller supplies. The constructor builds a three-row grid: an
 * instruction label, a scrolling list and an OK button. RefreshData then fills the list with one
 * view model per entry of KeypadData.Targets. Tapping an item keeps at most one item selected, and
 * OK is enabled only while one is. The identify buttons toggle identify mode on a single item or
 * on all of them. Leaving the page, by back navigation or by OK, completes the task with the
 * selected target or with null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JaldaLin.Keypad;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using static JaldaLin.LocalizationTodo;

namespace JaldaLin
{
    public class KeypadTargetSelectionPage : SelmerelPage
    {
        private readonly CollectionView _collection;
        private bool _isIdentifyActive;
        private readonly SelmerelButton _okButton;
        /// <summary>
        /// SetResult completes this source. The caller awaits its Task, so it has to be completed
        /// on every way off the page.
        /// </summary>
        private readonly System.Threading.Tasks.TaskCompletionSource<KeypadTarget> _cts;


        public KeypadTargetSelectionPage(System.Threading.Tasks.TaskCompletionSource<KeypadTarget> cts)
        {
            _cts = cts;
            this.Title = LocalizationTodo.TODO("Select target(s)");

            var grid = new Grid
            {
                Padding = new Thickness(2, 10)
            };
            // The rows hold the label (auto height), the list (all remaining space) and the OK
            // button (standard height), in that order.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = SelmerelSizes.StandardHeight });
            var label = new SelmerelLabel
            {
                Text = LocalizationTodo.TODO("Tap on the target to select or deselect it"),
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
            };
            grid.Children_Add(label, 0, 0);


            _collection = new CollectionView()
            {
                BackgroundColor = Colors.Transparent,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical)
                {
                    ItemSpacing = 2
                },
                ItemTemplate = new DataTemplate(() =>
                {
                    return new KeypadTargetItemView
                    {
                        OnClicked = OnTargetClickedHandler,
                        OnIdentifyClicked = OnIdentifyTargetClickedHandler,
                        OnIdentifyAllClicked = OnIdentifyAllClickedHandler,
                    };
                })
            };
            grid.Children_Add(_collection, 0, 1);

            // OK starts disabled because nothing is selected until OnTargetClickedHandler runs.
            _okButton = new SelmerelButton()
            {
                Text = Localization.Current.general_ok,
                IsEnabled = false
            };
            _okButton.Clicked += OkButtonOnClickedHandler;
            grid.Children_Add(_okButton, 0, 2);

            this.SetContent(grid);
            RefreshData();
        }

        protected override void OnNavigatingBack()
        {
            base.OnNavigatingBack();
            // Both OK and back navigation reach this call. SetResult uses TrySetResult, so if it
            // runs more than once only the first result counts.
            SetResult();
        }

        private void SetResult()
        {
            var oc = _collection.ItemsSource as IEnumerable<KeypadTargetItemViewModel>;
            // When ItemsSource is not the expected sequence, the caller still gets a null result
            // instead of waiting forever.
            if (oc == null)
            {
                _cts.TrySetResult(null!);
                return;
            }
            // Selection is single (see OnTargetClickedHandler), so the first selected item is the
            // only one; when none is selected the result is null.
            var vm = oc.FirstOrDefault(target => target.IsSelected);
            var result = vm?.Target;
            _cts.TrySetResult(result!);
        }

        private void OkButtonOnClickedHandler(object? sender, EventArgs e)
        {
            OnNavigatingBack();
        }

        private void OnIdentifyTargetClickedHandler(KeypadTargetItemViewModel keypadTarget)
        {
            keypadTarget.IsIdentifyActive = !keypadTarget.IsIdentifyActive;
            // Each item keeps its own identify flag, and only the new state for that one target's
            // address is sent.
            LightIdentifyHelper.SendIdentifyForAddresses([keypadTarget.Target.Address], keypadTarget.IsIdentifyActive);
        }

        private void OnIdentifyAllClickedHandler()
        {
            // This page-wide flag is separate from the item flags. Example: if one item was
            // switched on individually while this flag was false, the next tap sets the flag to
            // true and turns every item on.
            _isIdentifyActive = !_isIdentifyActive;
            var oc = _collection.ItemsSource as IEnumerable<KeypadTargetItemViewModel>;
            // Only addresses of Led-type targets are sent, yet every item's flag is set below. The
            // query is deferred and runs when it is consumed.
            var addresses = oc
                .Where(vm => vm.Type == TargetTypes.Led)
                .Select(vm => vm.Target.Address);
            foreach (var item in oc)
            {
                item.IsIdentifyActive = _isIdentifyActive;
            }
            LightIdentifyHelper.SendIdentifyForAddresses(addresses, _isIdentifyActive);
        }

        private void OnTargetClickedHandler(KeypadTargetItemViewModel keypadTarget)
        {
            var oc = _collection.ItemsSource as IEnumerable<KeypadTargetItemViewModel>;
            if (oc == null)
            {
                return;
            }
            // Example: A is selected and B is tapped, so A is cleared, B is selected and OK is
            // enabled. Tapping B again clears it and disables OK.
            foreach (var t in oc.Where((t) => t != keypadTarget))
            {
                t.IsSelected = false;
            }
            keypadTarget.IsSelected = !keypadTarget.IsSelected;
            _okButton.IsEnabled = keypadTarget.IsSelected;
        }

        private void RefreshData()
        {
            IEnumerable<KeypadTargetItemViewModel> items = KeypadData.Targets.Select(target => new KeypadTargetItemViewModel(target));
            // The handlers read this collection back through ItemsSource, casting it to
            // IEnumerable of the view model.
            _collection.ItemsSource = new ObservableCollection<KeypadTargetItemViewModel>(items);
        }
    }
}
