/*
 * Drives a desktop application's UI through Appium. Each public method takes a ControlProperties
 * locator, or a plain name or path, resolves it to a live element and then clicks, types or reads
 * an attribute. Lookups go through GetWindowElement, which first resolves the control's parent
 * chain and caches the last parent in the shared ParentElement field. That cached parent is reused
 * whenever IsElementAccessible confirms it still matches. The diagram-canvas helpers cache the
 * Expand All, Auto Fit and Auto Layout toolbar buttons in the same way. AddDataflowMap is the
 * longest flow: it splits a "source->destination" port path, finds and expands the owning canvas
 * objects and nested ports, brings them into view, lays out the canvas, and drags from one port to
 * the other.
 */
using Selmerel.UIRegression.AppiumCores;
using Selmerel.UIRegression.Localization;
using Selmerel.Core;
using OpenQA.Selenium;
using OpenQA.Selenium.Remote;
using OpenQA.Selenium.Appium.Windows;
using WindowsElement = OpenQA.Selenium.Appium.AppiumElement;

namespace Selmerel.UIRegression.UIOperations
{
    public class ControlOperations
    {
        /// <summary>
        /// These toolbar button elements are kept between calls. Each is looked up again only when
        /// IsElementAccessible finds the cached one null, hidden, stale or no longer matching its
        /// locator.
        /// </summary>
        private WindowsElement DiagramToolBarExpandAllBtn;
        private WindowsElement DiagramToolbarAutoFitAllBtn;
        private WindowsElement DiagramToolbarAutoLayoutBtn;
        /// <summary>
        /// Holds the last parent element resolved for a lookup. It is shared by all methods, so a
        /// call can depend on the parent left by the GetWindowElement call just before it, as
        /// SelectGridDropDownOption does.
        /// </summary>
        private WindowsElement ParentElement;

        /// <summary>
        /// Sends Ctrl+A and then Delete to the canvas. The second Keys.Control releases the
        /// modifier so that Delete is not sent as Ctrl+Delete.
        /// </summary>
        public void DeleteAllCanvasObjects()
        {
            var diagramCanvas = GetWindowElement(Control.DiagramCanvasParent);
            AppiumCore.SendKeys(diagramCanvas, Keys.Control + "a" + Keys.Control + Keys.Delete);
        }

        /// <summary>
        /// Overwrites the caller's Parent with the canvas, so the object is always searched inside
        /// the canvas. An off-screen object triggers Auto Layout before the double-click at offset
        /// (5, 5).
        /// </summary>
        public void DoubleClickCanvasObject(ControlProperties control)
        {
            control.Parent = Control.DiagramCanvasParent;

            var canvasObject = GetWindowElement(control);

            if (AppiumCore.GetPropertyIsOffScreen(canvasObject))
                AutoLayoutDiagramCanvas();

            AppiumCore.DoubleClickByElementOffset(canvasObject, 5, 5);
            // Clicks the wizard maximize button only when its window reports the Normal visual
            // state, as MaximizeWindow checks.
            MaximizeWindow(Control.WizardPageMaximizeBtn);
        }

        /// <summary>
        /// First clicks at (5, 5), then double-clicks at an x offset of half the width and a y
        /// offset of the full height. For example, a 200x80 rectangle gives a double-click at (100,
        /// 80).
        /// </summary>
        private void BringPortsToViewByExpandingCanvasObject(WindowsElement canvasObject)
        {
            var canvasObjectRectangle = AppiumCore.GetBoundingRectangle(canvasObject);
            AppiumCore.ClickByElementOffset(canvasObject, 5, 5);

            int halfOfWidth = canvasObjectRectangle.Width / 2;
            int height = canvasObjectRectangle.Height;
            AppiumCore.DoubleClickByElementOffset(canvasObject, halfOfWidth, height);
        }

