/*
 * Renders a collected-data panel for a FormViewData model as HTML: a tab strip with one link per
 * page, then one pane per page holding that page's items. Both loops walk Model.Pages in the same
 * order and each keeps its own zero-based counter, so the n-th link's href and the n-th pane's id
 * carry the same number. Each item inside a pane goes to the _DataViewOchestrator partial, which
 * picks a layout from the item's type, and the HTML it returns is written as it is. FetchData in
 * FormDataServiceApi renders this view by default and returns the markup inside a JSON reply.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Razor;
    using Microsoft.AspNetCore.Razor.Runtime.TagHelpers;
    using TagHelpers = global::Microsoft.AspNetCore.Mvc.TagHelpers;
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"548819728315aad927637b55ddb987181005f2336961650951bda909488710d0", @"/Pages/Shared/_DataView.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Shared/_DataView.cshtml")]
    [System.Runtime.CompilerServices.CreateNewOnMetadataUpdate]
    #nullable restore
    internal sealed class Pages_Shared__DataView : Microsoft.AspNetCore.Mvc.Razor.RazorPage<NORRIRA.Forms.Interface.Adapter.Models.DataView.FormViewData>
    #nullable disable
    {
        public override async System.Threading.Tasks.Task ExecuteAsync()
        {
            // These counters supply the link targets and the pane ids. Both start at 0 and go up
            // by one per page, so they stay equal at matching positions. Example: with three pages
            // the links point to #tabItem-0, #tabItem-1 and #tabItem-2, and the panes carry the
            // same three ids.
            int sectionId = 0;
            int contentCount = 0;


            WriteLiteral(@"
<div class=""nk-modal-head mb-3 mb-sm-5"">
    <h4 class=""nk-modal-title title"">Collected Data <small class=""text-primary"">Testing</small></h4>
</div>
<div class=""nk-tnx-details"">

    <ul class=""nav nav-tabs""");
            // The value count is zero, so the prefix ' hidden="' is written at once and the
            // closing quote follows. The list therefore always gets an empty hidden attribute, and
            // in HTML that attribute hides the element.
            BeginWriteAttribute("hidden", " hidden=\"", 326, "\"", 335, 0);
            EndWriteAttribute();
            WriteLiteral(">\n");
#nullable restore
#line (13, 9) - (18, 9) 12 "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataView.cshtml"
             // The first pass over the pages builds the tab links. An empty Pages yields an empty
             // list.
             foreach (var item in Model.Pages)
            {

#line default
#line hidden
#nullable disable
            WriteLiteral("            <li class=\"nav-item\">\n                <a class=\"nav-link active\" data-bs-toggle=\"tab\"");
            // The href has two parts: the literal '#tabItem-' and the current sectionId, so page 0
            // links to '#tabItem-0'.
            BeginWriteAttribute("href", " href=\"", 559, "\"", 584, 2);
            WriteAttributeValue("", 566, "#tabItem-", 566, 9, true);
#nullable restore
#line (15, 122) - (15, 131) 12 "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataView.cshtml"
WriteAttributeValue("", 575, sectionId, 575, 9, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">");
#nullable restore
#line (15, 133) - (15, 143) "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataView.cshtml"
           // The label passes through Write, which HTML-encodes strings.
           Write(item.Label);

#line default
#line hidden
#nullable disable
            WriteLiteral("</a>\n            </li>\n");
#nullable restore
#line (17, 13) - (17, 20) "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataView.cshtml"
  // This counter moves on only after the link is written, so the first page uses 0.
  sectionId++;

#line default
#line hidden
#nullable disable
#nullable restore
#line (18, 13) - (18, 20) 12 "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataView.cshtml"
}

#line default
#line hidden
#nullable disable
            WriteLiteral("    </ul>\n\n    <div class=\"tab-content\">\n");
#nullable restore
#line (23, 9) - (43, 9) 12 "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataView.cshtml"
             // The second pass walks the same pages in the same order as the links and builds the
             // panes.
             foreach (var item in Model.Pages)
            {

#line default
#line hidden
#nullable disable
            WriteLiteral("            <div class=\"tab-pane active\"");
            // The id joins 'tabItem-' with contentCount, which matches the href the first loop
            // gave the link at the same position.
            BeginWriteAttribute("id", " id=\"", 796, "\"", 822, 2);
            WriteAttributeValue("", 801, "tabItem-", 801, 8, true);
#nullable restore
#line (25, 128) - (25, 142) 12 "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataView.cshtml"
WriteAttributeValue("", 809, contentCount, 809, 13, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\n                <div class=\"nk-modal-head mt-sm-5 mt-4 mb-4\">\n                    <h5 class=\"title h5\">");
#nullable restore
#line (27, 42) - (27, 52) "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataView.cshtml"
                                    Write(item.Label);

#line default
#line hidden
#nullable disable
            WriteLiteral(@"</h5>
                </div>

                <div class=""row gy-3"">
");
#nullable restore
#line (30, 17) - (33, 17) 12 "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataView.cshtml"
                     // Each data item of the page is rendered in turn inside the row.
                     foreach (var itemData in item.Items)
                    {

#line default
#line hidden
#nullable disable
#nullable restore
#line (32, 45) - (32, 116) "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataView.cshtml"
                        // The item goes to _DataViewOchestrator, which chooses a field, image or
                        // section layout from its runtime type. The call is awaited, so the output
                        // stays in item order.
                        var result = await Html.PartialAsync("_DataViewOchestrator", itemData);

#line default
#line hidden
#nullable disable
#nullable restore
#line (32, 119) - (32, 127) "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataView.cshtml"
                   // The result is HTML content, so Write emits it without encoding it again.
                   Write(result);

#line default
#line hidden
#nullable disable
#nullable restore
#line (33, 21) - (33, 28) "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataView.cshtml"
                    }

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                </div>

            </div>
");
#nullable restore
#line (38, 13) - (38, 33) "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataView.cshtml"
              // This counter is incremented only after the pane is complete, mirroring where
              // sectionId moves in the first loop.
              contentCount++;

#line default
#line hidden
#nullable disable
#nullable restore
#line (39, 13) - (39, 20) 12 "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataView.cshtml"
            }

#line default
#line hidden
#nullable disable
            WriteLiteral("    </div>\n</div>");
        }
        #pragma warning restore 1998
        /// <summary>
        /// The view engine fills these properties before ExecuteAsync runs; this view uses only
        /// Html.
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
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<NORRIRA.Forms.Interface.Adapter.Models.DataView.FormViewData> Html { get; private set; }
    }
}
#pragma warning restore 1591
