/*
 * Writes fixed markup for the body of the field-mapping screen and uses no model data. The markup
 * holds a toolbar, page navigation buttons, a search panel and a drop area. ExecuteAsync is a
 * straight run of WriteLiteral calls, so the output is the same on every render. Elements carry
 * ids such as mapping-save, form-element-select, prev-page, next-page and add-page. The
 * form-element-select list and the fields-container block are written empty, so anything shown in
 * them must be added after the page reaches the browser.
 */
#pragma warning disable 1591

namespace NORRIRA.Forms.UI.Areas.Forms.Pages
{
    #line hidden
    using System.Text.Encodings.Web;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Hosting;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Http.Features;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Razor.Hosting;
    using Microsoft.AspNetCore.Razor.Runtime.TagHelpers;
#nullable restore
#line (1,2)-(2,42) "/Areas/Forms/Pages/_MappingBody.cshtml"
using System.Security.Claims;

#line default
#line hidden
#nullable disable
    // SHA-256 digests of this view and the shared imports, which the Razor runtime compares to
    // notice source changes.
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"1a3fdd3d6c6e01d0a4928c6f801f66028749ea2702637d9086ff339d7ff94e06", @"/Areas/Forms/Pages/_MappingBody.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"1e297ac60adafa1d47e3ab6463682279bec84f5aa79894c609264266d06e3e3c", @"/Areas/_ViewImports.cshtml")]
    #nullable restore
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Areas/Forms/Pages/_MappingBody.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Areas_Forms_Pages__MappingBody : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Declared async but awaits nothing, which is why warning 1998 is turned off around it; it
        /// completes as soon as the last literal is written.
        /// </summary>
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            // Two newlines written before the markup; they are output directly before the next
            // literal.
            WriteLiteral("\n\n");
            // The undo and trash buttons are rendered with hidden, while mapping-save stays
            // visible. This leaves save and the element dropdown as the only visible head actions.
            WriteLiteral(@"

<div class=""nk-ibx-head"">
    <div class=""nk-ibx-head-actions"">
        <div class=""nk-ibx-head-check"">
           
        </div>
        <ul class=""nk-ibx-head-tools g-1"">
            <li hidden>
                <a href=""#"" class=""btn btn-icon btn-trigger"">
                    <em class=""icon ni ni-undo""></em>
                </a>
            </li>
            <li class=""d-sm-block"">
                <a href=""#"" class=""btn btn-icon btn-trigger"" id=""mapping-save"">
                    <em class=""icon ni ni-upload""></em>
                </a>
            </li>
            <li class=""d-none d-sm-block"" hidden>
                <a href=""#"" class=""btn btn-icon btn-trigger"">
                    <em class=""icon ni ni-trash""></em>
                </a>
            </li>
            <li>
                <div class=""dropdown"">
                    <a href=""#"" class=""dropdown-toggle btn btn-icon btn-trigger"" data-bs-toggle=""dropdown"">
                       ");
            // Continues the dropdown toggle anchor, mid-whitespace, from the previous literal. The
            // split only breaks up a long string and does not change the output.
            WriteLiteral(@" <em class=""icon ni ni-chevrons-down""></em>
                    </a>
                    <div class=""dropdown-menu"">
                        <ul class=""link-list-opt no-bdr"" id=""form-element-select"">
                         
                        </ul>
                    </div>
                </div>
            </li>
        </ul>
    </div>
    <div>
        <ul class=""nk-ibx-head-tools g-1"">
            <li>
                <a href=""#"" id=""prev-page"" class=""btn btn-trigger btn-icon btn-tooltip"" title=""Prev Page"">
                    <em class=""icon ni ni-arrow-left""></em>
                </a>
            </li>
            <li>
                <a href=""#"" id=""next-page"" class=""btn btn-trigger btn-icon btn-tooltip"" title=""Next Page"">
                    <em class=""icon ni ni-arrow-right""></em>
                </a>
            </li>
            <li>
                <a href=""#"" id=""add-page"" class=""btn btn-trigger btn-icon btn-tooltip"" title=""Add Page"">
                    <em class=""icon ni ni-plus""></em>
                </a>
            </li>
            <li hidden>
   ");
            // Resumes inside the hidden list item opened at the end of the previous literal, so
            // its search toggle is hidden along with it. The menu button is shown only below the
            // lg breakpoint and targets inbox-aside, the data-content value of the mapping
            // sidebar.
            WriteLiteral(@"             <a href=""#"" class=""btn btn-trigger btn-icon search-toggle toggle-search"" data-target=""search"">
                    <em class=""icon ni ni-search""></em>
                </a>
            </li>
            <li class=""me-n1 d-lg-none"">
                <a href=""#"" class=""btn btn-trigger btn-icon toggle"" data-target=""inbox-aside"">
                    <em class=""icon ni ni-menu-alt-r""></em>
                </a>
            </li>
        </ul>
    </div>
    <div class=""search-wrap"" data-search=""search"">
        <div class=""search-content"">
            <a href=""#"" class=""search-back btn btn-icon toggle-search"" data-target=""search"">
                <em class=""icon ni ni-arrow-left""></em>
            </a>
            <input type=""text"" class=""form-control border-transparent form-focus-none"" placeholder=""Search by user or message"">
            <button class=""search-submit btn btn-icon"">
                <em class=""icon ni ni-search""></em>
            </button>
        </div>
    </div><!-- .search-wrap -->
");
            // Closes the head and writes the list area, marked dropzone with data-simplebar. Its
            // fields-container is empty, so field content has to be inserted after render.
            WriteLiteral("</div><!-- .nk-ibx-head -->\n<div class=\"nk-ibx-list dropzone overflow-initial\"  data-simplebar>\n    <div class=\"fields-container\">\n       \n    </div>\n</div><!-- .nk-ibx-list -->");
        }
        #pragma warning restore 1998
        /// <summary>
        /// The framework sets these injected helpers when it activates the page.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        /// <summary>
        /// Html is typed dynamic because the view declares no model of its own.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<dynamic> Html { get; private set; }
    }
}
#pragma warning restore 1591