        /// <summary>
        /// Toggles only from "Collapsed". Any other ItemStatus value, including null, leaves the
        /// object as it is.
        /// </summary>
        public void ExpandCanvasObjectByDropDown(WindowsElement canvasObject)
        {
            if ((string)AppiumCore.GetAttribute(canvasObject, "ItemStatus") == "Collapsed")
                CanvasObjectDropDownClick(canvasObject);
        }

        /// <summary>
        /// Toggles only from "Expanded". Any other ItemStatus value leaves the object as it is.
        /// </summary>
        public void CollapseCanvasObjectByDropDown(WindowsElement canvasObject)
        {
            if ((string)AppiumCore.GetAttribute(canvasObject, "ItemStatus") == "Expanded")
                CanvasObjectDropDownClick(canvasObject);
        }

        /// <summary>
        /// The toggle is clicked at a fixed distance from the width and a fixed y offset. For
        /// example, a width of 180 gives a click at (168, 15).
        /// </summary>
        private void CanvasObjectDropDownClick(WindowsElement canvasObject)
        {
            var canvasObjectRectangle = AppiumCore.GetBoundingRectangle(canvasObject);
            int offsetX = canvasObjectRectangle.Width - 12;
            int offsetY = 15;
            AppiumCore.ClickByElementOffset(canvasObject, offsetX, offsetY);
        }

        /// <summary>
        /// Performs a mouse drag: press on the first element, pause, move to the second, pause,
        /// release. The pauses keep the three steps apart in time.
        /// </summary>
        private void MapPorts(WindowsElement incomingPort, WindowsElement outgoingPort)
        {
            AppiumCore.ClickAndHold(incomingPort);

            Thread.Sleep(250);
            AppiumCore.MoveToElement(outgoingPort);

            Thread.Sleep(350);
            AppiumCore.ReleaseMouse();
        }

        /// <summary>
        /// Expects control.Identifier in the form "Src.Port-&gt;Dst.Port". The part before the
        /// first dot of each side names the canvas object, and the full side names the port. For
        /// example, "A.Out-&gt;B.In" yields objects "A" and "B" and ports "A.Out" and "B.In". An
        /// identifier without "-&gt;" makes controlIdentifiers[1] throw IndexOutOfRangeException,
        /// and text after a second "-&gt;" is ignored.
        /// </summary>
        public void AddDataflowMap(ControlProperties control)
        {
            var controlIdentifiers = control.Identifier.Split("->");
            var mapSourceIdentifierWithoutParent = controlIdentifiers[0];
            var mapDestinationIdentifierWithoutParent = controlIdentifiers[1];

            // Mutates the caller's control. All locators derived below copy this canvas parent and
            // the caller's IdentifierType.
            control.Parent = Control.DiagramCanvasParent;
            var sourceCanvasObject = new ControlProperties
            {
                Identifier = mapSourceIdentifierWithoutParent.Split(".")[0],
                IdentifierType = control.IdentifierType,
                Parent = control.Parent
            };

            var destinationCanvasObject = new ControlProperties
            {
                Identifier = mapDestinationIdentifierWithoutParent.Split(".")[0],
                IdentifierType = control.IdentifierType,
                Parent = control.Parent
            };

            var sourceElement = GetWindowElement(sourceCanvasObject);
            var destinationElement = GetWindowElement(destinationCanvasObject);

            // Ports inside a collapsed node cannot be found, so Expand All runs once if either
            // node reports "Collapsed".
            bool isSourceNodeCollapsed = (string)AppiumCore.GetAttribute(sourceElement, "ItemStatus") == "Collapsed";
            bool isDestinationNodeCollapsed = (string)AppiumCore.GetAttribute(destinationElement, "ItemStatus") == "Collapsed";

            if (isSourceNodeCollapsed || isDestinationNodeCollapsed)
                ExpandAllDiagramCanvas();

            var outgoingPort = new ControlProperties
            {
                Identifier = mapSourceIdentifierWithoutParent,
                IdentifierType = control.IdentifierType,
                Parent = control.Parent
            };

            var incomingPort = new ControlProperties
            {
                Identifier = mapDestinationIdentifierWithoutParent,
                IdentifierType = control.IdentifierType,
                Parent = control.Parent
            };

            // Nested ports deeper than two dots need their intermediate ports opened on the
            // matching side before the final lookup.
            ExpandInnerNodeIfNeeded(mapSourceIdentifierWithoutParent, control, ".OutGoing");
            ExpandInnerNodeIfNeeded(mapDestinationIdentifierWithoutParent, control, ".InComing");

            // Ports are searched directly under their own canvas object element rather than
            // through GetWindowElement, so ParentElement keeps whatever the last lookup left.
            var outgoingPortElement = AppiumCore.FindElement(outgoingPort.IdentifierType, outgoingPort.Identifier, sourceElement);
            var incomingPortElement = AppiumCore.FindElement(incomingPort.IdentifierType, incomingPort.Identifier, destinationElement);

            // Auto Fit runs at most once here, before Auto Layout rearranges the canvas. The 500
            // ms pause comes before the drag starts.
            BringPortsInView(outgoingPortElement, incomingPortElement);

            AutoLayoutDiagramCanvas();
            Thread.Sleep(500);

            // The drag starts at the outgoing port (first argument) and ends at the incoming port.
            MapPorts(outgoingPortElement, incomingPortElement);
        }

