/*
 * Reads a spec spreadsheet in which each row describes one field and turns the rows into a layout.
 * The constructor stores the spec info and immediately opens the file, so the spec's path,
 * worksheet and start row must be set before a builder is created. Build takes an empty layout
 * from the subclass and turns each row into a field through CreateField plus shared steps for
 * name, type, comment and date format. It wraps any error in a LayoutBuilderException.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using GemBox.Spreadsheet;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.UiSupport
{
    public abstract class LayoutBuilderFromSpec : ILayoutBuilder
    {
        private SelmerelExcelFile _file;
		protected LayoutSpecInfo SpecInfo;

		protected abstract BaseField CreateField(ExcelRow row);
		
		/// <summary>
		/// Shared by all fields of this builder, so suffixes keep rising rather than restarting for
		/// each name.
		/// </summary>
		private int _nameTieBreaker = 1;

		protected LayoutBuilderFromSpec(LayoutSpecInfo specInfo)
		{
			SpecInfo = specInfo;
			Initialize();
		}


		public virtual ILayout Build(IFlowContext context)
		{
			var layout = GetNewLayout();

			int rowIndex = 0;
			
			try
			{
				foreach (ExcelRow row in _file.GetRows())
				{
					var field = BuildField(layout, row, rowIndex);
					if (field != null)
					{
						layout.Fields.Add(field);
					}

					// Every row read advances the index, which becomes both the field index and
					// the number used in default names.
					rowIndex += 1;
				}
			}
			catch (Exception ex)
			{
				throw new LayoutBuilderException(ex.Message, ex);
			}
			
			layout.LayoutSpecInfo = SpecInfo;
			return layout;
		}

		protected virtual BaseLayout GetNewLayout()
		{
			throw new Exception(Messages.TheMethodOrOperationIsNotImplemented.Text);
		}
		
		protected void MakeNameUnique(ILayout layout, BaseField field)
		{
			// to break ties use the below because only increasing num (eg _1) looks bad
			
			while (layout.Fields.IndexOf(field.Name) >= 0)
			{
				// For example, a second "Id" becomes "Id_1" and a third becomes "Id_2"; the loop
				// repeats until the name is free.
				field.Name += $"_{_nameTieBreaker}";
				_nameTieBreaker++;
			}

		}
		
		private DataType GetMapDataType(object cellValue)
		{
			if (cellValue == null)
			{
				return DataType.String;
			}
			
			string cellValueString = cellValue.ToString();

			foreach (var map in SpecInfo.DataTypeMaps)
			{
				// Types match case-insensitively; a null cell or a type with no map falls back to
				// String.
				if (map.TypeString.ToUpper() == cellValueString.ToUpper())
				{
					return map.DataType;
				}
			}

			return DataType.String;
		}

        private BaseField BuildField(BaseLayout layout, ExcelRow row, int index)
		{
			var field = CreateField(row);
			// Spec column indexes are 1-based; for the type and comment columns, 0 means the
			// column is not used.
			field.Name = Convert.ToString(row.Cells[SpecInfo.FieldNameColumnIndex-1].Value);
			if (string.IsNullOrWhiteSpace(field.Name))
			{
				// Blank names are replaced with a numbered default based on the row index.
				field.Name = string.Format(Strings.Field_P0, index);
			}
			field.Name = field.Name.MakeValidName();
			field.DataType = SpecInfo.DataTypeColumnIndex == 0 ? DataType.String : GetMapDataType(row.Cells[SpecInfo.DataTypeColumnIndex - 1].Value);
			if (SpecInfo.CommentColumnIndex > 0)
			{
				field.Description = Convert.ToString(row.Cells[SpecInfo.CommentColumnIndex-1].Value);
			}
			if (field.DataType == DataType.Date)
			{
				((FileField)field).Format = SpecInfo.DateFormat;
			}
			
			field.Index = index;
			// Runs after MakeValidName so uniqueness is checked on the final name.
			MakeNameUnique(layout, field);
			
			return field;
		}

		private void Initialize()
		{
			try
			{
				var stream = CPFileStream.CreateRead(SpecInfo.FilePath.UncPath);
				var fileType = SpecInfo.FilePath.UncPath.GetFileType();
				var baseFile = ExcelLayout.LoadExcelFile(stream, fileType);

				_file = new SelmerelExcelFile(baseFile)
				{
					WorkSheet = SpecInfo.Worksheet,
					StartAtRow = SpecInfo.StartAtRow,
					IndexOfColumnToCheckForBlankRow = SpecInfo.FieldNameColumnIndex
				};
			}
			catch (Exception ex)
			{
				// Any open or load failure is rethrown as TransferException, which carries the
				// original message.
				throw new TransferException(string.Format(Messages.ErrorReadingSpecFile_P0.Text, ex.Message), ex);
			}
		}

    }
}
