/*
 * Writes one ImageDataItem as a column with its label above an image, using the same column sizes
 * as the field view. The image is not embedded in the page. Its src points at the
 * /api/form-data-service/image route that FormDataServiceApi maps, which asks the backend for the
 * file and sends the bytes back. Each image therefore costs the browser one extra request.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Razor;
    using Microsoft.AspNetCore.Razor.Runtime.TagHelpers;
    using TagHelpers = global::Microsoft.AspNetCore.Mvc.TagHelpers;
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"a304675f208901f71e36cf7438bb017dcfeb5441f81a35b328e6a7ff347dafa4", @"/Pages/Shared/_ImageDataView.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Shared/_ImageDataView.cshtml")]
    [System.Runtime.CompilerServices.CreateNewOnMetadataUpdate]
    #nullable restore
    internal sealed class Pages_Shared__ImageDataView : Microsoft.AspNetCore.Mvc.Razor.RazorPage<NORRIRA.Forms.Interface.Adapter.Models.DataView.ImageDataItem>
    #nullable disable
    {
        public override async System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral("\n<div class=\"col-xl-4 col-lg-4 col-md-6 col-sm-12 col-xs-12\">\n    <span class=\"sub-text\">");
#nullable restore
#line (3, 27) - (3, 37) "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_ImageDataView.cshtml"
   // The label is HTML-encoded by Write.
   Write(Model.Label);

#line default
#line hidden
#nullable disable
            WriteLiteral("</span>\n    <div class=\"custom-control image-control\">\n        <label class=\"custom-control-label\">\n            <img");
            // Two values make up src: the fixed route with its fileName query key, then Model.Url.
            // Example: a Url of 'scan.png' gives the src
            // '/api/form-data-service/image?fileName=scan.png'.
            BeginWriteAttribute("src", " src=\"", 283, "\"", 337, 2);
            WriteAttributeValue("", 289, "/api/form-data-service/image?fileName=", 289, 38, true);
#nullable restore
#line (7, 66) - (7, 75) "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_ImageDataView.cshtml"
// The value is passed as non-literal, so it is HTML-encoded before it is written into the
// attribute.
WriteAttributeValue("", 327, Model.Url, 327, 10, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("/>\n        </label>\n    </div>\n</div>");
        }
        #pragma warning restore 1998
        /// <summary>
        /// The view engine sets these properties; this view does not use them.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<NORRIRA.Forms.Interface.Adapter.Models.DataView.ImageDataItem> Html { get; private set; }
    }
}
#pragma warning restore 1591