        /// <summary>
        /// Truncates the caller's Identifier in place to its first dot-separated segment. It then
        /// clicks Expand All if that object reports "Collapsed".
        /// </summary>
        private void ExpandCanvasObject(ControlProperties canvasControl)
        {
            canvasControl.Identifier = canvasControl.Identifier.Split('.')[0];
            var canvasElement = GetWindowElement(canvasControl);

            if ((string)AppiumCore.GetAttribute(canvasElement, "ItemStatus") == "Collapsed")
            {
                ExpandAllDiagramCanvas();
            }
        }

        /// <summary>
        /// Paths with two or fewer dots return without doing anything. Otherwise the whole canvas
        /// is expanded, and each intermediate prefix, excluding the first and last segments, is
        /// expanded with the direction suffix. For example, "A.B.C.D" with ".OutGoing" expands
        /// "A.B.OutGoing" and then "A.B.C.OutGoing", leaving D untouched.
        /// </summary>
        private void ExpandInnerNodeIfNeeded(string path, ControlProperties control, string direction)
        {
            if (path.Count(p => p == '.') <= 2)
            {
                return;
            }

            ExpandAllDiagramCanvas();

            var pathSegments = path.Split('.');
            var currentPath = pathSegments[0];

            for (int i = 1; i < pathSegments.Length - 1; i++)
            {
                currentPath += "." + pathSegments[i];

                var innerPort = new ControlProperties
                {
                    Identifier = currentPath + direction,
                    IdentifierType = control.IdentifierType,
                    Parent = control.Parent
                };

                ExpandInnerPort(innerPort);
            }
        }

        /// <summary>
        /// Acts only on elements whose ItemStatus is exactly "Collapsed". The rectangle is read
        /// before any Auto Fit, so the click offsets use the pre-fit size.
        /// </summary>
        private void ExpandInnerPort(ControlProperties control)
        {
            var element = GetWindowElement(control);
            if ((string)AppiumCore.GetAttribute(element, "ItemStatus") != "Collapsed")
                return;

            var rect = AppiumCore.GetBoundingRectangle(element);
            if (AppiumCore.GetPropertyIsOffScreen(element))
            {
                AutoFitDiagramCanvas();
            }

            // Identifiers containing "InComing" (case-sensitive) are clicked at x = width + 1, and
            // all others at x = -3, always at half height. For example, a 40x20 port gives (41,
            // 10) for InComing and (-3, 10) otherwise.
            var offsetX = control.Identifier.Contains("InComing") ? rect.Width + 1 : -3;
            AppiumCore.DoubleClickByElementOffset(element, offsetX, rect.Height / 2);
        }

