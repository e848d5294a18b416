/*
 * Brightness tab. Each time it appears or gets a navigation message, it rebuilds a grid with a
 * header, a master element, a description and one element per target. Targets are listed only when
 * only set targets are selected, followed by switches for the lock and flash buttons. Elements
 * call back into AddElementControls to place their controls and SendValue to push brightness
 * through the throttler. The two switches flip their preferences and queue a rebuild on the main
 * thread.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    public class BrightnessTab : CoreTab, IBrightnessTab, INavigationDataElement
    {       
        private const int PADDING = 10;        
        private ElementGrid _elementGrid;
        private BrightnessTabElement _masterElement;
        private readonly List<BrightnessTabElement> _elements;
        private readonly BrightnessThrottler _throttler;
        

        public BrightnessTab() 
        {
            Padding = PADDING;
           
            _throttler = new BrightnessThrottler();
            _elements = new List<BrightnessTabElement>();
        }

        

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Refresh();
            // Must follow Refresh, which creates the master element whose slider the hint points
            // at.
            SelmerelNavigation.Current.ShowHint(Hint.Slider, _masterElement.Slider);

        }

        protected override void OnDisappearing()
        {
            DataService.Instance.RefreshTargetObserver();
            base.OnDisappearing();
        }

        public override IEnumerable<SelmerelImageButton> GetToolbarButtons()
        {
            yield break;
        }

        private void Refresh()
        {
            // Every rebuild replaces the element list and grid; nothing from the previous build is
            // reused.
            _elements.Clear();

            var isSetTargets = DataService.Instance.IsOnlySetTargetsSelected();
            var targets = isSetTargets ? DataService.Instance.GetSortedSetTargets() : new List<ITarget>();

            // Rows: header, master and description make 3, plus one per target, plus PADDING; four
            // targets give 17 rows.
            _elementGrid = new ElementGrid(3 + targets.Count + PADDING, 2, 5);

            int rowIndex = 0;

            var labelHeader = new SelmerelLabel
            {
                Text = Localization.Current.brightness_header,
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = SelmerelSizes.StandardHeight
            };
            _elementGrid.AddElementControls(rowIndex++, 0, labelHeader);

            // The master element is built with a null target, unlike the per-target elements
            // below.
            _masterElement = new BrightnessTabElement(rowIndex++, this, null);
            _elements.Add(_masterElement);

            var labelMasters = new SelmerelLabel
            {
                Padding = new Thickness(0, 10, 0, 0),
                Text = isSetTargets ? Localization.Current.brightness_master_desc_submaster : Localization.Current.brightness_master_desc,
                HorizontalTextAlignment = TextAlignment.Center,
                HeightRequest = (isSetTargets ? 1 : 2) * SelmerelSizes.StandardHeight
            };

            _elementGrid.AddElementControls(rowIndex++, 0, labelMasters);

            foreach (var target in targets)
            {
                var element = new BrightnessTabElement(rowIndex++, this, target);
                _elements.Add(element);
            }

            // The switches start from the current preferences, and their handlers flip those
            // preferences instead of reading the toggled value.
            var lockSwitch = new GridSwitchWithLabel("Show Lock Buttons", SelmerelPref.lock_buttons);
            _elementGrid.AddElementControls(rowIndex++, lockSwitch);
            lockSwitch.Switch.Toggled += LockButtonsSwitchToggledHandler;

            var flashSwitch = new GridSwitchWithLabel("Show Flash Buttons", SelmerelPref.flash_buttons);
            _elementGrid.AddElementControls(rowIndex++, flashSwitch);
            flashSwitch.Switch.Toggled += FlashButtonsSwitchToggledHandler;

            var scroll = new CustomScrollView2
            {
                Content = _elementGrid
            };

            base.Content = scroll;
        }

        public void AddElementControls(int rowIndex, params View[] controls) 
        {
            _elementGrid.AddElementControls(rowIndex, controls);
        }

        public void AddElementControls(int rowIndex, Label label, params View[] controls) 
        {
            _elementGrid.AddElementControls(rowIndex, label, controls);
        }

        public void SendValue(ITarget target, float value) 
        {
            var package = new BrightnessThrottlerPackage
            {
                Target = target,
                Value = value
            };

            // Values go through the throttler instead of straight to the target.
            _throttler.Send(package);
        }


        private void LockButtonsSwitchToggledHandler(object? sender, ToggledEventArgs e)
        {
            SelmerelPref.lock_buttons = !SelmerelPref.lock_buttons;

            // Turning lock buttons off also clears the master lock and every target's lock and
            // saves the targets, so no lock stays active without a button to release it.
            if (SelmerelPref.lock_buttons == false)
            {
                SelmerelPref.master_locked = false;
                var targets = DataService.Instance.GetTargets().ToList();
                foreach (var target in targets)
                {
                    target.IsLocked = false;
                }
                DataService.Instance.UpdateTargets(targets);
            }

            RefreshEx();
        }

        private void FlashButtonsSwitchToggledHandler(object? sender, ToggledEventArgs e)
        {
            SelmerelPref.flash_buttons = !SelmerelPref.flash_buttons;
            RefreshEx();
        }

        private void RefreshEx() 
        {
            DataService.Instance.RefreshTargetObserver();
            // Queued rather than run inline, because Refresh replaces the switch whose Toggled
            // event is still being handled.
            MainThread.BeginInvokeOnMainThread(Refresh);
        }

        void INavigationDataElement.OnMessage()
        {
            Refresh();
        }
    }
}
