using QuaneniaSoftware.SyntaxEditor;
using QuaneniaSoftware.SyntaxEditor.Addons.Dynamic;

namespace Selmerel.WindowsControls
{
    internal class SQLSyntaxLanguage : DynamicOutliningSyntaxLanguage
    {
        //---------------------------------------------------------------------------
        public SQLSyntaxLanguage(System.Reflection.Assembly assembly, string resourcePath) : base(assembly, resourcePath, DynamicSyntaxLanguageOutliningMode.ManualTagBased)
        {
        }

        //---------------------------------------------------------------------------
        public override bool IntelliPromptCodeSnippetsSupported
        {
            get { return true; }
        }

        //---------------------------------------------------------------------------
        public override void SetOutliningNodeCollapsedText(OutliningNode node)
        {
	        var tokens = node.Document.Tokens;
	        var location = tokens.IndexOf(node.StartOffset);

			if (tokens[location].Key == "RegionStartToken")
	        {
		        var text = string.Empty;

		        while ((location = location + 1) < tokens.Count)
		        {
			        if (tokens[location].Key == "LineTerminatorToken")
			        {
				        break;
			        }

			        text += tokens.Document.GetTokenText(tokens[location]);
		        }

		        node.CollapsedText = text.Trim();
	        }
        }

        //---------------------------------------------------------------------------
        public override void GetTokenOutliningAction(TokenStream tokenStream, ref string outliningKey, ref OutliningNodeAction tokenAction)
        {
            var tokenInfo = tokenStream.Peek();
            switch (tokenInfo.Key)
            {
                case "RegionStartToken":
                    outliningKey = "RegionPreProcessorDirective";
                    tokenAction = OutliningNodeAction.Start;
                    break;
                case "EndRegionStartToken":
                    outliningKey = "RegionPreProcessorDirective";
                    tokenAction = OutliningNodeAction.End;
                    break;
            }
        }

    }
}