        /// <summary>
        /// The cached button is reused when still accessible and found again otherwise. The same
        /// pattern applies to the Expand All and Auto Fit buttons below.
        /// </summary>
        private void AutoLayoutDiagramCanvas()
        {
            if (!IsElementAccessible(DiagramToolbarAutoLayoutBtn, Control.AutoLayoutDiagramToolbarBtn))
                DiagramToolbarAutoLayoutBtn = GetWindowElement(Control.AutoLayoutDiagramToolbarBtn);
            AppiumCore.Click(DiagramToolbarAutoLayoutBtn);
        }

        private void ExpandAllDiagramCanvas()
        {
            if (!IsElementAccessible(DiagramToolBarExpandAllBtn, Control.ExpandAllDiagramToolbarBtn))
                DiagramToolBarExpandAllBtn = GetWindowElement(Control.ExpandAllDiagramToolbarBtn);

            AppiumCore.Click(DiagramToolBarExpandAllBtn);
        }

        private void AutoFitDiagramCanvas()
        {
            if (!IsElementAccessible(DiagramToolbarAutoFitAllBtn, Control.AutoFitAllDiagramToolbarBtn))
                DiagramToolbarAutoFitAllBtn = GetWindowElement(Control.AutoFitAllDiagramToolbarBtn);

            AppiumCore.Click(DiagramToolbarAutoFitAllBtn);
        }

        /// <summary>
        /// A single Auto Fit runs when either port is off-screen. The ports are not checked again
        /// afterwards.
        /// </summary>
        private void BringPortsInView(WindowsElement startPort, WindowsElement endPort)
        {
            bool isStartPortOut = AppiumCore.GetPropertyIsOffScreen(startPort);
            bool isEndPortOut = AppiumCore.GetPropertyIsOffScreen(endPort);
            if (isStartPortOut || isEndPortOut)
            {
                AutoFitDiagramCanvas();
            }
        }

        /// <summary>
        /// Stores the resolved parent into ParentElement as a side effect of every lookup. When a
        /// control has no parent, null is passed as the search root.
        /// </summary>
        private WindowsElement GetWindowElement(ControlProperties control)
        {
            ParentElement = GetParentElement(control);
            return AppiumCore.FindElement(control.IdentifierType, control.Identifier, ParentElement);
        }

        /// <summary>
        /// Returns null when Parent is missing or has a blank Identifier or IdentifierType.
        /// Otherwise it reuses ParentElement if that element still matches control.Parent. Failing
        /// that, it finds the parent under its own parent, recursing up the chain until a control
        /// with no parent is reached. On a cache hit, only the immediate parent is checked, not its
        /// ancestors.
        /// </summary>
        private WindowsElement GetParentElement(ControlProperties control)
        {
            if (control.Parent == null || string.IsNullOrWhiteSpace(control.Parent.Identifier) || string.IsNullOrWhiteSpace(control.Parent.IdentifierType))
            {
                return null;
            }

            if (IsElementAccessible(ParentElement, control.Parent))
            {
                return ParentElement;
            }

            Log.Debug(LocMessages.FindingParentElement.Text);
            return AppiumCore.FindElement(control.Parent.IdentifierType, control.Parent.Identifier, GetParentElement(control.Parent));
        }

        /// <summary>
        /// Returns true only when the element is non-null, Displayed, and its attribute named by
        /// IdentifierType equals Identifier. The locator name "AccessibilityId" is read as the
        /// attribute "AutomationId". Any exception, such as a stale element or a null control,
        /// counts as not accessible.
        /// </summary>
        private static bool IsElementAccessible(WindowsElement element, ControlProperties control)
        {
            try
            {
                var identifierType = control.IdentifierType;
                var identifierValue = control.Identifier;

                if (element != null && element.Displayed)
                {
                    if (identifierType == "AccessibilityId")
                        identifierType = "AutomationId";

                    if (element.GetAttribute(identifierType) == identifierValue)
                    {
                        Log.Debug(LocMessages.ElementAlreadyFoundAndAccessible.Text);
                        return true;
                    }
                }

                Log.Debug(LocMessages.ElementNotAccessible.Text);
                return false;
            }
            catch
            {
                Log.Debug(LocMessages.ElementNotAccessible.Text);
                return false;
            }
        }

