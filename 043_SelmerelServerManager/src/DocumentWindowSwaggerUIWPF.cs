using System;
using System.IO;
using System.Text;
using Selmerel.BaseControls;
using Selmerel.IDE;
using Selmerel.Transfer;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Browser document window that shows Swagger UI for an OpenAPI description given as text.
    /// </summary>
    public class DocumentWindowSwaggerUIWPF : DocumentWindowBrowserBaseWPF
    {
        public DocumentWindowSwaggerUIWPF(IDocumentWindow holder) : base(new WebViewBrowserControlWPF(), holder)
        {
        }

        /// <summary>
        /// Builds the standalone Swagger UI page with the spec inline, writes it to a temporary file
        /// and shows it.
        /// </summary>
        public void InitializeHtml(string openApiString)
        {
            var html = new StringBuilder()
                .Append(SwaggerConstants.DOCTYPEHtmln)
                .Append(SwaggerConstants.htmlLangenn)
                .Append(SwaggerConstants.headn)
                .Append(SwaggerConstants.metaCharsetutf8n)
                .Append(SwaggerConstants.metaNameviewportContentwidthDeviceWidthInitialScale1n)
                .Append(SwaggerConstants.metaNameDescriptionContentn)
                .Append(SwaggerConstants.linkRelstylesheethrefhttpsunpkg_swagger_ui_dist4_5_0_swagger_ui_cssn)
                .Append(SwaggerConstants.customCss)
                .Append(SwaggerConstants.headn1)
                .Append(SwaggerConstants.bodyn1)
                .Append(SwaggerConstants.divIdswagger_ui)
                .Append(SwaggerConstants.scriptSrc_swagger_ui_dist4_5_0_swagger_ui_bundle)
                .Append(SwaggerConstants.scriptSrc_swagger_ui_dist4_5_0_swagger_ui_standalone_preset)
                .Append(SwaggerConstants.scriptn1)
                .Append(SwaggerConstants.window_onloadn)
                .Append(SwaggerConstants.window_ui_swagger_ui_bundle)
                .Append(SwaggerConstants.swagger_spec).Append(openApiString).Append(",\n")
                .Append(SwaggerConstants.swagger_dom_id)
                .Append(SwaggerConstants.swagger_presets)
                .Append(SwaggerConstants.swagger_layout)
                .Append(SwaggerConstants.window_onload_closing)
                .Append(SwaggerConstants.scriptn2)
                .Append(SwaggerConstants.bodyn)
                .Append(SwaggerConstants.htmln);

            var filePath = Path.Combine(Path.GetTempPath(), $"SwaggerUI_{Guid.NewGuid():N}.html");
            File.WriteAllText(filePath, html.ToString());
            HomeUri = new Uri(filePath);
        }
    }
}
