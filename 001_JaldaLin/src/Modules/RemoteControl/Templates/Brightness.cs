namespace JaldaLin.Modules.RemoteControl.Templates
{
    using System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.8.0.261")]
    public partial class Brightness : BrightnessBase
    {
#line hidden
        public override void Execute()
        {
            WriteLiteral("<!-- brightness begin -->\r\n\r\n<div");
            WriteLiteral(" class=\"container mt-4\"");
            WriteLiteral(">\r\n  <div");
            WriteLiteral(" class=\"row\"");
            WriteLiteral(">\r\n\r\n");


#line 16 "..\..\RemoteControl\Templates\Brightness.cshtml"
      foreach(TargetDto target in Html.GetBrightnessTargets())
      {

#line default
#line hidden
            WriteLiteral("    <div");
            WriteLiteral(" class=\"col-md-4 bg-dark text-white m-1 text-center\"");
            WriteLiteral(">\r\n\r\n");

            WriteLiteral(Html.ApiInfoButton("brightness", target.NameLocalized, target.Id));

            WriteLiteral("\r\n\r\n\t  <p>\r\n        <label");

            WriteAttribute("id", " id=\"", "\"", new System.Tuple<string, object, bool>[] {
System.Tuple.Create<string, object, bool>("", (object)"label_", true)
, 
System.Tuple.Create<string, object, bool>("", (object)( target.Id), false)
});


            WriteLiteral(" class=\"form-label\"");
            WriteLiteral(">");
            Write( target.Brightness);
            WriteLiteral("</label>\r\n        <label>%</label>\r\n        <input");
            WriteLiteral(" type=\"range\"");
            WriteLiteral(" class=\"form-range\"");

            WriteAttribute("id", " id=\"", "\"", new System.Tuple<string, object, bool>[] {
System.Tuple.Create<string, object, bool>("", (object)"control_", true)
, 
System.Tuple.Create<string, object, bool>("", (object)( target.Id), false)
});

            WriteAttribute("value", " value=\"", "\"", new System.Tuple<string, object, bool>[] {
System.Tuple.Create<string, object, bool>("", (object)( target.Brightness), false)
});

            WriteAttribute("onchange", " onchange=\"", "\"", new System.Tuple<string, object, bool>[] {
System.Tuple.Create<string, object, bool>("", (object)"brightness_onchange(", true)
, 
System.Tuple.Create<string, object, bool>("", (object)( target.Id), false)
, 
System.Tuple.Create<string, object, bool>("", (object)",", true)
, 
System.Tuple.Create<string, object, bool>(" ", (object)"this.value)", true)
});


            WriteLiteral(">\r\n\t  </p>\r\n      <h4>");
            Write( target.NameLocalized);
            WriteLiteral("</h4>\r\n    </div>\r\n");


#line 37 "..\..\RemoteControl\Templates\Brightness.cshtml"
      }

#line default
#line hidden
            WriteLiteral("\r\n</div>\r\n\r\n<!-- brightness end -->\r\n");

        }
    }
}
#pragma warning restore 1591