        /// <summary>
        /// Blank or null text becomes a Delete key, so select-all followed by Delete empties the
        /// field.
        /// </summary>
        public void FillTextBox(ControlProperties control, string textToFill)
        {
            if (string.IsNullOrWhiteSpace(textToFill))
                textToFill = Keys.Delete;

            // CRLF is replaced before LF, so "a\r\nb" becomes a single Enter between a and b with
            // no leftover carriage return.
            textToFill = textToFill.Replace("\r\n", Keys.Enter);
            textToFill = textToFill.Replace("\n", Keys.Enter);

            AppiumCore.ActionChainSendKeys(GetWindowElement(control), Keys.Control + "a" + Keys.Control + textToFill);
        }

        /// <summary>
        /// GetLabelText, GetSelectedDropDownOption and the grid getters read text through the same
        /// GetTextProperty call.
        /// </summary>
        public string GetTextBox(ControlProperties control)
        {
            return AppiumCore.GetTextProperty(GetWindowElement(control));
        }

        public string GetLabelText(ControlProperties control)
        {
            return AppiumCore.GetTextProperty(GetWindowElement(control));
        }

        /// <summary>
        /// Clears with select-all followed by Backspace, unlike FillTextBox, which uses Delete for
        /// blank input.
        /// </summary>
        public void ClearTextBox(ControlProperties control)
        {
            AppiumCore.SendKeys(GetWindowElement(control), Keys.Control + "a" + Keys.Control + Keys.Backspace);
        }

        public void ClickCheckBox(ControlProperties control)
        {
            AppiumCore.Click(GetWindowElement(control));
        }

        public bool IsCheckBoxSelected(ControlProperties control)
        {
            return AppiumCore.GetPropertySelected(GetWindowElement(control));
        }

        public void ClickRadioButton(ControlProperties control)
        {
            AppiumCore.Click(GetWindowElement(control));
        }

        public bool IsRadioButtonSelected(ControlProperties control)
        {
            return AppiumCore.GetPropertySelected(GetWindowElement(control));
        }

        /// <summary>
        /// A WinForm spinner receives the keys itself. Any other framework's spinner is typed into
        /// through its child whose AccessibilityId is "PART_TextBox".
        /// </summary>
        public void FillSpinner(ControlProperties control, string numberToFill)
        {
            var spinner = GetWindowElement(control);

            if ((string)AppiumCore.GetAttribute(spinner, "FrameworkId") == "WinForm")
            {
                AppiumCore.SendKeys(spinner, Keys.Control + "a" + Keys.Control + numberToFill);
                return;
            }

            AppiumCore.SendKeys(AppiumCore.FindElement("AccessibilityId", "PART_TextBox", spinner), Keys.Control + "a" + Keys.Control + numberToFill);
        }

        public string GetSpinnerText(ControlProperties control)
        {
            var spinnerElement = GetWindowElement(control);
            // Collects the descendants sharing the spinner's Name and reads the second one. Fewer
            // than two matches makes the indexer throw.
            return AppiumCore.GetTextProperty(AppiumCore.FindElements("Name", spinnerElement.GetAttribute("Name"), spinnerElement)[1]);
        }

