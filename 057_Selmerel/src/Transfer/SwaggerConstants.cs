/*
 * Holds string constants for swagger settings, plus the fragments of an HTML page that loads
 * Swagger UI from unpkg and renders a spec inside the #swagger-ui element.
 */
namespace Selmerel.Transfer
{
	public class SwaggerConstants
	{
		public const string Swagger = nameof(Swagger);
		public const string SwaggerOptions = nameof(SwaggerOptions);
		public const string Slash = "/";
		/// <summary>
		/// Dash holds an underscore, which the dev-portal originator replaces with spaces in
		/// resource names.
		/// </summary>
		public const string Dash = "_";
		
		/// <summary>
		/// Joined in declaration order these fragments form the page. swagger_spec has no value or
		/// line break, so the spec JSON and a trailing comma have to be inserted right after it.
		/// </summary>
		public const string DOCTYPEHtmln = "<!DOCTYPE html>\n";
		public const string htmlLangenn = "<html lang='en'>\n";
		public const string headn = "<head>\n";
		public const string metaCharsetutf8n = "<meta charset='utf - 8'>\n";
		public const string metaNameviewportContentwidthDeviceWidthInitialScale1n = "<meta name='viewport' content='width = device - width, initial - scale = 1'>\n";
		public const string metaNameDescriptionContentn = " <meta name='description' content='SwaggerUI' />\n";
		/// <summary>
		/// The stylesheet here and the two scripts below all come from the same swagger-ui-dist
		/// release, which keeps the CSS and the JavaScript in step.
		/// </summary>
		public const string linkRelstylesheethrefhttpsunpkg_swagger_ui_dist4_5_0_swagger_ui_cssn = "<link rel='stylesheet' href='https://unpkg.com/swagger-ui-dist@4.5.0/swagger-ui.css'>\n";
		public const string customCss = "<style> #swagger-ui { max-height: 800px; max-width: 100%; overflow: auto; } </style>\n";
		public const string headn1 = "</head>\n";
		public const string bodyn1 = "<body style='background: #f0f0f0;'>\n";
		public const string divIdswagger_ui = " <div id='swagger-ui'></div>\n";
		public const string scriptSrc_swagger_ui_dist4_5_0_swagger_ui_bundle = "<script src='https://unpkg.com/swagger-ui-dist@4.5.0/swagger-ui-bundle.js' crossorigin></script>\n";
		public const string scriptSrc_swagger_ui_dist4_5_0_swagger_ui_standalone_preset = "<script src='https://unpkg.com/swagger-ui-dist@4.5.0/swagger-ui-standalone-preset.js' crossorigin></script>\n";
		public const string scriptn1 = "<script>\n";
		public const string window_onloadn = "window.onload = () => {\n";
		/// <summary>
		/// Opens the SwaggerUIBundle options object. The spec, dom_id, presets and layout fragments
		/// fill it, and window_onload_closing closes it.
		/// </summary>
		public const string window_ui_swagger_ui_bundle = "window.ui = SwaggerUIBundle({\n";
		public const string swagger_spec = "spec:";
		public const string swagger_dom_id = "dom_id: '#swagger-ui',\n";
		/// <summary>
		/// Some fragments use \r\n and others \n; browsers accept both in HTML and script.
		/// </summary>
		public const string swagger_presets = "presets: [\r\nSwaggerUIBundle.presets.apis,\r\nSwaggerUIStandalonePreset\r\n],\n";
		public const string swagger_layout = "layout: 'StandaloneLayout',\n";
		/// <summary>
		/// Closes the SwaggerUIBundle options object and the onload arrow function.
		/// </summary>
		public const string window_onload_closing = "});\r\n        };\r\n";
		public const string scriptn2 = "</script>\n";
		public const string bodyn = "</body>\n";
		public const string htmln = "</html>\n";
		public const string Functions = "Function";
		public const string Deployed = nameof(Deployed);
		public const string Capi = nameof(Capi);
	}
}
