/*
 * Edits the filter expression of a MongoDB dataflow source through an expression builder that uses
 * a Mongo expression editor. On each refresh, a new interpreter is built from the source's output
 * fields, functions that the MongoDB default map does not support are removed, and then the stored
 * expression is loaded. Every document change copies the builder's expression back onto the
 * source. Filter casts Action with "as", so these methods expect a DataflowItemDataSourceMongoDb.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.NoSql;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.Controls;

/// <summary>
/// Interaction logic for MongoFilterEditorControlWPF.xaml
/// </summary>
public partial class MongoFilterEditorControlWPF : BaseDataFlowItemEditorControlWPF
{
	public MongoFilterEditorControlWPF()
	{
		InitializeComponent();

		expressionBuilder.ShowRuntimeError = false;
		expressionBuilder.ShowPushdownFunctionsCombo = true;
		expressionBuilder.RULEEDITOR = new MongoExpressionEditorWPF();
		// Subscribed after the editor is assigned, because the handler belongs to that editor
		// instance.
		expressionBuilder.RULEEDITOR.DocumentModified += RULEEDITOR_DocumentModified;
	}

	private void RULEEDITOR_DocumentModified(object sender, EventArgs e)
	{
		Filter.FilterExpressionText = expressionBuilder.Expression;
	}

	protected override void RefreshView()
	{
		base.RefreshView();

		// The interpreter is rebuilt before the stored expression is put into the builder.
		SetInterpreter();
		expressionBuilder.Expression = Filter.FilterExpressionText;
	}

	protected DataflowItemDataSourceMongoDb Filter => Action as DataflowItemDataSourceMongoDb;

	protected virtual void SetInterpreter()
	{
		var interpreter = new NetInterpreter(false);
		// The source is declared under its own name, with its output layout metadata passed
		// through RemoveChildFromMeta.
		interpreter.Declare(Filter.Name, Filter.RemoveChildFromMeta(Filter.OutputLayout.Meta, null), true);
		var mongoManager = new MongoDbFunctionManager();
		var defaultFunctionMap = mongoManager.DefaultMap;
		// The loop runs over a ToList snapshot, so removing entries from Functions does not alter
		// the sequence being enumerated.
		interpreter.Functions.ToList().ForEach(function =>
		{
			if(!defaultFunctionMap.CheckIfFunctionSupportedByName(function.Name))
			{
				interpreter.Functions.Remove(function.Name);
			}
		});
		expressionBuilder.Interpreter = interpreter;
	}
}