        /// <summary>
        /// WinForm boxes are opened through their DropDownOpenBtn child, and other boxes by
        /// clicking the box itself. The option is then searched by Name inside the box.
        /// </summary>
        public void SelectDropDownOption(ControlProperties control, string optionToSelect)
        {
            var selectBox = GetWindowElement(control);
            var framework = (string)AppiumCore.GetAttribute(selectBox, "FrameworkId");

            if (framework == "WinForm")
            {
                AppiumCore.Click(AppiumCore.FindElement(Control.DropDownOpenBtn.IdentifierType, Control.DropDownOpenBtn.Identifier, selectBox));
            }
            else
            {
                AppiumCore.Click(selectBox);
            }

            var option = AppiumCore.FindElement("Name", optionToSelect, selectBox);

            if (framework == "WinForm")
            {
                // For WinForm boxes only, an empty key string is sent to the option before the
                // action-chain click.
                AppiumCore.SendKeys(option, string.Empty);
            }

            AppiumCore.ActionChainClick(option);
        }

        public string GetSelectedDropDownOption(ControlProperties control)
        {
            return AppiumCore.GetTextProperty(GetWindowElement(control));
        }

        public void Click(ControlProperties control)
        {
            AppiumCore.Click(GetWindowElement(control));
        }

        public void DoubleClick(ControlProperties control)
        {
            AppiumCore.DoubleClick(GetWindowElement(control));
        }

        /// <summary>
        /// Performs the same action as Click: resolves the control and clicks it.
        /// </summary>
        public void Scroll(ControlProperties control)
        {
            AppiumCore.Click(GetWindowElement(control));
        }

        public bool IsEnabled(ControlProperties control)
        {
            return AppiumCore.GetPropertyEnabled(GetWindowElement(control));
        }

        public bool IsOffscreen(ControlProperties control)
        {
            // Convert.ToBoolean treats a null attribute as false and parses "True"/"False"
            // case-insensitively. Any other string throws FormatException.
            return Convert.ToBoolean(AppiumCore.GetAttribute(GetWindowElement(control), "IsOffscreen"));
        }

        /// <summary>
        /// Any failure, including the element not being found, is reported as not displayed.
        /// </summary>
        public bool IsDisplayed(ControlProperties control)
        {
            try
            {
                return AppiumCore.GetPropertyDisplayed(GetWindowElement(control));
            }
            catch
            {
                return false;
            }
        }

        private string GenerateGridXPathIdentifier(ControlProperties control, string headerName, string rowNumber)
        {
            var attributeType = "Name";
            var attributeValue = headerName + " Row " + rowNumber;
            return @"//*[contains(@" + $"{attributeType}" + @",'" + $"{attributeValue}" + @"')]";
        }

        /// <summary>
        /// The action-chain click, then the double-click, put the cell into editing. The text
        /// replaces the selected content, and Shift+Tab then moves focus out of the cell.
        /// </summary>
        public void FillGridText(ControlProperties control, string valueToFill)
        {
            var gridCell = GetWindowElement(control);
            AppiumCore.ActionChainClick(gridCell);
            AppiumCore.DoubleClick(gridCell);
            AppiumCore.SendKeys(gridCell, Keys.Control + "a" + Keys.Control + valueToFill);
            AppiumCore.SendKeys(gridCell, Keys.LeftShift + Keys.Tab + Keys.LeftShift);
        }

        public void ClearGridText(ControlProperties control)
        {
            var gridCell = GetWindowElement(control);
            // After clearing, Shift+Tab moves focus out of the cell, as FillGridText does.
            AppiumCore.Clear(gridCell);
            AppiumCore.SendKeys(gridCell, Keys.LeftShift + Keys.Tab + Keys.LeftShift);
        }

        public void ClickGridCheckBox(ControlProperties control)
        {
            AppiumCore.ActionChainClick(GetWindowElement(control));
        }

        public void ClickGrid(ControlProperties control)
        {
            AppiumCore.ActionChainClick(GetWindowElement(control));
        }

        public void DoubleClickGrid(ControlProperties control)
        {
            AppiumCore.DoubleClick(GetWindowElement(control));
        }

        public string GetGridText(ControlProperties control)
        {
            return AppiumCore.GetTextProperty(GetWindowElement(control));
        }

