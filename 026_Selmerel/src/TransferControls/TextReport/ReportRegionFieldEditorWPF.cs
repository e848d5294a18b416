/*
 * Edits the current field of a report layout document from a WPF side panel. The panel observes a
 * UdDocument and, after field edit or refresh transactions, rebuilds an AllRegionFieldProperties
 * snapshot from Report.CurrentField; assigning that snapshot makes RefreshView push every value
 * into the controls. Control handlers write one value back into the snapshot and call
 * AllPropertiesRefresh, which applies the whole snapshot to a clone of the field and submits it
 * through Report.EditField. The shared _ModifiedByRefresh flag is set while controls are filled in
 * code and while this panel edits the document, so change events and DocumentModified return early
 * instead of feeding back into each other. Report should be set, with a current field, before
 * users touch the controls, and setting CurrentDocumentWindow rebuilds the toolbar.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Selmerel.Transfer;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System;
using System.Windows.Automation;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.BaseControls.InfoIconWPF;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.IDE;
using Selmerel.Persistence;
using Selmerel.Transfer.UiSupport;
using Selmerel.UserInterface;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.Visualization;
using Selmerel.WindowsControls;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.TransferControls.TextReport
{
    public partial class ReportRegionFieldEditorWPF : BaseUserControlWPF, IDocumentObserver, ISideViewControl
    {
        /// <summary>
        /// Cache filled lazily by the Formats property. ProcessForNew sets it back to null after a
        /// format is created, so the next read loads the file again.
        /// </summary>
        private Formats _Formats;
        /// <summary>
        /// Guard shared by every path. It is true while RefreshView fills controls, while
        /// AllPropertiesRefresh or RenameField edit the document, and while a clamped value is
        /// written back. Handlers and DocumentModified return at once while it is set.
        /// </summary>
        private bool _ModifiedByRefresh;
        /// <summary>
        /// Debounce token for the default-value text box. Each keystroke cancels it and replaces
        /// it, so only the last pending delay can finish.
        /// </summary>
        private CancellationTokenSource _cts = new CancellationTokenSource();
        /// <summary>
        /// Working copy of the field's editable values. Handlers change single properties here, and
        /// AllPropertiesRefresh copies all of them onto a clone of the current field.
        /// </summary>
        private AllRegionFieldProperties _TextReportLayoutFieldProperties;
        private UdDocument _Report;
        /// <summary>
        /// Static, so every instance shares one array, and each RebuildToolbar call replaces it.
        /// </summary>
        private static ReportMiningCommandBase[] commandBases;
        private ISelmerelBarCommandLink[] FieldLinks;
        private DocumentWindowReportMiningWPF _CurrentDocumentWindow;
        /// <summary>
        /// Reads false only while DocumentModified is processing a transaction. The finally block
        /// there restores it.
        /// </summary>
        private bool _IsObserving = true;
        private const int MinimumGap = 10, MinimumCheckboxGap = 0x0F;
        /// <summary>
        /// InitializeComponent must run first so the named controls exist when Initialize
        /// subscribes to them. The combos receive their enum types and the data-type filter after
        /// their handlers are attached.
        /// </summary>
        public ReportRegionFieldEditorWPF()
        {
            InitializeComponent();
            Initialize();
            FillCombos();
            FillDataTypeCombo();
        }

        /// <summary>
        /// Asks the builder for field commands bound to the current window's layout viewer, or to
        /// null when there is no window, and replaces the toolbar's links with them. It then fills
        /// commandBases slots 0 to 5 in a fixed order, so FieldLinks must hold at least six
        /// entries. Finally it refreshes enabled states and invalidates the toolbar.
        /// </summary>
        private void RebuildToolbar()
        {
            // Chained assignment: the toolbar and the local variable both receive the IDE's bar
            // manager, and the builder gets that same manager below.
            var links = toolBarFieldEditor.BarManager = IdeManager.Instance.BarManager;
            var buildr = new ReportMiningToolbarBuilder(null);

            FieldLinks = buildr.GetFieldCommands(
                control: CurrentDocumentWindow?.udLayoutViewer,
                manager: links);
            // Links are cleared before AddRange, so setting CurrentDocumentWindow repeatedly does
            // not add duplicate buttons.
            toolBarFieldEditor.CommandLinks.Clear();
            commandBases = new ReportMiningCommandBase[FieldLinks.Length];
            commandBases[0] = new TextReportCommandMoveFieldLeft();
            commandBases[1] = new TextReportCommandMoveFieldRight();
            commandBases[2] = new TextReportCommandDecreaseLength();
            commandBases[3] = new TextReportCommandIncreaseLength();
            commandBases[4] = new TextReportCommandAutoDetermineFieldSize();
            commandBases[5] = new TextReportCommandFieldDelete();
            toolBarFieldEditor.CommandLinks.AddRange(FieldLinks);
            // Enabled states are refreshed only after the new links are in the toolbar, so those
            // links are the ones evaluated.
            UpdateToolbar();
            toolBarFieldEditor.Invalidate(SelmerelInvalidationLevels.Level1, SelmerelInvalidationTypes.All);
        }

        /// <summary>
        /// Has the IDE manager re-evaluate the enabled state of every link on the field toolbar. It
        /// runs after a rebuild, in SetAndShow, and after a position-type or length-type change.
        /// </summary>
        private void UpdateToolbar()
        {
            IdeManager.Instance.RefreshEnabledDisabled(
                toolBarFieldEditor.CommandLinks);
        }
        public bool IsObserving
        {
            get { return _IsObserving; }
        }

        /// <summary>
        /// The setter rebuilds the toolbar on every assignment, even when the same window is
        /// assigned again.
        /// </summary>
        public DocumentWindowReportMiningWPF CurrentDocumentWindow
        {
            get { return _CurrentDocumentWindow; }
            set
            {
                _CurrentDocumentWindow = value;
                RebuildToolbar();
            }
        }

        /// <summary>
        /// Get or Set the Report object that the component will work with
        /// </summary>
        public UdDocument Report
        {
            get { return _Report; }
            set
            {
                // The observer is detached from the previous document before the reference
                // changes, so a replaced document stops notifying this panel.
                Report?.RemoveObserver(this);
                _Report = value;
                // The value is stored before AddObserver is called on it, so the new value must
                // not be null.
                Report.AddObserver(this);
            }
        }
        /// <summary>
        /// Hidden from the designer. The setter replaces the snapshot and reloads all controls
        /// through RefreshView, which does nothing while _ModifiedByRefresh is set.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AllRegionFieldProperties TextReportLayoutFieldProperties
        {
            get { return _TextReportLayoutFieldProperties; }
            set { _TextReportLayoutFieldProperties = value; RefreshView(); }
        }

        /// <summary>
        /// Observer callback for document transactions. It returns at once while this panel is
        /// itself editing the document, because AllPropertiesRefresh sets _ModifiedByRefresh before
        /// calling EditField. Otherwise it stamps UpdateDtTm and, for the three field-related
        /// action types, rebuilds the snapshot from the current field.
        /// </summary>
        public void DocumentModified(DocumentTransactionBase transaction)
        {
            if (_ModifiedByRefresh) return;

            try
            {
                _IsObserving = false;
                // Every transaction reaching this point must be a UdDocumentTransaction, or the
                // cast throws. The finally block still restores _IsObserving.
                var trans = (UdDocumentTransaction)transaction;
                (Report).UpdateDtTm = DateTime.Now;

                try
                {
                    // Only EditField, ObjectRefresh and FieldPropertiesEdit reload the panel.
                    // Other actions update only the timestamp.
                    if (trans.ActionType == UdActionType.EditField ||
                        trans.ActionType == UdActionType.ObjectRefresh ||
                        trans.ActionType == UdActionType.FieldPropertiesEdit)
                        if (Report.CurrentField != null)
                        {
                            // Assigning through the property, not the field, makes the setter call
                            // RefreshView and repaint every control.
                            TextReportLayoutFieldProperties = new AllRegionFieldProperties(Report.CurrentField);
                        }
                }
                catch (TransferException ex)
                {
                    // TransferException is shown as a validation message. Any other exception type
                    // leaves this method.
                    InfoBoxWPF.ShowValidation(this, ex.Message);
                }
            }
            finally
            {
                _IsObserving = true;
            }
        }
        /// <summary>
        /// Commits the snapshot to the document. Every caller in this class uses the default
        /// refreshNotRequired of true, so the flag stays set during EditField and the resulting
        /// DocumentModified call is ignored. The optional sender gets focus back afterwards.
        /// </summary>
        private void AllPropertiesRefresh(object sender = null, bool refreshNotRequired = true)
        {
            // If refreshing, we must return
            // this is to prevent recursion.
            if (_ModifiedByRefresh) return;
            // The flag is assigned inside the try block, so the finally clears it on every path,
            // including the early return when no field is selected.
            try
            {

                // Lets make sure the form does not observe the changes in
                // Report object. These changes are done by this procedure only.

                _ModifiedByRefresh = refreshNotRequired;

                // With no current field there is nothing to edit, and the finally block still
                // clears the flag.
                if (Report.CurrentField == null) return;
                // EditField receives a separate cloned object to change, while the existing
                // CurrentField is passed as the field it replaces.
                ReportLayoutField tempReportLayoutField =
                    Report.CurrentField.CloneWithXmlSerialization(false);

                //get form data in ReportLayoutFie1
                _TextReportLayoutFieldProperties.SetAllProperties(tempReportLayoutField);

                //edit it through document
                Report.EditField(Report.CurrentLayout, tempReportLayoutField, Report.CurrentField);
            }
            catch (Exception ex)
            {
                // On failure the snapshot is rebuilt from the current field and the controls are
                // reloaded, so the panel shows the document's values instead of the rejected
                // input.
                InfoBoxWPF.ShowError(ex.Message);
                // This assigns the backing field, not the property, so RefreshView is not
                // triggered yet. The flag is cleared first so that the explicit RefreshView call
                // is not skipped.
                _TextReportLayoutFieldProperties = new AllRegionFieldProperties(Report.CurrentField);
                _ModifiedByRefresh = false;
                RefreshView();
            }
            finally
            {
                (sender as Control)?.Focus();
                // Clears the guard on every path, including the early return and the error path.
                _ModifiedByRefresh = false;
            }
        }
        /// <summary>
        /// Public entry point that loads the current field into the panel and refreshes the
        /// toolbar. It does nothing during a refresh or when no field is selected.
        /// </summary>
        public void SetAndShow()
        {
            if (_ModifiedByRefresh || Report.CurrentField == null)
                return;
            TextReportLayoutFieldProperties = new AllRegionFieldProperties(Report.CurrentField);
            UpdateToolbar();
        }

        /// <summary>
        /// Get formats object
        /// </summary>
        private Formats Formats
        {
            // Exceptions other than CPObjectPersistenceException are not caught here and reach the
            // caller. A successful load or a fallback is kept until _Formats is set back to null.
            get
            {
                // If the file is missing, an empty Formats is used, as for a file that fails to
                // load.
                if (_Formats == null)
                {
                    var persister = new FormatsPersister();
                    if (FilePath.FileExists(UserOptions.Instance.GetSystemFilePath("Formats"), null))
                    {
                        try
                        {
                            _Formats = persister.LoadXmlFromFile(UserOptions.Instance.GetSystemFilePath("Formats"));
                        }
                        catch (CPObjectPersistenceException)
                        {
                            _Formats = new Formats();
                        }
                    }
                    else
                    {
                        _Formats = new Formats();
                    }
                }
                return _Formats;
            }
        }

        /// <summary>
        /// Called from RefreshView while the guard is set, so the SelectionChanged handlers of
        /// these three combos return without writing back.
        /// </summary>
        private void AssignCombos()
        {
            enumComboBoxheight.CurrentEnumValue = TextReportLayoutFieldProperties.VerticalSizeType;
            enumComboBoxStartPosition.CurrentEnumValue = TextReportLayoutFieldProperties.PositionType;
            enumComboBoxLength.CurrentEnumValue = TextReportLayoutFieldProperties.LengthType;
        }
        /// <summary>
        /// A true argument switches the panel to expression mode: it hides the extraction,
        /// cleaning, position, length and verification controls and shows the expression editor,
        /// its group box and button1. A false argument does the reverse. Each control is tied to
        /// one side of the flag, so the two sets are never shown together.
        /// </summary>
        private void ShowIsCalculateView(bool visible)

        {
            enumComboBoxComposite.Visibility = !visible ? Visibility.Visible : Visibility.Collapsed;
            label2.Visibility = !visible ? Visibility.Visible : Visibility.Collapsed;
            enumComboBoxValueIfNullType.Visibility = !visible ? Visibility.Visible : Visibility.Collapsed;
            label3.Visibility = !visible ? Visibility.Visible : Visibility.Collapsed;

            checkBoxRemoveExtraSpaces.Visibility = !visible ? Visibility.Visible : Visibility.Collapsed;
            checkBoxRemoveTextQualifier.Visibility = !visible ? Visibility.Visible : Visibility.Collapsed;
            checkBoxRemoveLeadingSpaces.Visibility = !visible ? Visibility.Visible : Visibility.Collapsed;
            checkBoxRemoveTrailingSpaces.Visibility = !visible ? Visibility.Visible : Visibility.Collapsed;
            checkBoxRemovePunctuations.Visibility = !visible ? Visibility.Visible : Visibility.Collapsed;
            checkBoxRemoveWhiteSpaces.Visibility = !visible ? Visibility.Visible : Visibility.Collapsed;
            lengthPanel.Visibility = !visible ? Visibility.Visible : Visibility.Collapsed;
            startPositionPanel.Visibility = !visible ? Visibility.Visible : Visibility.Collapsed;
            checkBoxVerifyLeft.Visibility = !visible ? Visibility.Visible : Visibility.Collapsed;
            checkBoxVerifyRight.Visibility = !visible ? Visibility.Visible : Visibility.Collapsed;

            if (visible)
            {
                // The editor is loaded only when it is shown. This requires Report.CurrentField
                // and Report.CurrentLayout to be non-null.
                expressionEditor1.Text = Report.CurrentField.Expression;
                expressionEditor1.Interpreter = Report.CurrentLayout.GetInterpreter();
                expressionEditor1.RemoveScrollBar();
            }

            expressionEditor1.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            collapsibleGroupBox4.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            button1.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            heightPanel.Visibility = !visible ? Visibility.Visible : Visibility.Collapsed;



            collapsibleGroupBox2.Visibility = !visible ? Visibility.Visible : Visibility.Collapsed;
            collapsibleGroupBox3.Visibility = !visible ? Visibility.Visible : Visibility.Collapsed;
            collapsibleGroupBoxFieldVerification.Visibility = !visible ? Visibility.Visible : Visibility.Collapsed;
        }


        /// <summary>
        /// Copies every snapshot value into the controls while the guard is set, so their change
        /// events do not write back. Errors are shown and then the flag is cleared. The early
        /// return inside the try skips that final reset, which leaves the flag to the caller that
        /// already holds it.
        /// </summary>
        protected override void RefreshView()
        {
            try
            {

                if (_ModifiedByRefresh) return;
                _ModifiedByRefresh = true;
                textBoxFieldName.Text = TextReportLayoutFieldProperties.Name;

                enumComboBoxDataType.CurrentEnumValue = TextReportLayoutFieldProperties.DataType;
                AssignCombos();
                comboBoxFormat.SelectedItem = TextReportLayoutFieldProperties.Format;
                // SelectedIndex -1 means the start-position combo has no selection, so the
                // preceding-string box is left as it was.
                if (enumComboBoxStartPosition.SelectedIndex != -1)
                {
                    // The box is cleared first and then refilled only for the two relative
                    // position types, so an absolute position shows an empty preceding string.
                    textBoxPrecedingString.Text = string.Empty;

                    if ((FieldPositionType)enumComboBoxStartPosition.CurrentEnumValue == FieldPositionType.RelativeToMatchCharacters)
                        textBoxPrecedingString.Text = TextReportLayoutFieldProperties.PrecedingString;
                    else if ((FieldPositionType)enumComboBoxStartPosition.CurrentEnumValue == FieldPositionType.RelativeToLastMatch)
                        textBoxPrecedingString.Text = TextReportLayoutFieldProperties.PrecedingString;
                }

                // Case sensitivity is disabled whenever matching uses a regular expression.
                checkBoxCaseSensitive.IsEnabled = !TextReportLayoutFieldProperties.RegularExpressionMatch;
                pictureBox2.Visibility = !TextReportLayoutFieldProperties.RegularExpressionMatch
                    ? Visibility.Visible
                    : Visibility.Collapsed;

                checkBoxRegularExpression.IsChecked = TextReportLayoutFieldProperties.RegularExpressionMatch;
                pictureBox2.Visibility = checkBoxRegularExpression.IsChecked != true ? Visibility.Visible : Visibility.Collapsed;
                checkBoxCaseSensitive.IsChecked = TextReportLayoutFieldProperties.CaseSenstitiveMatch;
                textBoxSucceedingString.Text = TextReportLayoutFieldProperties.FieldSucceedingString;

                textBoxDefaultValue.Text = TextReportLayoutFieldProperties.DefaultValueIfNull;
                enumComboBoxValueIfNullType.CurrentEnumValue = TextReportLayoutFieldProperties.ValueIfNull;

                // Runs before CompositeType is assigned, so the combo already offers the composite
                // values allowed for the current data type.
                FilterComposites();
                enumComboBoxComposite.CurrentEnumValue = TextReportLayoutFieldProperties.CompositeType;

                numericUpDownFieldLength.Value = TextReportLayoutFieldProperties.Length;
                // A LineCount of zero or less is not copied. The control keeps its previous value,
                // and Initialize sets its minimum to 1.
                if (TextReportLayoutFieldProperties.LineCount > 0)
                {
                    numericUpDownLineCount.Value = TextReportLayoutFieldProperties.LineCount;
                }

                numericUpDownStartColumn.Value = TextReportLayoutFieldProperties.StartColumn;
                numericUpDownStartLine.Value = TextReportLayoutFieldProperties.StartLine;

                textBoxRemoveSpecificCharacters.Text = TextReportLayoutFieldProperties.SpecificCharactersToBeRemoved;

                checkBoxRemoveExtraSpaces.IsChecked = TextReportLayoutFieldProperties.RemoveExtraSpacesInsideText;
                checkBoxRemoveTextQualifier.IsChecked = TextReportLayoutFieldProperties.RemoveTextQualifier;
                checkBoxRemoveTrailingSpaces.IsChecked = TextReportLayoutFieldProperties.RemoveTrailingSpaces;
                checkBoxRemoveLeadingSpaces.IsChecked = TextReportLayoutFieldProperties.RemoveLeadingSpaces;
                checkBoxRemovePunctuations.IsChecked = TextReportLayoutFieldProperties.RemovePunctuations;
                this.checkBoxRemoveWhiteSpaces.IsChecked = TextReportLayoutFieldProperties.RemoveWhiteSpaces;
                textBoxRemoveSpecificCharacters.Text = TextReportLayoutFieldProperties.SpecificCharactersToBeRemoved;

                // The check boxes show "verify", while the properties store "ignore", so both
                // values are inverted.
                checkBoxVerifyLeft.IsChecked = !TextReportLayoutFieldProperties.IgnoreFieldVerificationLeft;
                checkBoxVerifyRight.IsChecked = !TextReportLayoutFieldProperties.IgnoreFieldVerificationRight;
                // Expression mode follows IsCalculated on the document's current field, not a
                // value in the snapshot.
                ShowIsCalculateView(Report.CurrentField.IsCalculated);
                HandleDefaultValueTypeChange();
                // FillFormats fills the format combo only when it is enabled and still empty, so
                // it normally fills only on the first refresh.
                FillFormats();
                HandleEnablingDisabling();


            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }


            // Reached after normal completion and after a caught exception.
            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Assigns each enum combo its enum type. Handlers are already attached when this runs from
        /// the constructor.
        /// </summary>
        private void FillCombos()
        {
            UpdateEnumComboBox(enumComboBoxheight, typeof(FieldVerticalSizeType));
            UpdateEnumComboBox(enumComboBoxStartPosition, typeof(FieldPositionType));
            UpdateEnumComboBox(enumComboBoxLength, typeof(FieldLengthType));
            UpdateEnumComboBox(enumComboBoxDataType, typeof(DataType));
            UpdateEnumComboBox(enumComboBoxValueIfNullType, typeof(FieldValueIfNullType));
            UpdateEnumComboBox(enumComboBoxComposite, typeof(CompositeDataType));
        }

        private void UpdateEnumComboBox(EnumComboBoxWPF comboBox, Type enumType)
        {
            comboBox.EnumType = enumType;
        }
        private void FillDataTypeCombo()
        {
            // Limits the data-type choices to ReportLayoutField.SupportedDataTypes, boxed as
            // objects for the combo filter.
            enumComboBoxDataType.EnumFilter = ReportLayoutField.SupportedDataTypes.Cast<object>().ToList();
        }
        /// <summary>
        /// Derives visibility and enabled states from the snapshot and does nothing when it is
        /// null. The two relative position types show the preceding-string, regex and
        /// case-sensitivity controls and hide start line and column. Absolute position enables
        /// start line and column. SpecifiedRows enables line count, and Specified enables length.
        /// TillSpecifiedString shows panel3, ApplySpecifiedDefault shows the default value, and
        /// Date shows the format.
        /// </summary>
        private void HandleEnablingDisabling()
        {

            if (TextReportLayoutFieldProperties != null)
            {
                bool adjacentPosition = TextReportLayoutFieldProperties.PositionType == FieldPositionType.RelativeToLastMatch ||
                                         TextReportLayoutFieldProperties.PositionType == FieldPositionType.RelativeToMatchCharacters;

                panel2.Visibility = textBoxPrecedingString.Visibility = adjacentPosition ? Visibility.Visible : Visibility.Collapsed;

                label1.Visibility = label8.Visibility = numericUpDownStartLine.Visibility = numericUpDownStartColumn.Visibility =
                    adjacentPosition ? Visibility.Collapsed : Visibility.Visible;

                // Matches the same two position types as adjacentPosition, so the preceding-string
                // box is enabled exactly when it is visible.
                textBoxPrecedingString.IsEnabled = TextReportLayoutFieldProperties.PositionType == FieldPositionType.RelativeToMatchCharacters ||
                                                  TextReportLayoutFieldProperties.PositionType == FieldPositionType.RelativeToLastMatch;
                var absolutePosition = TextReportLayoutFieldProperties.PositionType == FieldPositionType.Absolute;
                numericUpDownStartLine.IsEnabled = numericUpDownStartColumn.IsEnabled = absolutePosition;
                numericUpDownLineCount.IsEnabled = TextReportLayoutFieldProperties.VerticalSizeType == FieldVerticalSizeType.SpecifiedRows;
                numericUpDownFieldLength.IsEnabled = TextReportLayoutFieldProperties.LengthType == FieldLengthType.Specified;
                panel3.Visibility = TextReportLayoutFieldProperties.LengthType == FieldLengthType.TillSpecifiedString
                    ? Visibility.Visible
                    : Visibility.Collapsed;

                var defaultValueIsEnabled = TextReportLayoutFieldProperties.ValueIfNull == FieldValueIfNullType.ApplySpecifiedDefault ? Visibility.Visible : Visibility.Collapsed;
                textBoxDefaultValue.Visibility = labelDefaultValue.Visibility = defaultValueIsEnabled;

                var formatIsEnabled = TextReportLayoutFieldProperties.DataType == DataType.Date ? Visibility.Visible : Visibility.Collapsed;
                comboBoxFormat.Visibility = labelFormat.Visibility = formatIsEnabled;
                checkBoxRegularExpression.Visibility = adjacentPosition ? Visibility.Visible : Visibility.Collapsed;
                pictureBox2.Visibility = adjacentPosition && checkBoxRegularExpression.IsChecked == false ? Visibility.Visible : Visibility.Collapsed;
                checkBoxCaseSensitive.Visibility = adjacentPosition ? Visibility.Visible : Visibility.Collapsed;
                checkBoxCaseSensitive.IsEnabled = !TextReportLayoutFieldProperties.RegularExpressionMatch;
                // This last assignment decides pictureBox2's visibility: it is visible whenever
                // RegularExpressionMatch is false, whatever the position type.
                pictureBox2.Visibility = !TextReportLayoutFieldProperties.RegularExpressionMatch
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }


        }
        /// <summary>
        /// Commits a rename when the name box loses focus. An unchanged or blank name restores the
        /// old text and clears the error mark. Otherwise the document item is renamed.
        /// </summary>
        private void TextBoxFieldName_LostFocus(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || TextReportLayoutFieldProperties == null) return;
            string oldName = TextReportLayoutFieldProperties.Name;
            string newName = textBoxFieldName.Text;

            // Example: renaming "Amount" to "   " counts as blank, so the text goes back to
            // "Amount" and no rename is attempted.
            if (oldName.Equals(newName) || string.IsNullOrWhiteSpace(newName))
            {
                textBoxFieldName.Text = oldName;
                ErrorHandlerWPF.ResetError(textBoxFieldName);
            }
            else
            {
                RenameField(newName, oldName);
                (sender as Control)?.Focus();
            }
        }
        /// <summary>
        /// Only validates while typing. A blank name gets an error mark, and the rename itself
        /// waits until LostFocus.
        /// </summary>
        private void TextBoxFieldName_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || TextReportLayoutFieldProperties == null) return;
            string oldName = TextReportLayoutFieldProperties.Name;
            string newName = textBoxFieldName.Text;
            ErrorHandlerWPF.ResetError(textBoxFieldName);

            if (string.IsNullOrWhiteSpace(newName))
            {
                var errorMessage = String.Format(Localizable.Messages.P0IsNotAValidName_AValidViewNameMustStartWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacters.Text, newName);
                ErrorHandlerWPF.SetError(textBoxFieldName, errorMessage);
            }

        }
        /// <summary>
        /// Renames the field in the document while the guard is set, so the resulting notification
        /// is ignored. If the rename fails with no field selected, the old text is restored
        /// silently. Otherwise the error is shown and the panel is reloaded from the current field.
        /// </summary>
        private void RenameField(string newName, string oldName)
        {
            try
            {
                _ModifiedByRefresh = true;
                // The path combines the current layout's location inside ReportLayout with the old
                // field name.
                var objectPath = new ObjectPath(ObjectPath.GetPathForObject(Report.ReportLayout, Report.CurrentLayout), oldName);
                Report.RenameItem(objectPath, newName);
                // Updates the snapshot name so the next LostFocus compares against the new name.
                _TextReportLayoutFieldProperties.Name = newName;
            }
            catch (Exception ex)
            {
                if (Report.CurrentField == null)
                {
                    textBoxFieldName.Text = oldName;
                    _ModifiedByRefresh = false;
                }
                else
                {
                    InfoBoxWPF.ShowError(ex.Message);
                    _TextReportLayoutFieldProperties = new AllRegionFieldProperties(Report.CurrentField);
                    _ModifiedByRefresh = false;
                    RefreshView();
                }
            }
            finally
            {
                _ModifiedByRefresh = false;
            }
        }
        /// <summary>
        /// With absolute positioning the length is capped at MaxLineLength minus StartColumn.
        /// Example: 132 - 100 = 32, so typing 40 writes 32 back while the guard is set, which makes
        /// the re-raised ValueChanged return. Then 32 is stored and committed.
        /// </summary>
        private void NumericUpDownFieldLength_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // The position type is read from the combo, not the snapshot. Both hold the same value
            // after a refresh.
            if ((FieldPositionType)enumComboBoxStartPosition.CurrentEnumValue == FieldPositionType.Absolute)
            {
                // if position is absolute then we must discount the start column from the
                // report max column when checking as the final field length uses (max column + start column)
                var maxColumn = Report.MaxLineLength - TextReportLayoutFieldProperties.StartColumn;
                if ((int)numericUpDownFieldLength.Value > maxColumn)
                {
                    _ModifiedByRefresh = true;
                    numericUpDownFieldLength.Value = maxColumn;
                    _ModifiedByRefresh = false;
                }
            }

            // Reads the control after any clamping, so the stored length never exceeds the cap.
            TextReportLayoutFieldProperties.Length = (int)numericUpDownFieldLength.Value;
            AllPropertiesRefresh(sender);
        }
        /// <summary>
        /// Each check-box handler stores IsChecked == true, so an indeterminate (null) state counts
        /// as false, and then commits the whole snapshot.
        /// </summary>
        private void CheckBoxRemoveExtraSpaces_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            TextReportLayoutFieldProperties.RemoveExtraSpacesInsideText = checkBoxRemoveExtraSpaces.IsChecked == true;
            AllPropertiesRefresh(sender);
        }
        /// <summary>
        /// The numeric handlers also return when the snapshot is null. The constructor may raise
        /// them before any field is loaded.
        /// </summary>
        private void NumericUpDownStartLine_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || (TextReportLayoutFieldProperties == null)) return;
            TextReportLayoutFieldProperties.StartLine = (int)numericUpDownStartLine.Value;
            AllPropertiesRefresh(sender);
        }
        private void NumericUpDownLineCount_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || (TextReportLayoutFieldProperties == null)) return;

            TextReportLayoutFieldProperties.LineCount = (int)numericUpDownLineCount.Value;

            AllPropertiesRefresh(sender);
        }

        private void NumericUpDownStartColumn_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || (TextReportLayoutFieldProperties == null)) return;
            TextReportLayoutFieldProperties.StartColumn = (int)numericUpDownStartColumn.Value;
            AllPropertiesRefresh(sender);
        }
        /// <summary>
        /// Shows or hides the default-value box before the commit, so the box matches the chosen
        /// null handling even if the commit fails.
        /// </summary>
        private void EnumComboBoxValueIfNullType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            TextReportLayoutFieldProperties.ValueIfNull = (FieldValueIfNullType)enumComboBoxValueIfNullType.CurrentEnumValue;
            HandleDefaultValueTypeChange();


            AllPropertiesRefresh(sender);
        }
        /// <summary>
        /// Uses the same rule as HandleEnablingDisabling: the default-value box is visible only for
        /// ApplySpecifiedDefault.
        /// </summary>
        private void HandleDefaultValueTypeChange()
        {
            textBoxDefaultValue.Visibility = labelDefaultValue.Visibility = TextReportLayoutFieldProperties.ValueIfNull == FieldValueIfNullType.ApplySpecifiedDefault ? Visibility.Visible : Visibility.Collapsed;
        }
        private void CheckBoxRemoveTextQualifier_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            TextReportLayoutFieldProperties.RemoveTextQualifier = checkBoxRemoveTextQualifier.IsChecked == true;
            AllPropertiesRefresh(sender);
        }
        private void CheckBoxRemoveLeadingSpaces_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            TextReportLayoutFieldProperties.RemoveLeadingSpaces = checkBoxRemoveLeadingSpaces.IsChecked == true;
            AllPropertiesRefresh(sender);
        }
        private void CheckBoxRemoveTrailingSpaces_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            TextReportLayoutFieldProperties.RemoveTrailingSpaces = checkBoxRemoveTrailingSpaces.IsChecked == true;
            // Called without a sender, so AllPropertiesRefresh does not move focus back to the
            // check box.
            AllPropertiesRefresh();
        }
        /// <summary>
        /// Wired to LostFocus in Initialize, not to TextChanged. The new text is stored first, and
        /// the commit is skipped when it equals the old value. A null old value always commits.
        /// </summary>
        private void TextBoxPrecedingString_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            string oldValue = TextReportLayoutFieldProperties.PrecedingString;
            TextReportLayoutFieldProperties.PrecedingString = textBoxPrecedingString.Text;

            if (oldValue != null && oldValue.Equals(textBoxPrecedingString.Text)) return;
            AllPropertiesRefresh();
        }

        /// <summary>
        /// Same LostFocus pattern as the preceding string: store the text, then commit only if it
        /// differs from a non-null previous value.
        /// </summary>
        private void TextBoxSucceedingString_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            string oldValue = TextReportLayoutFieldProperties.FieldSucceedingString;
            TextReportLayoutFieldProperties.FieldSucceedingString = textBoxSucceedingString.Text;

            if (oldValue != null && oldValue.Equals(textBoxSucceedingString.Text)) return;
            AllPropertiesRefresh();

        }


        /// <summary>
        /// Debounces typing: each keystroke cancels the pending delay and starts a new 700 ms one,
        /// so only a 700 ms pause calls SetDefaultValue. Cancelled delays throw
        /// TaskCanceledException, which is swallowed. After the await the handler resumes in the UI
        /// thread's context, so it can touch the controls.
        /// </summary>
        private async void TextBoxDefaultValue_TextChanged(object sender, EventArgs e)
        {
            // Cancelling before replacing the source ends the previous keystroke's delay, which
            // would otherwise still complete.
            _cts.Cancel();
            _cts = new CancellationTokenSource();

            try
            {
                await Task.Delay(700, _cts.Token);
                SetDefaultValue();
            }
            catch (TaskCanceledException) { }
        }

        /// <summary>
        /// Commits immediately on focus loss. A delay still pending afterwards reaches
        /// SetDefaultValue, finds the text equal to the stored value and returns without editing
        /// again.
        /// </summary>
        private void TextBoxDefaultValue_FocusLost(object sender, EventArgs e)
        {
            SetDefaultValue();
        }

        /// <summary>
        /// Shared by the debounce and the focus-loss paths, which is why the equality check below
        /// skips duplicate commits.
        /// </summary>
        private void SetDefaultValue()
        {
            if (_ModifiedByRefresh) return;
            string oldValue = TextReportLayoutFieldProperties.DefaultValueIfNull;
            TextReportLayoutFieldProperties.DefaultValueIfNull = textBoxDefaultValue.Text;

            if (oldValue != null && oldValue.Equals(textBoxDefaultValue.Text)) return;
            AllPropertiesRefresh();
        }
        /// <summary>
        /// Updates format visibility, applies the new data type's composite filter, and then reads
        /// back the composite. If the combo has no value, CompositeType falls back to
        /// default(CompositeDataType).
        /// </summary>
        private void EnumComboBoxDataType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            TextReportLayoutFieldProperties.DataType = (DataType)enumComboBoxDataType.CurrentEnumValue;
            var formatIsEnabled = TextReportLayoutFieldProperties.DataType == DataType.Date ? Visibility.Visible : Visibility.Collapsed;
            comboBoxFormat.Visibility = labelFormat.Visibility = formatIsEnabled;
            FilterComposites();
            TextReportLayoutFieldProperties.CompositeType = enumComboBoxComposite.CurrentEnumValue as CompositeDataType? ?? default;

            AllPropertiesRefresh();
        }

        /// <summary>
        /// Chooses one of three shared lists by data type: String and Date have their own lists,
        /// and every other type gets only None. The reference check skips the assignment when that
        /// same list is already the filter.
        /// </summary>
        private void FilterComposites()
        {
            List<object> filter;
            switch (TextReportLayoutFieldProperties.DataType)
            {
                case DataType.String:
                    filter = _stringFilter;
                    break;
                case DataType.Date:
                    filter = _dateTimeFilter;
                    break;
                default:
                    filter = _commonFilter;
                    break;
            }

            if (enumComboBoxComposite.EnumFilter == filter) return;

            enumComboBoxComposite.EnumFilter = filter;
        }

        /// <summary>
        /// Composite choices for data types other than String and Date: only None.
        /// </summary>
        private readonly List<object> _commonFilter = new List<object>()
        {
            CompositeDataType.None,
        };

        /// <summary>
        /// Composite choices for Date fields.
        /// </summary>
        private readonly List<object> _dateTimeFilter = new List<object>()
        {
            CompositeDataType.None,
            CompositeDataType.Day,
            CompositeDataType.Month,
            CompositeDataType.Time,
        };

        /// <summary>
        /// Composite choices for String fields.
        /// </summary>
        private readonly List<object> _stringFilter = new List<object>()
        {
            CompositeDataType.None,
            CompositeDataType.ArchCharacters,
            CompositeDataType.LeftCharacters,
            CompositeDataType.RightCharacters,
        };

        /// <summary>
        /// A null value, for example after the filter changes, is ignored so the cast below cannot
        /// fail.
        /// </summary>
        private void EnumComboBoxComposite_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || enumComboBoxComposite.CurrentEnumValue == null) return;
            TextReportLayoutFieldProperties.CompositeType = (CompositeDataType)enumComboBoxComposite.CurrentEnumValue;
            this.labelFormat.Visibility = this.comboBoxFormat.Visibility = TextReportLayoutFieldProperties.DataType == DataType.Date ? Visibility.Visible : Visibility.Collapsed;
            AllPropertiesRefresh();
        }

        /// <summary>
        /// Selecting the localized "new" item opens the new-format dialog instead of storing it.
        /// Any other item is stored as the field's format string and committed.
        /// </summary>
        private void ComboBoxFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || comboBoxFormat.SelectedItem == null) return;

            if (comboBoxFormat.SelectedItem?.ToString() == Localizable.Strings.NewWithLtGt)
            {
                ProcessForNew();
            }
            else
            {
                TextReportLayoutFieldProperties.Format = comboBoxFormat.SelectedItem.ToString();
                AllPropertiesRefresh();
            }

        }
        /// <summary>
        /// Opens the new-format dialog for the field's data type. On acceptance the format cache is
        /// dropped and the combo refilled, and the new format is selected, which raises this
        /// combo's handler to store it. On cancel the first item, an empty string, is selected, so
        /// an empty format is stored.
        /// </summary>
        private void ProcessForNew()
        {
            if (comboBoxFormat.SelectedItem.Equals(Localizable.Strings.NewWithLtGt))
            {
                var form = new Selmerel.TransferControls.Data_Format.FormNewFormatWPF
                {
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    DataType = TextReportLayoutFieldProperties.DataType,
                };
                if (form.ShowDialog() == true)
                {
                    _Formats = null;
                    // Passing true forces a refill even though the combo already has items.
                    FillFormats(true);
                    comboBoxFormat.SelectedItem = form.NewFormat;
                }
                else
                {
                    comboBoxFormat.SelectedItem = "";
                }
            }
        }

        /// <summary>
        /// Fills the combo only when it is enabled and empty, unless newFormatAdded forces a
        /// refill. Items are an empty entry, the "new" entry, and then the string form of every
        /// non-null format for the snapshot's data type.
        /// </summary>
        private void FillFormats(bool newFormatAdded = false)
        {
            if (comboBoxFormat.IsEnabled == false || comboBoxFormat.Items.Count != 0)
            {
                if (newFormatAdded == false)
                {
                    return;
                }
            }

            var formatList = Formats.GetDataFormatList(TextReportLayoutFieldProperties.DataType);
            // The combo is cleared before the null check, so a null format list leaves it empty.
            comboBoxFormat.Items.Clear();

            if (formatList == null) return;
            comboBoxFormat.Items.Add("");
            comboBoxFormat.Items.Add(Localizable.Strings.NewWithLtGt);
            foreach (var dateTimeFormat in formatList)
            {
                if (dateTimeFormat != null)
                    comboBoxFormat.Items.Add(dateTimeFormat.ToString());
            }
        }
        /// <summary>
        /// A position change affects many controls, so after committing, the whole panel is
        /// reloaded and the toolbar states are refreshed.
        /// </summary>
        private void EnumComboBoxStartPosition_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            TextReportLayoutFieldProperties.PositionType = (FieldPositionType)enumComboBoxStartPosition.CurrentEnumValue;
            AllPropertiesRefresh();
            RefreshView();
            UpdateToolbar();
        }

        /// <summary>
        /// Control states are updated before the commit, and the toolbar afterwards so command
        /// availability reflects the new length type.
        /// </summary>
        private void EnumComboBoxLength_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            TextReportLayoutFieldProperties.LengthType = (FieldLengthType)enumComboBoxLength.CurrentEnumValue;
            HandleEnablingDisabling();
            AllPropertiesRefresh();
            UpdateToolbar();
        }
        /// <summary>
        /// Updates the line-count enabled state before committing the new vertical size type.
        /// </summary>
        private void EnumComboBoxheight_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            TextReportLayoutFieldProperties.VerticalSizeType = (FieldVerticalSizeType)enumComboBoxheight.CurrentEnumValue;
            HandleEnablingDisabling();
            AllPropertiesRefresh();
        }
        private void CheckBoxRemoveWhiteSpaces_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            TextReportLayoutFieldProperties.RemoveWhiteSpaces = checkBoxRemoveWhiteSpaces.IsChecked == true;
            AllPropertiesRefresh();
        }
        private void CheckBoxRemovePunctuations_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            TextReportLayoutFieldProperties.RemovePunctuations = checkBoxRemovePunctuations.IsChecked == true;
            AllPropertiesRefresh();
        }
        /// <summary>
        /// Hands the current field to the layout viewer's own editor. CurrentDocumentWindow must be
        /// set.
        /// </summary>
        private void Button1_Click(object sender, EventArgs e)
        {
            CurrentDocumentWindow.udLayoutViewer.EditField(Report.CurrentField);
        }

        /// <summary>
        /// Inverted mapping: a checked box clears IgnoreFieldVerificationLeft.
        /// </summary>
        private void CheckBoxVerifyLeft_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            TextReportLayoutFieldProperties.IgnoreFieldVerificationLeft = checkBoxVerifyLeft.IsChecked != true;
            AllPropertiesRefresh();
        }
        private void CheckBoxVerifyRight_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            TextReportLayoutFieldProperties.IgnoreFieldVerificationRight = checkBoxVerifyRight.IsChecked != true;
            AllPropertiesRefresh();
        }

        #region Initialization

        /// <summary>
        /// Wires all control events. Preceding string, succeeding string and specific characters
        /// commit on LostFocus, while the default value commits both on a debounce and on focus
        /// loss. The numeric limits are set here as well.
        /// </summary>
        private void Initialize()
        {
            textBoxFieldName.TextChanged += TextBoxFieldName_TextChanged;
            textBoxFieldName.LostFocus += TextBoxFieldName_LostFocus;
            enumComboBoxDataType.SelectionChanged += EnumComboBoxDataType_SelectedIndexChanged;
            comboBoxFormat.SelectionChanged += ComboBoxFormat_SelectedIndexChanged;
            enumComboBoxComposite.SelectionChanged += EnumComboBoxComposite_SelectedIndexChanged;
            enumComboBoxValueIfNullType.SelectionChanged += EnumComboBoxValueIfNullType_SelectedIndexChanged;

            textBoxDefaultValue.TextChanged += TextBoxDefaultValue_TextChanged;
            textBoxDefaultValue.LostFocus += TextBoxDefaultValue_FocusLost;

            checkBoxRemoveExtraSpaces.Checked += CheckBoxRemoveExtraSpaces_CheckedChanged;
            checkBoxRemoveExtraSpaces.Unchecked += CheckBoxRemoveExtraSpaces_CheckedChanged;
            checkBoxRemoveTextQualifier.Checked += CheckBoxRemoveTextQualifier_CheckedChanged;
            checkBoxRemoveTextQualifier.Unchecked += CheckBoxRemoveTextQualifier_CheckedChanged;
            checkBoxRemoveLeadingSpaces.Checked += CheckBoxRemoveLeadingSpaces_CheckedChanged;
            checkBoxRemoveLeadingSpaces.Unchecked += CheckBoxRemoveLeadingSpaces_CheckedChanged;
            checkBoxRemoveTrailingSpaces.Checked += CheckBoxRemoveTrailingSpaces_CheckedChanged;
            checkBoxRemoveTrailingSpaces.Unchecked += CheckBoxRemoveTrailingSpaces_CheckedChanged;
            checkBoxRemoveWhiteSpaces.Checked += CheckBoxRemoveWhiteSpaces_CheckedChanged;
            checkBoxRemoveWhiteSpaces.Unchecked += CheckBoxRemoveWhiteSpaces_CheckedChanged;
            checkBoxRemovePunctuations.Checked += CheckBoxRemovePunctuations_CheckedChanged;
            checkBoxRemovePunctuations.Unchecked += CheckBoxRemovePunctuations_CheckedChanged;
            checkBoxRemoveSpecificCharacter.Checked += CheckBoxRemoveSpecificCharacter_CheckedChanged;
            checkBoxRemoveSpecificCharacter.Unchecked += CheckBoxRemoveSpecificCharacter_CheckedChanged;

            textBoxRemoveSpecificCharacters.LostFocus += TextBoxRemoveSpecificCharacters_TextChanged;
            pictureBox1.ToolTip = Localizable.Strings.UseCommasForMultipleStrings;
            pictureBox1.Visibility = Visibility.Visible;

            textBoxPrecedingString.LostFocus += TextBoxPrecedingString_TextChanged;

            checkBoxRegularExpression.Checked += CheckBoxRegularExpression_CheckedChanged;
            checkBoxRegularExpression.Unchecked += CheckBoxRegularExpression_CheckedChanged;

            checkBoxCaseSensitive.Checked += CheckBoxCaseSensitive_CheckedChanged;
            checkBoxCaseSensitive.Unchecked += CheckBoxCaseSensitive_CheckedChanged;

            enumComboBoxStartPosition.SelectionChanged += EnumComboBoxStartPosition_SelectedIndexChanged;
            numericUpDownStartLine.Maximum = 10000;
            numericUpDownStartLine.ValueChanged += NumericUpDownStartLine_ValueChanged;

            numericUpDownStartColumn.Maximum = 10000;
            numericUpDownStartColumn.ValueChanged += NumericUpDownStartColumn_ValueChanged;

            enumComboBoxLength.SelectionChanged += EnumComboBoxLength_SelectedIndexChanged;
            pictureBox3.ToolTip = Localizable.Strings.UseCommasForMultipleStrings;

            pictureBox2.Visibility = Visibility.Collapsed;
            textBoxSucceedingString.LostFocus += TextBoxSucceedingString_TextChanged;
            numericUpDownFieldLength.Maximum = 10000;
            // Value is set before ValueChanged is subscribed, so this initial 1 does not reach the
            // handler. The line-count box below follows the same order.
            numericUpDownFieldLength.Value = 1;
            numericUpDownFieldLength.ValueChanged += NumericUpDownFieldLength_ValueChanged;

            enumComboBoxheight.SelectionChanged += EnumComboBoxheight_SelectedIndexChanged;
            numericUpDownLineCount.Maximum = 10000;
            numericUpDownLineCount.Minimum = 1;
            numericUpDownLineCount.Value = 1;
            numericUpDownLineCount.ValueChanged += NumericUpDownLineCount_ValueChanged;
            button1.Click += Button1_Click;

            expressionEditor1.AllowSkinning = true;
            expressionEditor1.ApplyControlFormatting = false;
            expressionEditor1.IsInterpolated = false;
            expressionEditor1.IsModified = false;
            expressionEditor1.Multiline = true;
            expressionEditor1.ParentOnly = false;
            expressionEditor1.SelectionStart = 0;
            expressionEditor1.TabIndex = 28;
            expressionEditor1.Wordwrap = true;
            // Leaving the editor commits the expression. Gaining focus shows parameter info, and
            // leaving hides it again.
            expressionEditor1.LostFocus += ExpressionEditor1_Leave;
            expressionEditor1.GotFocus += ExpressionEditor1_GotFocus;
            checkBoxVerifyLeft.Checked += CheckBoxVerifyLeft_CheckedChanged;
            checkBoxVerifyLeft.Unchecked += CheckBoxVerifyLeft_CheckedChanged;
            checkBoxVerifyRight.Checked += CheckBoxVerifyRight_CheckedChanged;
            checkBoxVerifyRight.Unchecked += CheckBoxVerifyRight_CheckedChanged;
        }
        #endregion

        private void ExpressionEditor1_GotFocus(object sender, EventArgs e)
        {
            expressionEditor1.ShowParameterInfo();
        }
        /// <summary>
        /// Despite its name, this handler is attached to LostFocus, so the characters are committed
        /// when the box loses focus.
        /// </summary>
        private void TextBoxRemoveSpecificCharacters_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            TextReportLayoutFieldProperties.SpecificCharactersToBeRemoved = textBoxRemoveSpecificCharacters.Text;
            AllPropertiesRefresh();
        }
        /// <summary>
        /// Checking regular-expression matching disables case sensitivity before the flag is stored
        /// and committed.
        /// </summary>
        private void CheckBoxRegularExpression_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            checkBoxCaseSensitive.IsEnabled = checkBoxRegularExpression.IsChecked != true;
            pictureBox2.Visibility = checkBoxRegularExpression.IsChecked != true ? Visibility.Visible : Visibility.Collapsed;
            TextReportLayoutFieldProperties.RegularExpressionMatch = checkBoxRegularExpression.IsChecked == true;
            AllPropertiesRefresh();
        }

        private void ExpressionEditor1_Leave(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            TextReportLayoutFieldProperties.Expression = expressionEditor1.Text;
            expressionEditor1.HideParameterInfo();
            AllPropertiesRefresh();
        }
        /// <summary>
        /// Changes no snapshot value and only submits the current snapshot to the document again.
        /// </summary>
        private void CheckBoxRemoveSpecificCharacter_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            AllPropertiesRefresh();
        }
        /// <summary>
        /// Case sensitivity is stored as true only when the box is both enabled and checked, so it
        /// stays false while regex matching is on.
        /// </summary>
        private void CheckBoxCaseSensitive_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            pictureBox2.Visibility = checkBoxCaseSensitive.IsEnabled ? Visibility.Visible : Visibility.Collapsed;

            TextReportLayoutFieldProperties.CaseSenstitiveMatch = checkBoxCaseSensitive.IsEnabled &&
                                                                   checkBoxCaseSensitive.IsChecked == true;
            AllPropertiesRefresh();
        }

        /// <summary>
        /// Base strings are localized first, and then this panel's labels, check boxes and tooltip
        /// are set from the localized resources.
        /// </summary>
        protected override void LocalizeStrings() 
        {
            base.LocalizeStrings();
            labelName.Content = Localizable.Controls.ReportRegionFieldEditor_labelName_Text;
            label3.Content = Localizable.Controls.ReportRegionFieldEditor_label3_Text;
            label8.Content = Localizable.Controls.ReportRegionFieldEditor_label8_Text;
            labelFormat.Content = Localizable.Controls.ReportRegionFieldEditor_label11_Text;
            checkBoxRemoveWhiteSpaces.Content = Localizable.Controls.ReportRegionFieldEditor_checkBoxRemoveWhiteSpaces_Text;
            checkBoxRemoveSpecificCharacter.Content = Localizable.Controls.ReportRegionFieldEditor_checkBoxRemoveSpecificCharacter_Text;
            checkBoxRemovePunctuations.Content = Localizable.Controls.ReportRegionFieldEditor_checkBoxRemovePunctuations_Text;
            checkBoxRemoveExtraSpaces.Content = Localizable.Controls.ReportRegionFieldEditor_checkBoxRemoveExtraSpaces_Text;
            checkBoxRemoveTextQualifier.Content = Localizable.Controls.ReportRegionFieldEditor_checkBoxRemoveTextQualifier_Text;
            checkBoxRemoveLeadingSpaces.Content = Localizable.Controls.ReportRegionFieldEditor_checkBoxRemoveLeadingSpaces_Text;
            checkBoxRemoveTrailingSpaces.Content = Localizable.Controls.ReportRegionFieldEditor_checkBoxRemoveTrailingSpaces_Text;
            label1.Content = Localizable.Controls.ReportRegionFieldEditor_label1_Text;
            labelDefaultValue.Content = Localizable.Controls.ReportRegionFieldEditor_labelDefaultValue_Text;
            label14.Content = Localizable.Controls.ReportRegionFieldEditor_label14_Text;
            checkBoxVerifyLeft.Content = Localizable.Controls.ReportRegionFieldEditor_checkBoxVerifyLeft_Text;
            checkBoxVerifyRight.Content = Localizable.Controls.ReportRegionFieldEditor_checkBoxVerifyRight_Text;
            pictureBox3.ToolTip = Strings.UseCommasForMultipleStrings;
        }
    }
}
