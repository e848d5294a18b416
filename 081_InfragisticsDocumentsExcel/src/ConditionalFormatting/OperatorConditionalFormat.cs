#region Using directives

using System;
using System.Collections.Generic;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;
using System.Globalization;

#endregion // Using directives

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
	/// <summary>
	/// A class which performs conditional formatting based on a comparison operator.
	/// </summary>
	public sealed class OperatorConditionalFormat : ConditionalFormatBase
	{
		#region Private Members

		#region Member Variables

		private FormatConditionOperator _operator;

		private SingleTargetFormula _operandFormula1;
		private SingleTargetFormula _operandFormula2;

		/// <summary>
		/// Operator functions and evaluated operands are cached across cells and cleared by
		/// DirtyCachedValues; they are rebuilt on the next MeetsCriteria.
		/// </summary>
		private ExcelCalcFunction _operatorFunction1;
		private ExcelCalcFunction _operatorFunction2;
		private ExcelCalcValue _operandValue1;
		private ExcelCalcValue _operandValue2;

		#endregion // Member Variables

		#region Constants

		private const int OperatorID = 0;
		private const int Operand1ID = 1;
		private const int Operand2ID = 2;
		private const int NextID = 3;

		#endregion // Constants

		#region Constructor

		private OperatorConditionalFormat() { }

		internal OperatorConditionalFormat(IList<WorksheetRegion> regions, FormatConditionOperator conditionOperator = FormatConditionOperator.Equal)
			: base(regions, FormatConditionType.CellValue)
		{
			this._operator = conditionOperator;
		}
		#endregion // Constructor

		#region Methods

		#region CreateChangeInfo
		private static ChangeInfo CreateChangeInfo<TValue>(string name, Func<OperatorConditionalFormat, TValue> getter, Action<OperatorConditionalFormat, TValue> setter,
		   Action<OperatorConditionalFormat, TValue> setterCore = null, bool isUndoable = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
		{
			return new ChangeInfo<OperatorConditionalFormat, TValue>(name, ExcelChangeAction.ConditionalFormat, getter, setter, setterCore, isUndoable, permissionsRequired, false, null, null);
		}
		#endregion // CreateChangeInfo

		#region CreateChangeInfos

		private static ChangeInfo[] CreateChangeInfos()
		{
			ChangeInfo[] infos = new ChangeInfo[NextID];

			infos[OperatorID] = CreateChangeInfo<FormatConditionOperator>("Operator", (d) => d.Operator, (d, v) => d.Operator = v);
			infos[Operand1ID] = CreateChangeInfo<SingleTargetFormula>("Operand1Internal", (d) => d.Operand1Internal, (d, v) => d.Operand1Internal = v);
			infos[Operand2ID] = CreateChangeInfo<SingleTargetFormula>("Operand2Internal", (d) => d.Operand2Internal, (d, v) => d.Operand2Internal = v);

			return infos;
		}

		#endregion // CreateChangeInfos

		#region DateTimeToExcelDateString
		/// <summary>
		/// Dates are stored as a formula holding the workbook's serial number, formatted in the
		/// workbook's culture; a date the workbook's date system cannot represent throws.
		/// </summary>
		private static string DateTimeToExcelDateString(DateTime value, Workbook wb)
		{
			double? excelSerial = ExcelCalcValue.DateTimeToExcelDate(wb, value.Date);
			if (!excelSerial.HasValue)
				throw new ArgumentOutOfRangeException("value");

			// Convert to string in order to store in the formula
			String stringValue = ((double)excelSerial).ToString(GetCulture(wb));

			// Return formula representation for date
			return FormulaConditionalFormat.PrependEqualsSign(stringValue);
		}
		#endregion // DateTimeToExcelDateString

		#region GetCulture
		/// <summary>
		/// Without a workbook the current culture is used, so a number formatted before the format
		/// is attached may parse differently later.
		/// </summary>
		private static CultureInfo GetCulture(Workbook wb)
		{
			if (wb == null)
				return Utilities.CurrentCulture;

			return wb.CultureResolved;
		}

		#endregion // GetCulture

		#endregion // Methods

		#endregion // Private Members

		#region Internal Members

		#region Properties

		#region CanMatchOnBlanks
		internal override bool CanMatchOnBlanks
		{
			get { return true; }
		}
		#endregion // CanMatchOnBlanks

		#region RequiresCellReference
		internal override bool RequiresCellReference
		{
			// A cell reference is needed only once a first operand exists, since MeetsCriteria
			// evaluates it relative to the cell.
			get { return this._operandFormula1 != null; }
		}
		#endregion // RequiresCellReference

		#region (Public) Operator
		/// <summary>
		/// Gets or sets the operator to be used for comparing cell values.
		/// </summary>
		public FormatConditionOperator Operator
		{
			get { return this._operator; }
			set
			{
				if (value != this._operator)
					_ChangeInfos[OperatorID].UpdateField<OperatorConditionalFormat, FormatConditionOperator>(this, ref this._operator, value);
			}
		}
		#endregion // (Public) Operator

		#region (Public) Operand1

		/// <summary>
		/// Gets the first operand to be used for comparing cell values.
		/// </summary>
		public Formula Operand1
		{
			get { return this._operandFormula1; }
		}

		internal SingleTargetFormula Operand1Internal
		{
			get { return this._operandFormula1; }
			set
			{
				if (value != this._operandFormula1)
				{
					// A formula without a target gets one from this format before being stored, so
					// it can later be evaluated relative to a cell.
					if (value != null && value.TargetReference == null)
						this.InitializeTargetReference(value);

					_ChangeInfos[Operand1ID].UpdateField<OperatorConditionalFormat, SingleTargetFormula>(this, ref this._operandFormula1, value);
				}
			}
		}
		#endregion // (Public) Operand1

		#region (Public) Operand2

		/// <summary>
		/// Gets the second operand to be used for comparing cell values.
		/// </summary>
		public Formula Operand2
		{
			get { return this._operandFormula2; }
		}

		internal SingleTargetFormula Operand2Internal
		{
			get { return this._operandFormula2; }
			set
			{
				if (value != this._operandFormula2)
				{
					if (value != null && value.TargetReference == null)
						this.InitializeTargetReference(value);

					_ChangeInfos[Operand2ID].UpdateField<OperatorConditionalFormat, SingleTargetFormula>(this, ref this._operandFormula2, value);
				}
			}
		} 
		#endregion // (Public) Operand2

		#region (Internal) HasCrossSheetReference
		internal override bool HasCrossSheetReference
		{
			get { return ConditionBase.HasCrossSheetReferenceHelper(this.Operand1, this.Worksheet) || ConditionBase.HasCrossSheetReferenceHelper(this.Operand2, this.Worksheet); }
		}
		#endregion // HasCrossSheetReference

		#endregion // Properties

		#region Methods

		#region CreateInstance
		internal override ConditionBase CreateInstance()
		{
			return new OperatorConditionalFormat();
		}
		#endregion // CreateInstance

		#region DirtyCachedValues
		internal override void DirtyCachedValues()
		{
			base.DirtyCachedValues();

			this._operatorFunction1 = null;
			this._operatorFunction2 = null;
			this._operandValue1 = null;
			this._operandValue2 = null;
		}
		#endregion // DirtyCachedValues

		#region InitializeFrom

		internal override void InitializeFrom(ConditionBase source, bool keepSourceFormatting)
		{
			base.InitializeFrom(source, keepSourceFormatting);

			OperatorConditionalFormat typedSource = source as OperatorConditionalFormat;

			this._operator = typedSource._operator;

			if (typedSource._operandFormula1 != null)
				this._operandFormula1 = this.InitializeTargetReference(typedSource._operandFormula1.Clone() as SingleTargetFormula);

			if (typedSource._operandFormula2 != null)
				this._operandFormula2 = this.InitializeTargetReference(typedSource._operandFormula2.Clone() as SingleTargetFormula);
		}

		#endregion // InitializeFrom

		#region IterateFormulas
		internal override void IterateFormulas(Action<Worksheet, Formula> callback)
		{
			if (this._operandFormula1 != null)
				callback(this.Worksheet, this._operandFormula1);

			if (this._operandFormula2 != null)
				callback(this.Worksheet, this._operandFormula2);
		}
		#endregion // IterateFormulas

		#region MeetsCriteria
		internal override ConditionMatchResult MeetsCriteria(object cellValue, int rowIndex, int columnIndex, RefBase cellRef)
		{
			// With no first operand nothing matches, whatever the operator.
			if (this._operandFormula1 == null)
				return ConditionMatchResult.NoMatch;

			// The operator is mapped to calc functions only once per cache reset; Between becomes
			// >= first and <= second, NotBetween becomes < first or > second.
			if (this._operatorFunction1 == null)
			{
				UltraCalcOperatorFunction operatorFuction1;
				UltraCalcOperatorFunction? operatorFuction2 = null;
				switch (this._operator)
				{
					case FormatConditionOperator.Between:
						operatorFuction1 = UltraCalcOperatorFunction.GreaterThanOrEqual;
						operatorFuction2 = UltraCalcOperatorFunction.LessThanOrEqual;
						break;
					case FormatConditionOperator.NotBetween:
						operatorFuction1 = UltraCalcOperatorFunction.LessThan;
						operatorFuction2 = UltraCalcOperatorFunction.GreaterThan;
						break;
					case FormatConditionOperator.Equal:
						operatorFuction1 = UltraCalcOperatorFunction.Equal;
						break;
					case FormatConditionOperator.NotEqual:
						operatorFuction1 = UltraCalcOperatorFunction.NotEqual;
						break;
					case FormatConditionOperator.Greater:
						operatorFuction1 = UltraCalcOperatorFunction.GreaterThan;
						break;
					case FormatConditionOperator.GreaterEqual:
						operatorFuction1 = UltraCalcOperatorFunction.GreaterThanOrEqual;
						break;
					case FormatConditionOperator.Less:
						operatorFuction1 = UltraCalcOperatorFunction.LessThan;
						break;
					case FormatConditionOperator.LessEqual:
						operatorFuction1 = UltraCalcOperatorFunction.LessThanOrEqual;
						break;
					// An operator not listed here never matches and leaves the cache empty, so the
					// mapping is tried again on the next cell.
					default:
						return ConditionMatchResult.NoMatch;
				}

				this._operatorFunction1 = this.Workbook.CalcEngine.FunctionFactory.GetOperator(operatorFuction1);
				this._operatorFunction2 = operatorFuction2.HasValue ? this.Workbook.CalcEngine.FunctionFactory.GetOperator(operatorFuction2.Value) : null;
				// Operand values are cleared so they are evaluated again against the newly chosen
				// operators.
				this._operandValue1 = null;
				this._operandValue2 = null;
			}

			// Operands are evaluated once, using the first cell's reference, and the result is
			// reused for later cells until the cache is cleared.
			if (this._operandValue1 == null)
			{
				if (this._operatorFunction1 != null)
					this._operandValue1 = this._operandFormula1.EvaluateHelper(this.Workbook, cellRef, false);

				if (this._operatorFunction2 != null)
				{
					// A two-sided operator with no second operand never matches; the first operand
					// value stays cached.
					if (this._operandFormula2 == null)
						return ConditionMatchResult.NoMatch;

					this._operandValue2 = this._operandFormula2.EvaluateHelper(this.Workbook, cellRef, false);
				}
			}

			if (this._operandValue1 == null || this._operandValue1.IsError)
				return ConditionMatchResult.NoMatch;

			// The cell value is pushed first so it is the left side of the comparison, e.g. cell 5
			// with GreaterThan and operand 3 gives 5 > 3.
			ExcelCalcNumberStack numberStack = new ExcelCalcNumberStack(cellRef, this._operandFormula1);

			// Left operand
			ExcelCalcValue cellValueRef = new ExcelCalcValue(cellValue);
			numberStack.Push(cellValueRef);
			numberStack.Push(this._operandValue1);

			this._operatorFunction1.PerformEvaluationInternal(numberStack, 2);

			ExcelCalcValue poppedValue = numberStack.Pop();

			if (poppedValue.IsBoolean)
			{
				bool truthValue = poppedValue.ToBoolean();
				bool hasOperand2 = this._operandFormula2 != null && this._operandValue2 != null;

				// For NotBetween a true first test (below the lower bound) already matches; for
				// Between a false one (below the lower bound) already fails. Only the remaining
				// case reaches the second test.
				if (truthValue)
				{
					if (!hasOperand2 || this._operator == FormatConditionOperator.NotBetween)
						return ConditionMatchResult.Match;
				}
				else
				{
					if (!hasOperand2 || this._operator == FormatConditionOperator.Between)
						return ConditionMatchResult.NoMatch;
				}

				if (!hasOperand2)
				{
					if (!truthValue)
						return ConditionMatchResult.NoMatch;

					return ConditionMatchResult.Match;
				}

				// Right operand
				numberStack.Push(cellValueRef);
				numberStack.Push(this._operandValue2);

				this._operatorFunction2.PerformEvaluationInternal(numberStack, 2);

				ExcelCalcValue result = numberStack.Pop();

				// A result that is not a boolean is treated as no match.
				if (result.IsBoolean && result.ToBoolean())
					return ConditionMatchResult.Match;
			}

			return ConditionMatchResult.NoMatch;
		}

		#endregion // MeetsCriteria

		#region SetOperand1
		/// <summary>
		/// Sets a numeric value as the cell operand using the workbook's culture.
		/// </summary>
		/// <param name="value">Operand value</param>
		public void SetOperand1(double value)
		{
			// The number is written in the workbook's culture so the parser reads it back the same
			// way, e.g. 1.5 may become "=1,5".
			String formulaString = value.ToString(GetCulture(this.Workbook));
			formulaString = FormulaConditionalFormat.PrependEqualsSign(formulaString);

			this.SetOperand1Formula(formulaString);
		}

		/// <summary>
		/// Sets a string as the value for the cell operand.
		/// </summary>
		/// <param name="value">Operand value.</param>
		public void SetOperand1(string value)
		{
			String formulaString = FormulaConditionalFormat.PrependEqualsSign(value);
			this.SetOperand1Formula(formulaString);
		}

		/// <summary>
		/// Sets a <see cref="DateTime"/> as the value for the cell operand using the Workbook DateSystem setting.
		/// </summary>
		/// <param name="value">Operand value.</param>
		/// <remarks>This method will strip off the time portion of the DateTime value and use only the Date. This method can throw an exception if the value is an invalid DateTime for the current Workbook.</remarks>
		public void SetOperand1(DateTime value)
		{
			String formulaString = DateTimeToExcelDateString(value, this.Workbook);

			this.SetOperand1Formula(formulaString);
		}
		#endregion // SetOperand1

		#region SetOperand1Formula
		/// <summary>
		/// Parses and replaces the current value of <see cref="Operand1"/>.
		/// </summary>
		/// <param name="formula">
		/// A <see cref="String"/> that contains a formula. The leading equal sign is assumed to
		/// be present in the string.
		/// </param>
		/// <param name="cellReferenceMode">
		/// Indicates the format that should be used when interpreting cell references.
		/// Specifying null will use the value of <see cref="Infragistics.Documents.Excel.Workbook.CellReferenceMode"/> at the time this method is called.
		/// </param>
		public void SetOperand1Formula(String formula, CellReferenceMode? cellReferenceMode = null)
		{
			this.Operand1Internal = this.ParseSingleTargetFormula(formula, cellReferenceMode);
		}

		#endregion // SetOperand1Formula

		#region SetOperand2
		/// <summary>
		/// Sets a numeric value as the cell operand using the workbook's culture.
		/// </summary>
		/// <param name="value">Operand value.</param>
		public void SetOperand2(double value)
		{
			String formulaString = value.ToString(GetCulture(this.Workbook));
			formulaString = FormulaConditionalFormat.PrependEqualsSign(formulaString);

			this.SetOperand2Formula(formulaString);
		}

		/// <summary>
		/// Sets a string as the value for the cell operand.
		/// </summary>
		/// <param name="value">Operand value.</param>
		public void SetOperand2(string value)
		{
			String formulaString = FormulaConditionalFormat.PrependEqualsSign(value);
			this.SetOperand2Formula(formulaString);
		}

		/// <summary>
		/// Sets a <see cref="DateTime"/> as the value for the cell operand using the Workbook DateSystem setting.
		/// </summary>
		/// <param name="value">Operand value.</param>
		/// <remarks>This method will strip off the time portion of the DateTime value and use only the Date. This method can throw an exception if the value is an invalid DateTime for the current Workbook.</remarks>
		public void SetOperand2(DateTime value)
		{
			String formulaString = DateTimeToExcelDateString(value, this.Workbook);

			this.SetOperand2Formula(formulaString);
		}
		#endregion // SetOperand2

		#region SetOperand2Formula
		/// <summary>
		/// Parses and replaces the current value of <see cref="Operand2"/>.
		/// </summary>
		/// <param name="formula">
		/// A <see cref="String"/> that contains a formula. The leading equal sign is assumed to
		/// be present in the string.
		/// </param>
		/// <param name="cellReferenceMode">
		/// Indicates the format that should be used when interpreting cell references.
		/// Specifying null will use the value of <see cref="Infragistics.Documents.Excel.Workbook.CellReferenceMode"/> at the time this method is called.
		/// </param>
		public void SetOperand2Formula(String formula, CellReferenceMode? cellReferenceMode = null)
		{
			this.Operand2Internal = this.ParseSingleTargetFormula(formula, cellReferenceMode);
		}

		#endregion // SetOperand2Formula
		#endregion // Methods

		#endregion // Internal Members

		private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();
	}
}