        public bool IsGridCheckBoxSelected(ControlProperties control)
        {
            return AppiumCore.GetPropertySelected(GetWindowElement(control));
        }

        /// <summary>
        /// The option is searched under ParentElement, which the GetWindowElement call on the next
        /// line sets to the cell's parent. Reordering these lines would search under a different
        /// parent.
        /// </summary>
        public void SelectGridDropDownOption(ControlProperties control, string optionToSelect)
        {
            AppiumCore.Click(GetWindowElement(control));
            var option = AppiumCore.FindElement("Name", optionToSelect, ParentElement);

            AppiumCore.SendKeys(option, string.Empty);
            AppiumCore.ActionChainClick(option);
        }

        public string GetSelectedGridDropDownOption(ControlProperties control)
        {
            return AppiumCore.GetTextProperty(GetWindowElement(control));
        }

        /// <summary>
        /// The item's Identifier doubles as the toolbox search text. ParentElement is cleared after
        /// the 500 ms wait so the item's parent chain is resolved again rather than taken from the
        /// cache.
        /// </summary>
        public void AddToolboxItemToCanvas(ControlProperties controlToolboxItem)
        {
            FillTextBox(Control.ToolboxSearchTxtBox, controlToolboxItem.Identifier);
            Thread.Sleep(500);
            ParentElement = null;

            var toolboxItemElement = GetWindowElement(controlToolboxItem);

            AppiumCore.ActionChainClick(toolboxItemElement);
            AppiumCore.DoubleClick(toolboxItemElement);
        }

        /// <summary>
        /// Sets ParentElement to the control's parent window and clicks the control only when that
        /// window reports "Normal". Any other state value is logged as already maximized.
        /// </summary>
        public void MaximizeWindow(ControlProperties control)
        {
            ParentElement = GetParentElement(control);

            if ((string)AppiumCore.GetAttribute(ParentElement, "Window.WindowVisualState") == "Normal")
            {
                AppiumCore.Click(AppiumCore.FindElement(control.IdentifierType, control.Identifier, ParentElement));
                Log.Debug(LocMessages.WizardWindowMaximized.Text);
            }
            else
            {
                Log.Debug(LocMessages.WizardWindowAlreadyMaximized.Text);
            }
        }

        /// <summary>
        /// Toolbox group headers store ItemStatus as a boolean string read with Convert.ToBoolean.
        /// Canvas objects, by contrast, compare it with "Collapsed" and "Expanded".
        /// </summary>
        private bool IsToolBoxGroupExpanded(string toolboxGroupName)
        {
            ParentElement = GetParentElement(Control.ToolboxItem);
            return Convert.ToBoolean(AppiumCore.GetAttribute(AppiumCore.FindElement(Control.ToolboxItem.IdentifierType, toolboxGroupName, ParentElement), "ItemStatus"));
        }

        /// <summary>
        /// Clicks the header only when ItemStatus parses as true; otherwise it just logs.
        /// </summary>
        public void CollapseToolboxGroup(string toolboxGroupName)
        {
            Log.Debug(string.Format(LocMessages.CollapsingToolboxGroup.Text, toolboxGroupName));
            ParentElement = GetParentElement(Control.ToolboxItem);

            var groupheader = AppiumCore.FindElement(Control.ToolboxItem.IdentifierType, toolboxGroupName, ParentElement);

            if (Convert.ToBoolean(AppiumCore.GetAttribute(groupheader, "ItemStatus")))
            {
                AppiumCore.Click(groupheader);
            }
            else
            {
                Log.Debug(string.Format(LocMessages.ToolboxGroupWasAlreadyCollapsed.Text, toolboxGroupName));
            }
        }

