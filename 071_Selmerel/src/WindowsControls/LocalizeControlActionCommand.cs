/*
 * Names of recorded UI actions, used as the event name of each log entry; ControlEventLog's
 * drag-drop, double-click and map helpers use three of them.
 */
namespace Selmerel.WindowsControls
{
    public class LocalizeControlActionCommand
    {
        /// <summary>
        /// These are const, so their values are compiled into every assembly that uses them, and a
        /// changed value reaches a caller only once that caller is rebuilt.
        /// </summary>
        public const string CommandConstantAddDataflowMap = "AddDataflowMap";
        public const string CommandConstantClick = "Click";
        public const string CommandConstantClickCheckBox = "ClickCheckBox";
        public const string CommandConstantClickRadioButton = "ClickRadioButton";
        public const string CommandConstantDoubleClickCanvasObject = "DoubleClickCanvasObject";
        public const string CommandConstantFillSpinner = "FillSpinner";
        public const string CommandConstantFillTextBox = "FillTextBox";
        /// <summary>
        /// The constant name and its value differ: the logged name is SelectDropDownOption.
        /// </summary>
        public const string CommandConstantSelectDropDown = "SelectDropDownOption";
        public const string CommandConstantClickGridCheckBox = "ClickGridCheckBox";
        public const string CommandConstantFillGridText = "FillGridText";
        public const string CommandConstantSelectGridDropDownOption = "SelectGridDropDownOption";
        public const string CommandConstantAddToolboxItemToCanvas = "AddToolboxItemToCanvas";
        public const string CommandConstantNodeLevelPropertiesSelectGridDropDownWithOpenBtn = "NodeLevelPropertiesSelectGridDropDownWithOpenBtn";
        public const string CommandConstantMultiSelectDropDownOptions = "MultiSelectDropDownOptions";
    }
}
