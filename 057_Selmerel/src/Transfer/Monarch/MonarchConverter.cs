/*
 * Turns a Monarch report model file into a UdDocument made of report layouts. ConvertMonarch picks
 * a reader by file extension: .mod files go through XmodBuilder, .xmod files are deserialized
 * straight into the model classes, and .dpws files are deserialized into MonarchModelDefinition
 * and then copied into that same model shape. BuildUdDocument then makes one layout per template
 * and puts the detail template's layout first among the referenced layouts. It then rewrites every
 * calculated field's expression with MonarchExpressionConverter. Any failure along the way leaves
 * as a TransferException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Monarch;

public class MonarchConverter
{
    public UdDocument ConvertMonarch(string filePath)
    {
        try
        {
            model monarchModel = null;

            // Extensions are compared in lower case, so .MOD and .mod are treated alike.
            if (FilePath.GetExtension(filePath).ToLower() == ".mod")
            {
                var xmodBuilder = new XmodBuilder(filePath);
                monarchModel = xmodBuilder.Build();
            }
            else if (FilePath.GetExtension(filePath).ToLower() == ".xmod")
            {
                monarchModel = (model)XmlConverter.XmlFileToClassObject(filePath, typeof(model));
            }
            else if (FilePath.GetExtension(filePath).ToLower() == ".dpws")
            {
                var newModel = (MonarchModelDefinition)XmlConverter.XmlFileToClassObject(filePath, typeof(MonarchModelDefinition));
                monarchModel = ConvertToModel(newModel);
            }

            return BuildUdDocument(monarchModel, filePath);
        }
        catch (Exception ex)
        {
            throw new TransferException(ex.Message, ex);
        }
    }

    /// <summary>
    /// Only templates, fields and the input settings are copied; summaries, filters, functions,
    /// export, author and description stay null on the result.
    /// </summary>
    private model ConvertToModel(MonarchModelDefinition newModel)
    {
        var model = new model()
        {
            templates = new List<template>(),
            fields = new List<table_field>(),
            settings = GetSettings(newModel.Settings)
        };

        foreach (var template in newModel.Templates)
        {
            model.templates.Add(BuildTemplate(template));
        }

        foreach (var field in newModel.Fields)
        {
            model.fields.Add(BuildField(field));
        }

        return model;
    }

    private settings GetSettings(MonarchModelDefinition.SettingsDefinition settingsNew)
    {
        var settings = new settings()
        {
            input = GetModelInput(settingsNew.Input),
        };

        return settings;
    }

    private model_input GetModelInput(MonarchModelDefinition.SettingsDefinition.InputDefinition input)
    {
        var inputNew = new model_input()
        {
            case_sensitive_traps = input.CaseSensitiveTraps,
            pdf_profile = new pdf_profile()
            {
                output_points = input.PdfProfile.OutputPoints
            }
        };

        return inputNew;
    }

    private table_field BuildField(MonarchModelDefinition.FieldDefinition fieldNew)
    {
        var field = new table_field()
        {
            alignment = fieldNew.Alignment,
            @decimal = fieldNew.DecimalPrecision,
            display_length = fieldNew.DisplayLength,
            name = fieldNew.Name,
            sequence = fieldNew.Sequence,
            size = fieldNew.Size,
            type = fieldNew.DataType,
            input = ConvertToInput(fieldNew)
        };

        return field;
    }

    private field_input ConvertToInput(MonarchModelDefinition.FieldDefinition fieldNew)
    {
        // The returned input is never null, so CreateField treats every dpws field as a positioned
        // field rather than a formula. ditto is always copied, but offset, line, length, level and
        // line_advanced are set only when Extraction exists; otherwise they keep their default
        // values.
        var input = new field_input()
        {
            ditto = fieldNew.Ditto,
        };

        if (fieldNew.Extraction != null)
        {
            input.length = fieldNew.Extraction.Length;
            input.level = fieldNew.Extraction.TemplateNumber;
            input.line = fieldNew.Extraction.Line;
            input.offset = fieldNew.Extraction.Offset;

            input.line_advanced = GetAdvancedLine(fieldNew.Extraction.Advanced);
        }

        return input;
    }

    private line_advanced GetAdvancedLine(MonarchModelDefinition.FieldDefinition.ExtractionDefinition.AdvancedDefinition advanced)
    {
        var advancedLine = new line_advanced()
        {
            start = new start()
        };

        // When both start strings are set, the preceding-line check runs second and wins. When
        // neither is set, start keeps a null type and string, and SetInputProperties then leaves
        // PositionType as it was.
        if (!string.IsNullOrWhiteSpace(advanced.CurrentLineStartString))
        {
            advancedLine.start.type = "current_line";
            advancedLine.start.@string = advanced.CurrentLineStartString;
        }

        if (!string.IsNullOrWhiteSpace(advanced.PreviousLineStartString))
        {
            advancedLine.start.type = "preceding";
            advancedLine.start.@string = advanced.PreviousLineStartString;
        }

        return advancedLine;
    }

    private template BuildTemplate(MonarchModelDefinition.TemplateDefinition templateNew)
    {
        var template = new template()
        {
            is_float = templateNew.IsFloating,
            is_multicolumn = templateNew.IsMulticolumn,
            mask = templateNew.Mask,
            name = templateNew.Name,
            number = templateNew.TemplateNumber,
            trap_line = templateNew.TrapLine
        };

        return template;
    }

    private UdDocument BuildUdDocument(model model, string filePath)
    {
        // The document name is the source path with its extension swapped for the UDM file type.
        var document = new UdDocument
        {
            Name = FilePath.ChangeExtension(filePath, Selmerel.Core.FileType.UDM.ToString())
        };

        var layouts = new List<ReportLayout>();
        var monarchRegionTypes = new List<MonarchRegionType>();

        ReportLayout dataRegion = null;

        // The null-conditional chain keeps the default scaling factor when the model has no
        // settings, input or pdf profile.
        if (model.settings?.input?.pdf_profile != null)
        {
            document.Options.PdfOptions.ScalingFactor = model.settings.input.pdf_profile.output_points;
        }

        foreach (var template in model.templates)
        {
            // Template number 11 marks the detail region; if several templates carry it, the last
            // one becomes dataRegion.
            var regionType = GetMonarchRegionType(template.number);

            var layout = CreateLayout(model, template);
            layouts.Add(layout);
            monarchRegionTypes.Add(regionType);

            if (regionType == MonarchRegionType.Detail)
            {
                dataRegion = layout;
            }
        }

        if (dataRegion == null)
        {
            throw new TransferException(Messages.MonarchModelDoesNotContainAnyDetailRegion_CannotLoadThisModel.Text);
        }

        // The detail layout is added first so it heads the referenced list; the other layouts
        // follow in template order.
        document.ReportLayout.Referenced.Add(dataRegion);

        foreach (var layout in layouts
                     .Where(layout => layout != dataRegion))
        {
            document.ReportLayout.Referenced.Add(layout);
        }

        // This runs after every layout is attached, so the walk from the root reaches the fields
        // of each one.
        ConvertExpressions(document.ReportLayout);

        return document;
    }

    /// <summary>
    /// The walk is depth-first: it handles a layout's own fields first, then recurses into each
    /// referenced layout and then into each child.
    /// </summary>
    private void ConvertExpressions(ReportLayout layout)
    {
        foreach (ReportLayoutField field in layout.Fields)
        {
            ConvertExpression(field, layout);
        }

        foreach (ReportLayout refLayout in layout.Referenced)
        {
            ConvertExpressions(refLayout);
        }

        foreach (ReportLayout childLayout in layout.Children)
        {
            ConvertExpressions(childLayout);
        }
    }


    /// <summary>
    /// Only calculated fields with a non-blank expression are rewritten. The layout that holds the
    /// field is passed with the text, and the converter's ExpressionText replaces the original.
    /// </summary>
    private void ConvertExpression(ReportLayoutField field, ReportLayout layout)
    {
        if (!field.IsCalculated || string.IsNullOrWhiteSpace(field.Expression))
        {
            return;
        }

        var exprConverter = new MonarchExpressionConverter(field.Expression, layout);

        var newExpr = exprConverter.ExpressionText;

        field.Expression = newExpr;
    }
    private ReportLayout CreateLayout(model model, template template)
    {
        var layout = BuildRegion(model, template);

        var regionType = GetMonarchRegionType(template.number);

        // Fields are taken in sequence order, so when two fields end up with the same valid name,
        // the one with the lower sequence is kept.
        var fields = model.fields.OrderBy(field => field.sequence);

        foreach (var field in fields)
        {
            // A field without input is added to every template's layout, while a positioned field
            // goes only to the template whose number equals its level.
            if (field.input == null || field.input.level == template.number)
            {
                var reportField = CreateField(field, layout);

                if (!layout.Fields.Contains(reportField.Name))
                {
                    layout.Fields.Add(reportField);
                }
            }
        }

        return layout;
    }

    private ReportLayout BuildRegion(model model, template template)
    {
        var region = new ReportLayout
        {
            Name = Common.MakeValidName(template.name),
            RegionType = GetRegionType(template.number),
            Pattern = new LinePattern
            {
                IsFloatingPattern = template.is_float,
                FloatFields = false,
                IsCaseSensitiveMatch = model.settings.input.case_sensitive_traps,
                ApplyToLine = template.trap_line - 1
            }
        };

        // LineCount is the number of sample lines; with no sample it keeps its default.
        if (template.sample?.line != null)
        {
            region.LineCount = template.sample.line.Length;
        }

        ((LinePattern)region.Pattern).PatternText = GetPattern(template.mask);

        // The region is fully built before this check, but a multicolumn template still rejects
        // the whole model.
        if (template.is_multicolumn)
        {
            throw new TransferException(Messages.CannotConvertThisMonarchModel_LorlaviaDoesNotSupportMulticolumnTemplates.Text);
        }

        return region;
    }

    /// <summary>
    /// Every character is copied unchanged except '|', which becomes 'Æ'.
    /// </summary>
    private string GetPattern(string monarchTrap)
    {
        StringBuilder mask = new StringBuilder();

        foreach (char pattern in monarchTrap)
        {
            switch (pattern)
            {
                case 'ß':
                    mask.Append('ß');
                    break;
                case 'Ñ':
                    mask.Append('Ñ');
                    break;
                case 'Ø':
                    mask.Append('Ø');
                    break;
                case '|':
                    mask.Append('Æ');
                    break;
                case 'Ã':
                    mask.Append('Ã');
                    break;
                default:
                    mask.Append(pattern);
                    break;
            }
        }

        return mask.ToString();
    }

    private ReportLayoutField CreateField(table_field field, ReportLayout layout)
    {
        var reportField = ConstructField(field);

        // Input takes precedence. The formula is used only when there is no input and its
        // expression is not blank; otherwise the field is neither positioned nor calculated.
        if (field.input != null)
        {
            SetInputProperties(field, reportField);
        }
        else if (field.formula_field != null && !string.IsNullOrWhiteSpace(field.formula_field.expression))
        {
            reportField.IsCalculated = true;
            reportField.Expression = field.formula_field.expression;
        }

        return reportField;
    }

    private ReportLayoutField ConstructField(table_field field)
    {
        var reportField = new ReportLayoutField
        {
            Name = Common.MakeValidName(field.name),
            DataType = GetDataType(field)
        };

        return reportField;
    }

    private static void SetInputProperties(table_field field, ReportLayoutField reportField)
    {
        reportField.StartColumn = field.input.offset - 1;
        reportField.StartLine = field.input.line - 1;
        reportField.Length = field.input.length;

        // A ditto field takes its value from the previous record when its own value is null.
        if (field.input.ditto)
        {
            reportField.ValueIfNull = FieldValueIfNullType.UseFromPreviousRecord;
        }

        if (field.input.line_advanced?.start == null)
        {
            return;
        }

        // Both "previous" and "preceding" map to the previous-line position. Any other type,
        // including null, keeps the current PositionType, yet PrecedingString is still overwritten
        // below.
        reportField.PositionType = field.input.line_advanced.start.type switch
        {
            "current_line" => FieldPositionType.FollowsStringInCurrentLine,
            "previous" or "preceding" => FieldPositionType.StringInPreviousLine,
            _ => reportField.PositionType
        };

        reportField.PrecedingString = field.input.line_advanced.start.@string;
    }

    private DataType GetDataType(table_field monarchField)
    {
        switch (monarchField.type)
        {
            case "C":
            case "M":
                return DataType.String;
            // N becomes an integer only when its decimal count is 0 or less, so decimal 2 gives
            // Decimal. A null or unknown type code falls to the default case and throws.
            case "N" when monarchField.@decimal <= 0:
                return DataType.Integer;
            case "N":
                return DataType.Decimal;
            case "D":
                return DataType.Date;
            default:
                throw new TransferException(string.Format(Messages.InvalidDataTypeP0.Text, monarchField.type));
        }
    }

    /// <summary>
    /// This must stay in step with GetMonarchRegionType. BuildUdDocument finds the detail layout
    /// through that mapping while BuildRegion sets RegionType through this one, so 11 has to mean
    /// data in both.
    /// </summary>
    private RegionType GetRegionType(int templateNumber) => templateNumber switch
    {
        0 => RegionType.PageHeader,
        10 => RegionType.PageFooter,
        11 => RegionType.Data,
        _ => RegionType.Append,
    };

    private MonarchRegionType GetMonarchRegionType(int templateNumber)
        => templateNumber switch
        {
            0 => MonarchRegionType.Header,
            10 => MonarchRegionType.Footer,
            11 => MonarchRegionType.Detail,
            _ => MonarchRegionType.Append,
        };
}