        /// <summary>
        /// Clicks the header only when ItemStatus parses as false or is null; otherwise it just
        /// logs.
        /// </summary>
        public void ExpandToolboxGroup(string toolboxGroupName)
        {
            Log.Debug(string.Format(LocMessages.CollapsingToolboxGroup.Text, toolboxGroupName));
            ParentElement = GetParentElement(Control.ToolboxItem);

            var groupheader = AppiumCore.FindElement(Control.ToolboxItem.IdentifierType, toolboxGroupName, ParentElement);

            if (!Convert.ToBoolean(AppiumCore.GetAttribute(groupheader, "ItemStatus")))
            {
                AppiumCore.Click(groupheader);
            }
            else
            {
                Log.Debug(string.Format(LocMessages.ToolboxGroupWasAlreadyExpanded.Text, toolboxGroupName));
            }
        }

        /// <summary>
        /// Splits the value on exactly ", ". For example, "A, B" selects A and then B, while "A,B"
        /// is looked up as a single option. Each option is searched from a null root rather than
        /// inside the select box.
        /// </summary>
        public void MultiSelectDropDownOptions(ControlProperties control, string value)
        {
            var selectBox = GetWindowElement(control);

            if ((string)AppiumCore.GetAttribute(selectBox, "FrameworkId") == "WinForm")
            {
                AppiumCore.Click(AppiumCore.FindElement(Control.MultiSelectDropDownOpenBtn.IdentifierType, Control.MultiSelectDropDownOpenBtn.Identifier, selectBox));
            }
            else
            {
                AppiumCore.Click(selectBox);
            }

            // Each option gets an empty SendKeys and then an action-chain click, in the order
            // given.
            var selectAllOptions = value.Split(", ");

            foreach (var option in selectAllOptions)
            {
                var selectedOption = AppiumCore.FindElement("Name", option, null);
                AppiumCore.SendKeys(selectedOption, string.Empty);
                AppiumCore.ActionChainClick(selectedOption);
            }
        }

        /// <summary>
        /// Clicks the box, clicks its DropDownOpenBtn child, waits 500 ms and clicks that button
        /// again through the action chain. The option is then searched by Name inside the box.
        /// </summary>
        public void NodeLevelPropertiesSelectGridDropDownWithOpenBtn(ControlProperties control, string value)
        {
            var selectBox = GetWindowElement(control);

            AppiumCore.Click(selectBox);
            var dropDownOpenBtn = AppiumCore.FindElement(Control.DropDownOpenBtn.IdentifierType, Control.DropDownOpenBtn.Identifier, selectBox);

            AppiumCore.Click(dropDownOpenBtn);
            Thread.Sleep(500);
            AppiumCore.ActionChainClick(dropDownOpenBtn);

            var option = AppiumCore.FindElement("Name", value, selectBox);
            AppiumCore.SendKeys(option, string.Empty);
            AppiumCore.ActionChainClick(option);
        }

        /// <summary>
        /// The new-dataflow button is located before the file type is checked, so it must exist
        /// even for types that return early. Types other than the three native types do nothing
        /// more.
        /// </summary>
        public void OpenDocument(string filePath)
        {
            var fileType = FilePath.GetFileType(filePath);
            var newDataflowBtn = GetWindowElement(Control.TopToolbarNewDataflowBtn);
            var newDataflowBtnRectangle = AppiumCore.GetBoundingRectangle(newDataflowBtn);

            if (fileType != FileType.SelmerelNativeAccelerator && fileType != FileType.SelmerelNativeWorkflow && fileType != FileType.SelmerelNativeBatchProcessing)
            {
                return;
            }
            else if (fileType == FileType.SelmerelNativeAccelerator)
            {
                // Accelerator files use a plain click on the new-dataflow button.
                AppiumCore.Click(newDataflowBtn);
                return;
            }

            // Workflow and batch-processing files click at (width - 3, height / 2) on the same
            // button, for example (117, 15) for a 120x30 button. They then click
            // TopToolbarNewWorkflowBtn.
            AppiumCore.ClickByElementOffset(newDataflowBtn, newDataflowBtnRectangle.Width - 3, newDataflowBtnRectangle.Height / 2);
            Click(Control.TopToolbarNewWorkflowBtn);
        }
    }
}
