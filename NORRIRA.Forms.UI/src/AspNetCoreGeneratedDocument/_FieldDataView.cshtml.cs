/*
 * Writes one FieldDataItem as a responsive column with a small label above its value. The column
 * is sized for three per row on large screens, two on medium and one on small. The
 * _DataViewOchestrator partial sends it both top-level fields and fields found inside a section.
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
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"f8aac0370d7990f20c930b1f96b369a90337c579e779192822a4784be2129640", @"/Pages/Shared/_FieldDataView.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Shared/_FieldDataView.cshtml")]
    [System.Runtime.CompilerServices.CreateNewOnMetadataUpdate]
    #nullable restore
    internal sealed class Pages_Shared__FieldDataView : Microsoft.AspNetCore.Mvc.Razor.RazorPage<NORRIRA.Forms.Interface.Adapter.Models.DataView.FieldDataItem>
    #nullable disable
    {
        public override async System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral("\n<div class=\"col-xl-4 col-lg-4 col-md-6 col-sm-12 col-xs-12\">\n    <span class=\"sub-text\">");
#nullable restore
#line (3, 27) - (3, 37) "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_FieldDataView.cshtml"
   // Write HTML-encodes the label, so any markup in it shows as text.
   Write(Model.Label);

#line default
#line hidden
#nullable disable
            WriteLiteral("</span>\n    <span class=\"caption-text text-break\">");
#nullable restore
#line (4, 46) - (4, 59) "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_FieldDataView.cshtml"
                                      // The value is encoded the same way. The text-break class
                                      // lets long values wrap instead of widening the column.
                                      Write(Model.Value);

#line default
#line hidden
#nullable disable
            WriteLiteral("</span>\n</div>");
        }
        #pragma warning restore 1998
        /// <summary>
        /// The view engine fills these properties; this view reads only Model.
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
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<NORRIRA.Forms.Interface.Adapter.Models.DataView.FieldDataItem> Html { get; private set; }
    }
}
#pragma warning restore 1591
