/*
 * Connects a syntax editor to AQL query checking. Setting DbInfo to a non-null value runs
 * Initialize, which opens a connection once to read the data model, and OnCompile later
 * type-checks the editor text against that cached model. A model that is a query metadata provider
 * is passed to the checker directly; any other model is wrapped in a DataModelInfo built from the
 * current tenant context. If fetching the model fails, it stays null and compiling does nothing.
 */
using System;
using System.ComponentModel;
using System.IO;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using Selmerel.Core;
using Selmerel.Parsers.Aql;
using Selmerel.Transfer;
using Selmerel.Parser;

namespace Selmerel.WindowsControls
{
    public class AqlEditorManagerWPF : LanguageEditorManagerWPF
    {
        private readonly DatabaseInfo _DbInfo;
        private IDataModel _DataModel;

        public AqlEditorManagerWPF(SyntaxEditor editor) : base(editor)
        {
        }

        public DatabaseInfo DbInfo
        {
            get => _DbInfo;
            // This is an init accessor, so the model is loaded here only during object
            // initialization; a null value skips Initialize.
            init
            {
                _DbInfo = value;
                if(value == null)
                {
                    return;
                }
                Initialize();
            }
        }

        private AqlProperties AqlProperties => (DbInfo.GetProvider() as IAqlDbProvider)?.AqlProperties;

        [Browsable(false)]
        private IDataModel DataModel
        {
            get => _DataModel;
            set => _DataModel = value;

        }

        protected override void OnCompile()
        {
            if (string.IsNullOrEmpty(Text))
                return;

            var model = DataModel;

            if (model == null)
            {
                return;
            }

            // The returned value is discarded. In the first branch, the cast to
            // DataModelDocumentBase throws when the model is neither a query metadata provider nor
            // that document type.
            var _ = model is not IQueryMetaProvider queryMetaProvider
                ? LangProcessor.BuildAndTypeCheckQuery(Text, new DataModelInfo(JaldaLinContext.GetInstance(TenantContext.TenantName), (DataModelDocumentBase)model))
                : LangProcessor.BuildAndTypeCheckQuery(Text, queryMetaProvider);
        }

        private IDataModel GetDataModel()
        {
            try
            {
                // The connection is disposed after the model has been read. With a null DbInfo the
                // connection is null, the chain below yields null, and so does the method.
                using var connection = DbInfo?.CreateAndOpenConnection();

                return (connection as IAqlConnection)?
                    .DataModelContext?
                    .Model;
            }
            catch (Exception)
            {
            }

            return null;
        }

        public override void Initialize()
        {
            base.Initialize();
            DataModel = GetDataModel();
        }

        protected override LexerBase CreateLexer(string text)
        {
            return new Lexer(new StringReader(text));
        }
    }
}
