/*
 * Chooses how one DataItem is shown by testing its runtime type. A FieldDataItem goes to
 * _FieldDataView and an ImageDataItem to _ImageDataView. A SectionDataItem writes its label as a
 * full-width heading and then renders each child with the same two tests. The checks run in that
 * order, so the first matching type wins, and a model that is none of the three yields only a
 * newline. The _DataView page calls this partial once per item and writes its output straight into
 * the page.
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
    using NORRIRA.Forms.Interface.Adapter.Models.DataView;
    using TagHelpers = global::Microsoft.AspNetCore.Mvc.TagHelpers;
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"2e3022cdc2289babe2e7deda2b7fe47b058471a94aba054f76ff3743098ef9e4", @"/Pages/Shared/_DataViewOchestrator.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Shared/_DataViewOchestrator.cshtml")]
    [System.Runtime.CompilerServices.CreateNewOnMetadataUpdate]
    #nullable restore
    internal sealed class Pages_Shared__DataViewOchestrator : Microsoft.AspNetCore.Mvc.Razor.RazorPage<NORRIRA.Forms.Interface.Adapter.Models.DataView.DataItem>
    #nullable disable
    {
        public override async System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral("\n");
#nullable restore
#line (2, 4) - (2, 47) 5 "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataViewOchestrator.cshtml"
// The 'as' casts yield null instead of throwing on a mismatch, and each null check moves on to the
// next branch. One result variable is shared by every branch and reused for each section child.
FieldDataItem item = Model as FieldDataItem;
Microsoft.AspNetCore.Html.IHtmlContent result;

#line default
#line hidden
#nullable disable

#nullable restore
#line (4, 4) - (7, 4) 5 "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataViewOchestrator.cshtml"
if (item != null)
{
    // This call is awaited, so the field markup is written before anything that follows it.
    result = await Html.PartialAsync("_FieldDataView", item);
    Write(result);
}


#line default
#line hidden
#nullable disable

#nullable restore
#line (8, 10) - (9, 2) 5 "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataViewOchestrator.cshtml"
else
{
    // This branch is reached only when the model is not a FieldDataItem.
    var imageItem = Model as ImageDataItem;
    if (imageItem != null)
    {

#line default
#line hidden
#nullable disable

#nullable restore
#line (11, 9) - (12, 9) 5 "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataViewOchestrator.cshtml"
        result = await Html.PartialAsync("_ImageDataView", imageItem);
        Write(result);

#line default
#line hidden
#nullable disable

#nullable restore
#line (12, 10) - (13, 2) 5 "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataViewOchestrator.cshtml"
    }
    else
    {
        // Sections are tried last. A section draws its own heading and then its children.
        var sectionItem = Model as SectionDataItem;
        if (sectionItem != null)
        {

#line default
#line hidden
#nullable disable
            // The heading sits in a col-12 column, so it spans the whole row that the item columns
            // share.
            WriteLiteral("    <div class=\"col-12\">\n        <h6 class=\"title h6\">");
#nullable restore
#line (19, 30) - (19, 47) "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataViewOchestrator.cshtml"
                       Write(sectionItem.Label);

#line default
#line hidden
#nullable disable
            WriteLiteral("</h6>\n    </div>\n");
#nullable restore
#line (21, 13) - (22, 17) 5 "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataViewOchestrator.cshtml"
            // Children are handled only one level deep. A child that is neither a field nor an
            // image writes nothing, and that includes a nested section.
            foreach (var childItem in sectionItem.Items)
            {
                // Children are tested in the same order as the top-level model: field first, then
                // image.
                var itemField = childItem as FieldDataItem;
                if (itemField != null)
                {

#line default
#line hidden
#nullable disable

#nullable restore
#line (24, 17) - (25, 17) 5 "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataViewOchestrator.cshtml"
                    result = await Html.PartialAsync("_FieldDataView", itemField);
                    Write(result);

#line default
#line hidden
#nullable disable

#nullable restore
#line (25, 18) - (26, 17) 5 "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataViewOchestrator.cshtml"
                }
                else
                {
                    var itemImage = childItem as ImageDataItem;
                    if (itemImage != null)
                    {

#line default
#line hidden
#nullable disable

#nullable restore
#line (28, 13) - (29, 21) 5 "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataViewOchestrator.cshtml"
                        // Image children use the same partial as a top-level image, so both render
                        // with the same markup.
                        result = await Html.PartialAsync("_ImageDataView", itemImage);
                        Write(result);

#line default
#line hidden
#nullable disable

#nullable restore
#line (29, 22) - (30, 17) 5 "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataViewOchestrator.cshtml"
                    }
                }
            }

#line default
#line hidden
#nullable disable

#nullable restore
#line (32, 10) - (36, 2) 5 "C:\Users\devuser\Source\Repos\Temporary_Projects\NORRIRA.Forms\NORRIRA.Forms.UI\Pages\Shared\_DataViewOchestrator.cshtml"
        }
    }
}

#line default
#line hidden
#nullable disable
        }
        #pragma warning restore 1998
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<NORRIRA.Forms.Interface.Adapter.Models.DataView.DataItem> Html { get; private set; }
    }
}
#pragma warning restore 1591
