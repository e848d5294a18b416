/*
 * Sets up reading of a worksheet XML part into the object model. The constructor fills a table
 * that maps element names to handlers. Names come from three namespaces: the main spreadsheet
 * namespace, the 2009 extension namespace and the 2006 namespace. Some elements, such as
 * autoFilter, cfRule, sheetData and worksheet, get two handlers under one key: one given to
 * RegisterOnElementLoadedCallback and one given to RegisterOnChildrenLoadedCallback. Many filter
 * elements reuse static handlers from ObjectModelTablePartManager. Most border side elements go
 * through a lambda that calls LoadBorderSideElement with a reader, a side selector and a
 * conformance value. Two helper calls at the end add more callbacks onto the same instance.
 */
namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
    using Infragistics.Documents.Excel;
    using Infragistics.Documents.Excel.FileFormat;
    using Infragistics.Documents.Excel.Serialization.OpenXml.XLSX;
    using Infragistics.Documents.Excel.Serialization.Utilities;
    using Infragistics.Documents.OfficeOpenXml.Core;
    using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
    using Infragistics.Documents.OfficeOpenXml.Excel;
    using Infragistics.Documents.OfficeOpenXml.Excel.PartManagers;
    using Infragistics.Documents.OfficeOpenXml.Excel.PartManagers.CommonPartManagers;
    using System;

    internal sealed partial class ObjectModelWorksheetPartManager : WorksheetPartManager
	{
		/// <summary>
		/// Because this constructor is private, only code inside ObjectModelWorksheetPartManager
		/// can create an instance, and that includes its other partial declarations. All
		/// registration happens here, so the callback table is complete once construction returns.
		/// Each key string is a namespace URI, a slash and a local name. That is why one local name
		/// can map to different handlers in different namespaces: cfRule maps to LoadCfRuleElement
		/// in the main namespace and to LoadCfRuleElement2009 in the 2009 namespace. Other keys in
		/// different namespaces still point at one method. For example, both dataValidation keys
		/// use LoadDataValidationElement and LoadDataValidationEndElement, and both sortCondition
		/// keys use LoadSortConditionElement.
		/// </summary>
		private ObjectModelWorksheetPartManager()
		{
			// This field is given a negative value before any callback is registered or run. A
			// negative value can't be mistaken for a zero or positive row index, so code that
			// later reads the field can tell that no row has been recorded yet, rather than
			// treating row 0 as recorded. Keep this assignment if the constructor is reordered or
			// split, because the field must hold the sentinel before any row data is handled.
			this._firstCustomHeightRowIndex = -1;
			#region Register Read Part Callbacks
			// <da:autoFilter>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/autoFilter", LoadAutoFilterElement);
			// </da:autoFilter>
			// <da:autoFilter>
			base.RegisterOnChildrenLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/autoFilter", LoadAutoFilterEndElement);
			// </da:autoFilter>
			// <da:brk>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/brk", LoadBrkElement);
			// </da:brk>
			// <da:c>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/c", LoadCElement);
			// </da:c>
			// <da:colBreaks>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/colBreaks", LoadColBreaksElement);
			// </da:colBreaks>
			// <da:col>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/col", ObjectModelWorksheetPartManager.LoadColElement);
			// </da:col>
			// <da:colorFilter>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/colorFilter", ObjectModelTablePartManager.LoadColorFilterElement);
			// </da:colorFilter>
			// <da:cols>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/cols", LoadColsElement);
			// </da:cols>
			// <da:conditionalFormatting>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/conditionalFormatting", LoadConditionalFormattingElement);
			// </da:conditionalFormatting>
			// <da:conditionalFormatting>
			base.RegisterOnChildrenLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/conditionalFormatting", LoadConditionalFormattingEndElement);
			// </da:conditionalFormatting>
			// <da:cfRule>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/cfRule", LoadCfRuleElement);
			// </da:cfRule>
			// <da:cfRule>
			base.RegisterOnChildrenLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/cfRule", LoadCfRuleEndElement);
			// </da:cfRule>
			// <da:formula>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/formula", LoadFormulaElement);
			// </da:formula>
			// <da:cfvo>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/cfvo", LoadCfvoElement);
			// </da:cfvo>
			// <da:color>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/color", LoadColorElement);
			// </da:color>
			// <da:colorScale>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/colorScale", LoadColorScaleElement);
			// </da:colorScale>
			// <da:iconSet>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/iconSet", LoadIconSetElement);
			// </da:iconSet>
			// <da:dataBar>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/dataBar", LoadDatabarElement);
			// </da:dataBar>
			// <da:alignment>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/alignment", LoadAlignmentElement);
			// </da:alignment>
			// <da:border>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/border", LoadBorderElement);
			// </da:border>
			// <da:fill>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/fill", LoadFillElement);
			// </da:fill>
			// <da:patternFill>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/patternFill", LoadPatternFillElement);
			// </da:patternFill>
			// <da:gradientFill>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/gradientFill", LoadGradientFillElement);
			// </da:gradientFill>
			// <da:numFmt>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/numFmt", LoadNumFmtElement);
			// </da:numFmt>
			// <da:protection>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/protection", LoadProtectionElement);
			// </da:protection>
			// <da:font>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/font", LoadFontElement);
			// </da:font>
			// <da:bgColor>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/bgColor", LoadBgColorElement);
			// </da:bgColor>
			// <da:fgColor>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/fgColor", LoadFgColorElement);
			// </da:fgColor>
			// <da:bottom>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/bottom", p =>
			{
				// The callback argument p is stored as an XmlPartManagerBase, and that is the
				// first argument passed on to LoadBorderSideElement. The left, right, start and
				// end handlers below pass p directly to the same method, so this local only fixes
				// the static type and adds no extra step.
				XmlPartManagerBase element = p;
				// The ReadBottomElement method group is converted to the ReadCT_BorderElement
				// delegate type declared in ObjectModelStylesPartManager. Every border side lambda
				// passes a reader of this one delegate type. Only the chosen Read…Element method
				// on NamespaceDefinitions.SpreadsheetMLMain differs, so any new border side
				// handler must supply a method that fits this delegate.
				ObjectModelStylesPartManager.ReadCT_BorderElement reader = NamespaceDefinitions.SpreadsheetMLMain.ReadBottomElement;
				// The selector picks which BorderStyleInfo of a BorderInfo this element belongs
				// to. For bottom it is the Bottom property itself. Unlike start and end, bottom is
				// not redirected to another side.
				Func<BorderInfo, BorderStyleInfo> f = b => b.Bottom;
				// The conformance argument is null here. The bottom, diagonal, horizontal, top and
				// vertical handlers each pass null, while left and right pass Strict, and start
				// and end pass Transitional. So the last argument is non-null only for the two
				// pairs of elements that share a side.
				LoadBorderSideElement(element, reader, f, null);
			});
			// </da:bottom>
			// <da:diagonal>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/diagonal", p =>
			{
				// As with bottom, the argument is stored as an XmlPartManagerBase before it is
				// handed to the shared border side loader.
				XmlPartManagerBase element = p;
				// ReadDiagonalElement fills the ReadCT_BorderElement slot. Because the delegate
				// type is the same for every side, this reader can be swapped only for a method of
				// that same shape.
				ObjectModelStylesPartManager.ReadCT_BorderElement reader = NamespaceDefinitions.SpreadsheetMLMain.ReadDiagonalElement;
				// Diagonal has its own property on BorderInfo, so this selector does not overlap
				// with any other border element registered in this constructor.
				Func<BorderInfo, BorderStyleInfo> f = b => b.Diagonal;
				// Null is passed for the conformance class, as for the other sides that have only
				// one element name.
				LoadBorderSideElement(element, reader, f, null);
			});
			// </da:diagonal>
			// <da:end>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/end", p =>
			{
				// The end element fills b.Right, which is the same side that the right element
				// fills. The two handlers differ only in the reader method and the last argument:
				// Transitional here and Strict for right. If this selector changes, end would no
				// longer map onto the side that right fills.
				LoadBorderSideElement(p, NamespaceDefinitions.SpreadsheetMLMain.ReadEndElement, b => b.Right, ST_ConformanceClass.Transitional);
			});
			// </da:end>
			// <da:horizontal>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/horizontal", p =>
			{
				// The callback argument is stored as an XmlPartManagerBase here too, matching the
				// bottom, diagonal, top and vertical handlers.
				XmlPartManagerBase element = p;
				// ReadHorizontalElement is the reader passed for horizontal, converted to the
				// shared ReadCT_BorderElement delegate.
				ObjectModelStylesPartManager.ReadCT_BorderElement reader = NamespaceDefinitions.SpreadsheetMLMain.ReadHorizontalElement;
				// The Horizontal property is selected on its own and no other element name maps to
				// it.
				Func<BorderInfo, BorderStyleInfo> f = b => b.Horizontal;
				// Null is passed as the conformance class, because horizontal has no partner
				// element writing into the same side.
				LoadBorderSideElement(element, reader, f, null);
			});
			// </da:horizontal>
			// <da:left>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/left", p =>
			{
				// The left element fills b.Left and passes Strict. The start element fills the
				// same b.Left side and passes Transitional. So two element names reach one
				// BorderInfo side, and the last argument is what LoadBorderSideElement receives to
				// tell them apart.
				LoadBorderSideElement(p, NamespaceDefinitions.SpreadsheetMLMain.ReadLeftElement, b => b.Left, ST_ConformanceClass.Strict);
			});
			// </da:left>
			// <da:right>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/right", p =>
			{
				// The right element fills b.Right and passes Strict. It forms a pair with end,
				// which targets the same property and passes Transitional. Changing the selector
				// or the class value on one of the pair breaks the symmetry with its partner.
				LoadBorderSideElement(p, NamespaceDefinitions.SpreadsheetMLMain.ReadRightElement, b => b.Right, ST_ConformanceClass.Strict);
			});
			// </da:right>
			// <da:start>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/start", p =>
			{
				// The start element is mapped onto b.Left, not onto a side of its own, and it
				// passes Transitional. This mirrors the end handler, which maps onto b.Right with
				// Transitional.
				LoadBorderSideElement(p, NamespaceDefinitions.SpreadsheetMLMain.ReadStartElement, b => b.Left, ST_ConformanceClass.Transitional);
			});
			// </da:start>
			// <da:top>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/top", p =>
			{
				// As in the other single-name border handlers, the callback argument is stored as
				// an XmlPartManagerBase before the shared call.
				XmlPartManagerBase element = p;
				// ReadTopElement is converted to the ReadCT_BorderElement delegate, the same type
				// used by every border side registered here.
				ObjectModelStylesPartManager.ReadCT_BorderElement reader = NamespaceDefinitions.SpreadsheetMLMain.ReadTopElement;
				// The selector returns the Top property of the BorderInfo, with no redirection to
				// another side.
				Func<BorderInfo, BorderStyleInfo> f = b => b.Top;
				// The conformance class is null here, as for bottom, diagonal, horizontal and
				// vertical.
				LoadBorderSideElement(element, reader, f, null);
			});
			// </da:top>
			// <da:vertical>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/vertical", p =>
			{
				// The vertical handler repeats the local-variable form used for bottom, diagonal,
				// horizontal and top. The shape of the call is the same as in the inline handlers.
				XmlPartManagerBase element = p;
				// ReadVerticalElement is the reader chosen for this side, typed as the
				// ReadCT_BorderElement delegate from ObjectModelStylesPartManager.
				ObjectModelStylesPartManager.ReadCT_BorderElement reader = NamespaceDefinitions.SpreadsheetMLMain.ReadVerticalElement;
				// Vertical has its own property on BorderInfo, so this selector is not shared with
				// any other element in this list.
				Func<BorderInfo, BorderStyleInfo> f = b => b.Vertical;
				// Null is passed for the conformance class, which matches every border element
				// that has a side to itself.
				LoadBorderSideElement(element, reader, f, null);
			});
			// </da:vertical>
			// <x14:id_2009>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/id", LoadIdElement2009);
			// </x14:id_2009>
			// <x14:conditionalFormattings_2009>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/conditionalFormattings", LoadConditionalFormattingsElement2009);
			// </x14:conditionalFormattings_2009>
			// <x14:conditionalFormatting_2009>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/conditionalFormatting", LoadConditionalFormattingElement2009);
			// </x14:conditionalFormatting_2009>
			// <x14:cfRule_2009>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/cfRule", LoadCfRuleElement2009);
			// </x14:cfRule_2009>
			// <x14:cfRule_2009>
			base.RegisterOnChildrenLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/cfRule", LoadCfRuleEndElement2009);
			// </x14:cfRule_2009>
			// <x14:iconSet_2009>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/iconSet", LoadIconSetElement2009);
			// </x14:iconSet_2009>
			// <x14:dataBar_2009>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/dataBar", LoadDatabarElement2009);
			// </x14:dataBar_2009>
			// <x14:cfvo_2009>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/cfvo", LoadCfvoElement2009);
			// </x14:cfvo_2009>
			// <x14:cfvo_2009>
			base.RegisterOnChildrenLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/cfvo", LoadCfvoEndElement2009);
			// </x14:cfvo_2009>
			// <x14:axisColor_2009>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/axisColor", LoadAxisColorElement2009);
			// </x14:axisColor_2009>
			// <x14:borderColor_2009>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/borderColor", LoadBorderColorElement2009);
			// </x14:borderColor_2009>
			// <x14:fillColor_2009>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/fillColor", LoadFillColorElement2009);
			// </x14:fillColor_2009>
			// <x14:negativeFillColor_2009>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/negativeFillColor", LoadNegativeFillColorElement2009);
			// </x14:negativeFillColor_2009>
			// <x14:negativeBorderColor_2009>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/negativeBorderColor", LoadNegativeBorderColorElement2009);
			// </x14:negativeBorderColor_2009>
			// <x14:cfIcon_2009>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/cfIcon", LoadCfIconElement2009);
			// </x14:cfIcon_2009>
			// <x14:colorScale_2009>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorScale", LoadColorScaleElement2009);
			// </x14:colorScale_2009>
			// <x14:color_2009>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/color", LoadColorElement2009);
			// </x14:color_2009>
			// <x14:conditionalFormatting_2009>
			base.RegisterOnChildrenLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/conditionalFormatting", LoadConditionalFormattingEndElement2009);
			// </x14:conditionalFormatting_2009>
			// <x14:dxf_2009>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/dxf", LoadDxfElement2009);
			// </x14:dxf_2009>
			// <x14:dxf_2009>
			base.RegisterOnChildrenLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/dxf", LoadDxfEndElement2009);
			// </x14:dxf_2009>
			// <da:control>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/control", LoadControlElement);
			// </da:control>
			// <da:controlPr>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/controlPr", LoadControlPrElement);
			// </da:controlPr>
			// <da:controls>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/controls", LoadControlsElement);
			// </da:controls>
			// <da:customFilter>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/customFilter", ObjectModelTablePartManager.LoadCustomFilterElement);
			// </da:customFilter>
			// <da:customFilters>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/customFilters", ObjectModelTablePartManager.LoadCustomFiltersElement);
			// </da:customFilters>
			// <da:customFilters>
			base.RegisterOnChildrenLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/customFilters", ObjectModelTablePartManager.LoadCustomFiltersEndElement);
			// </da:customFilters>
			// <da:customSheetView>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/customSheetView", LoadCustomSheetViewElement);
			// </da:customSheetView>
			// <da:customSheetViews>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/customSheetViews", LoadCustomSheetViewsElement);
			// </da:customSheetViews>
			// <da:dateGroupItem>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/dateGroupItem", ObjectModelTablePartManager.LoadDateGroupItemElement);
			// </da:dateGroupItem>
			// <da:dataValidation>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/dataValidation", LoadDataValidationElement);
			// </da:dataValidation>
			// <da:dataValidation>
			base.RegisterOnChildrenLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/dataValidation", LoadDataValidationEndElement);
			// </da:dataValidation>
			// <da:dataValidations>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/dataValidations", LoadDataValidationsElement);
			// </da:dataValidations>
			// <da:dimension>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/dimension", LoadDimensionElement);
			// </da:dimension>
			// <da:drawing>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/drawing", LoadDrawingElement);
			// </da:drawing>
			// <da:dynamicFilter>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/dynamicFilter", ObjectModelTablePartManager.LoadDynamicFilterElement);
			// </da:dynamicFilter>
			// <da:ext>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/ext", LoadExtElement);
			// </da:ext>
			// <da:extLst>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/extLst", LoadExtLstElement);
			// </da:extLst>
			// <da:f>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/f", LoadFElement);
			// </da:f>
			// <da:filter>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/filter", ObjectModelTablePartManager.LoadFilterElement);
			// </da:filter>
			// <da:filterColumn>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/filterColumn", ObjectModelTablePartManager.LoadFilterColumnElement);
			// </da:filterColumn>
			// <da:filterColumn>
			base.RegisterOnChildrenLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/filterColumn", LoadFilterColumnEndElement);
			// </da:filterColumn>
			// <da:filters>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/filters", ObjectModelTablePartManager.LoadFiltersElement);
			// </da:filters>
			// <da:formula1>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/formula1", LoadFormula1Element);
			// </da:formula1>
			// <da:formula2>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/formula2", LoadFormula2Element);
			// </da:formula2>
			// <da:headerFooter>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/headerFooter", LoadHeaderFooterElement);
			// </da:headerFooter>
			// <da:hyperlink>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/hyperlink", LoadHyperlinkElement);
			// </da:hyperlink>
			// <da:hyperlinks>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/hyperlinks", LoadHyperlinksElement);
			// </da:hyperlinks>
			// <da:iconFilter>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/iconFilter", ObjectModelTablePartManager.LoadIconFilterElement);
			// </da:iconFilter>
			// <da:is>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/is", LoadIsElement);
			// </da:is>
			// <da:is>
			base.RegisterOnChildrenLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/is", LoadIsEndElement);
			// </da:is>
			// <da:legacyDrawing>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/legacyDrawing", LoadLegacyDrawingElement);
			// </da:legacyDrawing>
			// <da:legacyDrawingHF>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/legacyDrawingHF", LoadLegacyDrawingHFElement);
			// </da:legacyDrawingHF>
			// <da:mergeCell>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/mergeCell", LoadMergeCellElement);
			// </da:mergeCell>
			// <da:mergeCells>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/mergeCells", LoadMergeCellsElement);
			// </da:mergeCells>
			// <da:oddFooter>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/oddFooter", LoadOddFooterElement);
			// </da:oddFooter>
			// <da:oddHeader>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/oddHeader", LoadOddHeaderElement);
			// </da:oddHeader>
			// <da:outlinePr>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/outlinePr", LoadOutlinePrElement);
			// </da:outlinePr>
			// <da:pageMargins>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/pageMargins", LoadPageMarginsElement);
			// </da:pageMargins>
			// <da:pageSetup>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/pageSetup", LoadPageSetupElement);
			// </da:pageSetup>
			// <da:pageSetUpPr>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/pageSetUpPr", LoadPageSetUpPrElement);
			// </da:pageSetUpPr>
			// <da:pane>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/pane", LoadPaneElement);
			// </da:pane>
			// <da:picture>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/picture", LoadPictureElement);
			// </da:picture>
			// <da:printOptions>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/printOptions", LoadPrintOptionsElement);
			// </da:printOptions>
			// <da:protectedRange>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/protectedRange", LoadProtectedRangeElement);
			// </da:protectedRange>
			// <da:protectedRanges>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/protectedRanges", LoadProtectedRangesElement);
			// </da:protectedRanges>
			// <da:row>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/row", LoadRowElement);
			// </da:row>
			// <da:rowBreaks>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/rowBreaks", LoadRowBreaksElement);
			// </da:rowBreaks>
			// <da:selection>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/selection", LoadSelectionElement);
			// </da:selection>
			// <da:sheetCalcPr>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/sheetCalcPr", LoadSheetCalcPrElement);
			// </da:sheetCalcPr>
			// <da:sheetData>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/sheetData", LoadSheetDataElement);
			// </da:sheetData>
			// <da:sheetData>
			base.RegisterOnChildrenLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/sheetData", LoadSheetDataEndElement);
			// </da:sheetData>
			// <da:sheetFormatPr>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/sheetFormatPr", LoadSheetFormatPrElement);
			// </da:sheetFormatPr>
			// <da:sheetPr>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/sheetPr", LoadSheetPrElement);
			// </da:sheetPr>
			// <da:sheetProtection>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/sheetProtection", LoadSheetProtectionElement);
			// </da:sheetProtection>
			// <da:sheetView>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/sheetView", LoadSheetViewElement);
			// </da:sheetView>
			// <da:sheetViews>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/sheetViews", LoadSheetViewsElement);
			// </da:sheetViews>
			// <da:sortCondition>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/sortCondition", LoadSortConditionElement);
			// </da:sortCondition>
			// <da:sortState>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/sortState", LoadSortStateElement);
			// </da:sortState>
			// <da:tabColor>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/tabColor", LoadTabColorElement);
			// </da:tabColor>
			// <da:tablePart>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/tablePart", LoadTablePartElement);
			// </da:tablePart>
			// <da:tableParts>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/tableParts", LoadTablePartsElement);
			// </da:tableParts>
			// <da:top10>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/top10", ObjectModelTablePartManager.LoadTop10Element);
			// </da:top10>
			// <da:v>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/v", LoadVElement);
			// </da:v>
			// <da:worksheet>
			base.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/worksheet", LoadWorksheetElement);
			// </da:worksheet>
			// <da:worksheet>
			base.RegisterOnChildrenLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/worksheet", LoadWorksheetEndElement);
			// </da:worksheet>
			// <x14:dataValidation_2009>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/dataValidation", LoadDataValidationElement);
			// </x14:dataValidation_2009>
			// <x14:dataValidation_2009>
			base.RegisterOnChildrenLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/dataValidation", LoadDataValidationEndElement);
			// </x14:dataValidation_2009>
			// <x14:dataValidations_2009>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/dataValidations", LoadDataValidationsElement);
			// </x14:dataValidations_2009>
			// <x14:formula1_2009>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/formula1", LoadFormula1_ExtElement);
			// </x14:formula1_2009>
			// <x14:formula2_2009>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/formula2", LoadFormula2_ExtElement);
			// </x14:formula2_2009>
			// <x14:iconFilter_2009>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/iconFilter", ObjectModelTablePartManager.LoadIconFilterElement);
			// </x14:iconFilter_2009>
			// <x14:slicer_2009>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/slicer", LoadSlicerElement);
			// </x14:slicer_2009>
			// <x14:slicerList_2009>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/slicerList", LoadSlicerListElement);
			// </x14:slicerList_2009>
			// <x14:sortCondition_2009>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/sortCondition", LoadSortConditionElement);
			// </x14:sortCondition_2009>
			// <xm:sqref_2006>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/excel/2006/main/sqref", LoadSqrefElement);
			// </xm:sqref_2006>
			// <xm:f_2006>
			base.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/excel/2006/main/f", LoadFElement_XM);
			#endregion Register Read Part Callbacks
			// This call runs after the explicit registration region and receives this instance, so
			// its formatted-string element callbacks are added to the same table as the handlers
			// above. Because it is a static helper taking the manager as a parameter, the same set
			// of callbacks can be added to other part managers without repeating the
			// registrations.
			ObjectModelCommonPartHelpers.RegisterFormattedStringElementCallbacks(this);
			// Like the previous call, this adds callbacks to this instance, here for shape anchor
			// elements, as the last step of construction. If it is removed, those elements would
			// get no handler from this constructor.
			ObjectModelCommonPartHelpers.RegisterShapeAnchorElementCallbacks(this);
		}
	}
}
