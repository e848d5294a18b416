/*
 * Assigns consecutive DMX start addresses, and optionally fixture numbers, to a list of lights,
 * shows each light's channel footprint as a preview, and sends the assignments. Finishing the
 * address entry, changing the offset or flipping the fixture-number switch runs Prepare. Prepare
 * rebuilds both worker queues and the preview text and HTML from the current inputs. The send
 * handler first commits all entries and prepares again, so it works on the final values. It then
 * sends fixture numbers (when the switch is on) before addresses, and turns the page into a result
 * view. The shared state is the two workers and _text, which PrepareImpl fills and the send and
 * share handlers read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace JaldaLin
{
    public class MultiLightAutoAddressPage : SelmerelPage, INavigationOnlineRequiredElement
    {
        /// <summary>
        /// Tag passed to every Logger call on this page.
        /// </summary>
        private const string TAG = "LightChangeName/MultiLightAutoAddressPage";

        /// <summary>
        /// Six auto rows for address, offset, fixture number, send button and a shared label cell,
        /// then a star row that gives the footprint web view the remaining height; the label column
        /// is half the width of the input column.
        /// </summary>
        private readonly Grid _contentGrid;

        private SelmerelButton _sendButton;
        private ToolbarButton _shareButton;

        private Label _addressLabel;
        private DmxAddressEntry _addressEntry;

        private Label _addressOffsetLabel;
        private DmxAddressNumericEntryControl _addressOffset;

        private Label _fixtureNumberLabel;
        private FixtureNumberEntry _fixtureNumber;
        private SelmerelSwitch _fixtureNumberSwitch;
        private Grid _fixtureNumberRow;

        private Label _descriptionAddressLabel;
        private Label _previewLabel;
        private Label _footprintDescriptionLabel;

        private SelmerelWebView _footprint;

        /// <summary>
        /// The order of this list sets the address order: each light starts where the previous
        /// one's channels plus the offset end.
        /// </summary>
        private readonly List<ILight> _lights;
        private readonly AddressWorker _addressWorker;
        private readonly AddressFixtureNumberWorker _fixtureNumberWorker;

        /// <summary>
        /// Plain-text copy of the last preview, kept for sharing; it stays null until the first
        /// Prepare, and until then the share handler does nothing.
        /// </summary>
        private string _text;

        public MultiLightAutoAddressPage(List<ILight> lights)
        {
            Logger.Info(TAG);

            _lights = lights;

            // The grid must exist before InitContent, which adds every control to it.
            _contentGrid = new Grid
            {
                Padding = SelmerelSizes.EditorPadding,
                RowDefinitions =
                {
                    new() { Height = GridLength.Auto },
                    new() { Height = GridLength.Auto },
                    new() { Height = GridLength.Auto },
                    new() { Height = GridLength.Auto },
                    new() { Height = GridLength.Auto },
                    new() { Height = GridLength.Star },
                },

                ColumnDefinitions =
                {
                    new() { Width = new GridLength(1, GridUnitType.Star) },
                    new() { Width = new GridLength(2, GridUnitType.Star) },
                }
            };

            InitNavbar();
            InitContent();

            // The workers start empty; only PrepareImpl fills them.
            _addressWorker = new AddressWorker();
            _fixtureNumberWorker = new AddressFixtureNumberWorker();

            SetContent(_contentGrid);
        }

        private void InitNavbar()
        {
            Title = Localization.Current.lights_dmx_wizard_headline;

            // Hidden until Prepare has produced a preview to share.
            _shareButton = new ToolbarButton(ToolbarButton.Type.Share) { IsVisible = false };
            AddNavigationBarItem(_shareButton);
            _shareButton.Clicked += ShareButtonClickedHandler;
        }

        private void InitContent()
        {
            _addressLabel = new SelmerelLabel
            {
                Text = Localization.Current.lights_dmx_wizard_address,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Margin = new Thickness(SelmerelSizes.Spacing, 0),
            };

            // 512 matches the size of a DMX512 universe, the same bound PrepareImpl uses when
            // deciding which lights get an address.
            _addressEntry = new DmxAddressEntry(512)
            {
                SelectAllOnFocus = true,
                Keyboard = Keyboard.Numeric,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // Focus changes only complete the other entries and toggle the web view's hit testing;
            // Completed is what triggers a new preview.
            _addressEntry.Unfocused += AddressEntryUnfocusedHandler;
            _addressEntry.Focused += AddressEntryFocusedHandler;
            _addressEntry.Completed += EntryCompletedHandler;

            _addressOffsetLabel = new SelmerelLabel
            {
                Text = "Address offset",
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Margin = new Thickness(SelmerelSizes.Spacing, 0),
            };

            // The offset value is added as a gap of unused channels after each light's footprint;
            // an empty value counts as 0.
            _addressOffset = new DmxAddressNumericEntryControl
            {
                MinimumValue = 0,
                Step = 1,
                VerticalOptions = LayoutOptions.Center,
            };
            _addressOffset.ValueChanged += AddressOffsetValueChangedHandler;
            _addressOffset.AddressEntry.Focused += AddressOffsetAddressEntryFocusedHandler;
            _addressOffset.AddressEntry.Unfocused += AddressOffsetAddressEntryUnfocusedHandler;

            _fixtureNumberLabel = new SelmerelLabel
            {
                Text = Localization.Current.todo_fixture_number,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Margin = new Thickness(SelmerelSizes.Spacing, 0),
            };

            _fixtureNumber = new FixtureNumberEntry(null);
            _fixtureNumber.Focused += FixtureNumberFocusedHandler;
            _fixtureNumber.Unfocused += FixtureNumberUnfocusedHandler;

            _fixtureNumberSwitch = new SelmerelSwitch();
            _fixtureNumberSwitch.Toggled += FixtureNumberSwitchToggledHandler;

            // The entry takes the star column and the switch the auto column of the nested Row.
            _fixtureNumberRow = new Row();
            ViewExtensions.Children_Add(_fixtureNumberRow, _fixtureNumber, 0, 0);
            ViewExtensions.Children_Add(_fixtureNumberRow, _fixtureNumberSwitch, 1, 0);

            // Stays disabled until Prepare has run, so the workers have been filled before
            // anything can be sent.
            _sendButton = new SelmerelButton
            {
                Text = Localization.Current.general_send,
                HeightRequest = SelmerelSizes.StandardHeight,
                Margin = new Thickness(SelmerelSizes.Spacing, 0),
                IsEnabled = false,
            };
            _sendButton.Clicked += SendClickedHandler;

            _descriptionAddressLabel = new SelmerelLabel
            {
                Text = Localization.Current.lights_dmx_wizard_enter_address,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Margin = new Thickness(SelmerelSizes.Spacing, 0),
            };

            _previewLabel = new SelmerelLabel
            {
                Text = Localization.Current.lights_dmx_preview,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                IsVisible = false,
                Margin = new Thickness(SelmerelSizes.Spacing, 0),
            };

            _footprintDescriptionLabel = new SelmerelLabel
            {
                Text = Localization.Current.lights_dmx_report,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                IsVisible = false,
                Margin = new Thickness(SelmerelSizes.Spacing, 0),
            };

            _footprint = new SelmerelWebView
            {
                Margin = new Thickness(SelmerelSizes.Spacing, 0),
                Html = ""
            };

            // Row 4 holds three labels in the same cell; visibility picks one: the address prompt
            // at first, the preview label after Prepare, and the report label after sending.
            var row = 0;
            ViewExtensions.Children_Add(_contentGrid, _addressLabel, 0, row);
            ViewExtensions.Children_Add(_contentGrid, _addressEntry, 1, row);
            ++row;
            ViewExtensions.Children_Add(_contentGrid, _addressOffsetLabel, 0, row);
            ViewExtensions.Children_Add(_contentGrid, _addressOffset, 1, row);
            ++row;
            ViewExtensions.Children_Add(_contentGrid, _fixtureNumberLabel, 0, row);
            ViewExtensions.Children_Add(_contentGrid, _fixtureNumberRow, 1, row);
            ++row;
            ViewExtensions.Children_Add(_contentGrid, _sendButton, 0, row);
            Grid.SetColumnSpan(_sendButton, 2);
            ++row;
            ViewExtensions.Children_Add(_contentGrid, _descriptionAddressLabel, 0, row);
            Grid.SetColumnSpan(_descriptionAddressLabel, 2);
            ViewExtensions.Children_Add(_contentGrid, _previewLabel, 0, row);
            Grid.SetColumnSpan(_previewLabel, 2);
            ViewExtensions.Children_Add(_contentGrid, _footprintDescriptionLabel, 0, row);
            Grid.SetColumnSpan(_footprintDescriptionLabel, 2);
            ++row;
            ViewExtensions.Children_Add(_contentGrid, _footprint, 0, row);
            Grid.SetColumnSpan(_footprint, 2);
        }

        private void EntryCompletedHandler(object sender, EventArgs e)
        {
            Prepare();
        }

        /// <summary>
        /// Editing is ended first so that text still typed in any entry is committed before the
        /// footprint is rebuilt.
        /// </summary>
        private void AddressOffsetValueChangedHandler(int? arg1, int? arg2)
        {
            EndEditing();
            Prepare();
        }

        /// <summary>
        /// Focusing one entry completes the other two, so a value left there is taken over without
        /// a separate Completed event.
        /// </summary>
        private void AddressEntryFocusedHandler(object sender, FocusEventArgs e)
        {
            _fixtureNumber.OnCompleted();
            _addressOffset.AddressEntry.OnCompleted();

            ((DmxAddressEntry)sender).TextColor = Colors.White; // need to reverse crimson color here

            // While an entry is being edited, taps pass through the footprint web view; the
            // unfocus handlers restore it.
            SetFootprintInputTransparent(true);
        }

        private void AddressEntryUnfocusedHandler(object sender, FocusEventArgs e)
        {
            SetFootprintInputTransparent(false);
        }

        private void AddressOffsetAddressEntryFocusedHandler(object sender, FocusEventArgs e)
        {
            _addressEntry.OnCompleted();
            _fixtureNumber.OnCompleted();

            SetFootprintInputTransparent(true);
        }

        private void AddressOffsetAddressEntryUnfocusedHandler(object sender, FocusEventArgs e)
        {
            SetFootprintInputTransparent(false);
        }

        private void FixtureNumberFocusedHandler(object sender, FocusEventArgs e)
        {
            _addressEntry.OnCompleted();
            _addressOffset.AddressEntry.OnCompleted();

            SetFootprintInputTransparent(true);
        }

        private void FixtureNumberUnfocusedHandler(object sender, FocusEventArgs e)
        {
            SetFootprintInputTransparent(false);
        }

        /// <summary>
        /// Same as an offset change: commit pending entry text, then rebuild with the new switch
        /// state.
        /// </summary>
        private void FixtureNumberSwitchToggledHandler(object sender, ToggledEventArgs e)
        {
            EndEditing();
            Prepare();
        }

        private void SetFootprintInputTransparent(bool value)
        {
            _footprint.InputTransparent = value;
        }

        /// <summary>
        /// After a rebuild, the prompt label is swapped for the preview label and sending and
        /// sharing become available; nothing here reverts these changes.
        /// </summary>
        private void Prepare()
        {
            PrepareImpl();

            _descriptionAddressLabel.IsVisible = false;
            _previewLabel.IsVisible = true;
            _sendButton.IsEnabled = true;
            _shareButton.IsVisible = true;
        }

        /// <summary>
        /// Walks the lights in order, assigning start addresses, counting fixture numbers, queuing
        /// commands and writing one preview block per light.
        /// </summary>
        private void PrepareImpl()
        {
            var withFixtureNumber = _fixtureNumberSwitch.IsToggled;

            // Prepare runs on every edit, so the queues are emptied to keep commands from earlier
            // runs from being sent twice.
            _addressWorker.Clear();
            _fixtureNumberWorker.Clear();

            var fixtureNumber = _fixtureNumber.Value;
            // With an empty address entry the first light starts at 1.
            var address = 1;
            if (_addressEntry.Value.HasValue)
            {
                address = _addressEntry.Value.Value;
            }

            var html = new FootprintHtml();

            foreach (var light in _lights)
            {
                // A light with no known product gets no command and no preview lines, and the
                // running address does not advance for it.
                var product = ProductRepository.GetProduct(light.ProdId, light.HwRev);
                if (product == null)
                {
                    Debugger.Break();
                    continue;
                }

                // Pixels
                int pixels;
                // The light's pixel mode picks the pixel count from the product: one pixel, or the
                // product's quarter, half or full count. Any other value throws, which ends the
                // whole rebuild.
                switch (light.DmxPixels)
                {
                    case DmxPixels.ONE_0:
                        pixels = 1;
                        break;
                    case DmxPixels.QUARTER_1:
                        pixels = product.PixelCountQuarter;
                        break;
                    case DmxPixels.ALL_2:
                        pixels = product.PixelCountAll;
                        break;
                    case DmxPixels.HALF_3:
                        pixels = product.PixelCountHalf;
                        break;
                    default:
                        Debugger.Break();
                        throw new Exception($"Unknown pixels {light.DmxPixels}");
                }

                // Strobe (LightDmxStrobeItemView.GetValue())
                var strobe = light.DmxStrobe switch
                {
                    DmxStrobe.OFF_2 => 0, // Long strobe is in the master
                    DmxStrobe.SINGLE_0 => 1, // Short strobe is always there not dependand on pixels
                    _ => pixels, // MULTIPLE_1 - slaved
                };

                // Fan
                var fan = light.FanByDmx == DmxFan.ON;

                // DMX table
                var list = DmxFootprintBuilder.Build(address, pixels, light.DmxTable, strobe, fan);

                // Marks a footprint as running past the universe when more than one of its channel
                // strings contains "512:".
                var has512Address = list.Count(ch => ch.Contains("512:")) > 1;

                // Only lights that start within 512 and are not marked as overflowing are queued.
                // A fixture number is queued only together with an address and only when the entry
                // has a value.
                if (address <= 512 && !has512Address)
                {
                    _addressWorker.Add(light, address);

                    if (fixtureNumber != null)
                    {
                        _fixtureNumberWorker.Add(light, fixtureNumber.Value);
                    }
                }

                // The next start is this start plus this light's channel count plus the offset.
                // Example: start 1, 8 channel strings, offset 2 gives 11. It also advances for
                // lights that were not queued.
                address += list.Count + (_addressOffset.Value ?? 0);

                // The fixture number advances only for lights that support it while the switch is
                // on. When the entry is empty it stays null and the preview line shows nothing
                // after the arrow.
                if (withFixtureNumber)
                {
                    if (LightChangeNameItem.FixtureNumberSupported(light))
                    {
                        html.Add($"{light.Name} -> {fixtureNumber}");
                        fixtureNumber = fixtureNumber + 1;
                    }
                    else
                    {
                        html.AddRed(light.Name ?? "");
                        html.AddRed(Localization.Current.todo_firmware_too_old);
                    }
                }
                else
                {
                    html.Add(light.Name);
                }

                foreach (var ch in list)
                {
                    // The text before the first ':' is read as the channel number; in an
                    // overflowing footprint, lines numbered 512 or above are marked red.
                    var firstCharacter = ch.Split(':').FirstOrDefault();
                    if (has512Address && int.TryParse(firstCharacter, out var firstCharInt) && firstCharInt >= 512)
                    {
                        html.AddRed(ch);
                    }
                    else
                    {
                        html.Add(ch);
                    }
                }

                // A blank line separates the blocks of consecutive lights.
                html.Add("");

                // Overwritten on each pass, so the entry colour reflects the last light processed;
                // the address focus handler turns it back to white.
                _addressEntry.TextColor = has512Address ? Colors.Crimson : Colors.White; // need to reverse crimson color here
            }

            // Both outputs come from the same item list, so the shared text and the shown HTML
            // list the same lines.
            _text = html.ToText();
            _footprint.Html = html.ToHtml();
        }

        /// <summary>
        /// Does nothing until a preview exists.
        /// </summary>
        private void ShareButtonClickedHandler()
        {
            if (string.IsNullOrEmpty(_text))
            {
                return;
            }

            var nativeService = SelmerelContainer.Current.Resolve<INativeService>();
            nativeService.ShareText(_text);
        }

        /// <summary>
        /// Ends editing and commits the value of all three entries, so the entries' values hold
        /// what was typed.
        /// </summary>
        private void EndEditing()
        {
            _addressEntry.EndEditing();
            _addressEntry.OnCompleted();

            _addressOffset.AddressEntry.EndEditing();
            _addressOffset.AddressEntry.OnCompleted();

            _fixtureNumber.EndEditing();
            _fixtureNumber.OnCompleted();
        }

        /// <summary>
        /// Recomputes from committed input, sends, and in every outcome, including an early return
        /// or an exception, switches the page to its result view and shows a message.
        /// </summary>
        private async void SendClickedHandler(object sender, EventArgs e)
        {
            Logger.Info(TAG);

            // Without this, text typed but not yet completed would not be in the queues that are
            // about to be sent.
            EndEditing();
            Prepare();

            string message = null;

            try
            {
                var withFixtureNumber = _fixtureNumberSwitch.IsToggled;
                Logger.Info(TAG, $"{nameof(withFixtureNumber)}:{withFixtureNumber}");

                if (withFixtureNumber)
                {
                    message = await _fixtureNumberWorker.Send();
                    Logger.Info(TAG, $"{nameof(message)}:{message}");
                    // The fixture-number worker returns null on success; any other message skips
                    // the address send and goes straight to the alert.
                    if (message != null)
                    {
                        return;
                    }
                }

                // Yields the success text, the failure count before the failure text, or null when
                // nothing was queued.
                message = await _addressWorker.Send();
                Logger.Info(TAG, $"{nameof(message)}:{message}");
            }
            catch (Exception ex)
            {
                // Any exception from either send is logged and replaced by the generic failure
                // text.
                Logger.Error(TAG, ex);
                message = Localization.Current.lights_updating_lights_failed;
            }
            finally
            {
                // All inputs and the send button are hidden and the report label is shown; the
                // page offers no way back to editing after a send.
                _previewLabel.IsVisible = false;
                _footprintDescriptionLabel.IsVisible = true;

                _fixtureNumberLabel.IsVisible = false;
                _fixtureNumberRow.IsVisible = false;
                _addressEntry.IsVisible = false;
                _addressLabel.IsVisible = false;

                _addressOffset.IsVisible = false;
                _addressOffsetLabel.IsVisible = false;

                _sendButton.IsVisible = false;

                await SelmerelNavigation.Current.DisplayAlert(message);
            }
        }

        protected override void OnAppearing()
        {
            // Inputs are hidden after a send, so the entry is focused only before one.
            if (_addressEntry.IsVisible)
            {
                _addressEntry.Focus();
            }

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            EndEditing();
            // Editing is committed before the core service's transmission is stopped as the page
            // goes away.
            CoreService.Current.StopTransmit(true, 0);

            base.OnDisappearing();
        }

        /// <summary>
        /// Ordered preview lines, each plain or coloured, rendered once as plain text for sharing
        /// and once as HTML for the web view.
        /// </summary>
        private class FootprintHtml
        {
            private readonly List<Item> _items;

            public FootprintHtml()
            {
                _items = new List<Item>();
            }

            public void Add(string content)
            {
                _items.Add(new Item
                {
                    Color = null,
                    Content = content,
                });
            }

            /// <summary>
            /// Red lines carry errors: an unsupported fixture number or channels past the universe.
            /// </summary>
            public void AddRed(string content)
            {
                _items.Add(new Item
                {
                    Color = "red",
                    Content = content,
                });
            }

            /// <summary>
            /// Coloured items are framed by marker lines, so errors remain visible without colour.
            /// Example: "A" then red "B" gives A, the ERROR start marker, B and the ERROR end
            /// marker, each on its own line.
            /// </summary>
            public string ToText()
            {
                var sb = new StringBuilder();
                foreach (var item in _items)
                {
                    if (item.Color == null)
                    {
                        sb.AppendLine(item.Content);
                    }
                    else
                    {
                        sb.AppendLine(">>>>>> ERROR >>>>>");
                        sb.AppendLine(item.Content);
                        sb.AppendLine("<<<<<< ERROR <<<<<");
                    }
                }

                return sb.ToString();
            }

            /// <summary>
            /// Plain lines go straight into the pre block; coloured lines are wrapped in a div with
            /// that colour.
            /// </summary>
            public string ToHtml()
            {
                var sb = new StringBuilder();
                foreach (var item in _items)
                {
                    if (item.Color == null)
                    {
                        sb.AppendLine(item.Content);
                    }
                    else
                    {
                        sb.Append($"<div style='color:{item.Color};'>");
                        sb.AppendLine(item.Content);
                        sb.Append($"</div>");
                    }
                }

                // The viewport tag fits the page to the device width at scale 1 without zooming,
                // and pre keeps the line breaks and column alignment of the channel list.
                return $"<html><head><meta name='viewport' content='width=device-width,initial-scale=1,maximum-scale=1' /></head><body><pre style='font-size: 24px; color: white'>{sb}</pre></body></html>";
            }

            private class Item
            {
                public string Color;
                public string Content;
            }
        }

        /// <summary>
        /// Holds one command per queued light, each addressed to that light's UUID, and sends them
        /// together.
        /// </summary>
        private class AddressWorker
        {
            private readonly List<BoxCommand> _commands = new List<BoxCommand>();

            public void Clear()
            {
                _commands.Clear();
            }

            public void Add(ILight light, int address)
            {
                var command = CreateCommand(light.Uuid, address);
                _commands.Add(command);
            }

            /// <summary>
            /// Parameter 1 carries the start address; parameter 603 gets 1 formatted as two hex
            /// digits, "01".
            /// </summary>
            private BoxCommand CreateCommand(long uuid, int address)
            {
                var command = new BoxCommand();
                command.AddParam(1, address);
                command.AddParam(603, $"{1:X02}");

                var target = TargetFactory.Create(uuid);
                command.AddTarget(target);

                return command;
            }

            /// <summary>
            /// An empty queue sends nothing and returns null; otherwise a non-zero result is shown
            /// as a count in front of the failure text.
            /// </summary>
            public async Task<string> Send()
            {
                if (_commands.Count == 0)
                {
                    Debugger.Break();
                    return null;
                }

                var result = await MultiUuidSenderAsync.SendCommands(_commands);
                return result == 0 ? Localization.Current.lights_dmx_wizard_success : $"{result} {Localization.Current.lights_updating_lights_failed}";
            }
        }

        /// <summary>
        /// Queues fixture-number changes as name-change items, one per light that also received an
        /// address.
        /// </summary>
        private class AddressFixtureNumberWorker
        {
            private readonly List<LightChangeNameItem> _items;

            public AddressFixtureNumberWorker()
            {
                _items = new List<LightChangeNameItem>();
            }

            public void Clear()
            {
                _items.Clear();
            }

            public void Add(ILight light, int fixtureNumber)
            {
                // The fixture number is passed as the item's text, as the fixture-number
                // assistant does: fixture-number flag and locked set, no master PIN.
                var item = new LightChangeNameItem(light,
                    fixtureNumber.ToString(),
                    isFixtureNumber: true,
                    locked: true,
                    masterPin: 0);

                _items.Add(item);
            }

            public async Task<string> Send()
            {
                // Success returns null so the caller goes on to send addresses; on failure the
                // message counts every queued item, not only those that failed.
                var success = await LightChangeNameHelper.Run(_items, true);

                return success ? null : $"{_items.Count} {Localization.Current.lights_updating_lights_failed}";
            }
        }

        /// <summary>
        /// Two-column grid for the fixture-number row: a star column for the entry and an auto
        /// column for the switch.
        /// </summary>
        private class Row : Grid
        {
            public Row()
            {
                ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            }
        }
    }
}
