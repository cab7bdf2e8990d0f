/*
 * Renders one form as a card from a FormResponseDto. ExecuteAsync writes fixed markup through
 * WriteLiteral and inserts the model's Version, Name, Description and Id through Write, which
 * HTML-encodes each value. Values appear in the same order as they do in the card. The Id goes
 * into the data-id attribute of an Edit link that opens #changePlanModal, and it is the only place
 * the card shows which form it stands for. The list page renders this card once per item, passing
 * that item as the model, and the framework fills the RazorInject properties before ExecuteAsync
 * runs.
 */
#pragma warning disable 1591

namespace NORRIRA.Forms.UI.Areas.Forms.Pages
{
    #line hidden
    using System;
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
    using LANBERO.Shared.Models;
    using LANBERO.UI.Common;
    using NORRIRA.Forms.Shared.Enums;
#nullable restore
#line (1,2)-(3,1) "/Areas/_ViewImports.cshtml"
using NORRIRA.Forms.Shared.Enums;

#line default
#line hidden
#nullable disable
#nullable restore
#line (1,2)-(3,1) "/Areas/_ViewImports.cshtml"
using LANBERO.Shared.Models;

#line default
#line hidden
#nullable disable
#nullable restore
#line (1,2)-(3,1) "/Areas/_ViewImports.cshtml"
using LANBERO.UI.Common;

#line default
#line hidden
#nullable disable
    // Each attribute pairs a SHA-256 digest with the view path it belongs to, so the Razor runtime
    // can compare them with the current files and notice when this view or its _ViewImports has
    // changed.
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"68e3ee755c1c6719966ff989918bcaf3d013eb714f4dee0c38df83e63a22e9df", @"/Areas/Forms/Pages/_FormCard.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"1e297ac60adafa1d47e3ab6463682279bec84f5aa79894c609264266d06e3e3c", @"/Areas/_ViewImports.cshtml")]
    #nullable restore
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Areas/Forms/Pages/_FormCard.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Areas_Forms_Pages__FormCard : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO.FormResponseDto>
    {
        #line hidden
        /// <summary>
        /// Writes the card in one pass with no branches or loops. A null Model throws at the first
        /// model access, after the opening markup has been written but before any model value.
        /// </summary>
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line (1,2)-(2,1) "/Areas/Forms/Pages/_FormCard.cshtml"

#line default
#line hidden
#nullable disable
            WriteLiteral(@"

        <div class=""col-md-6 col-lg-4 "">
            <div class=""card card-bordered h-100"">
                <div class=""nk-wgw position-relative"">
                    <div class=""nk-wgw-inner"">
                        <a class=""nk-wgw-name"">
                            <div class=""nk-wgw-icon"">
                                <em class=""icon ni ni-layers-fill""></em>
                            </div>
                            <h5 class=""nk-wgw-title title"">");
#nullable restore
#line (11,60)-(11,75) "/Areas/Forms/Pages/_FormCard.cshtml"
            // Version fills the h5 title, so the card's heading is the version and the name
            // appears in the larger amount text below it.
            Write(Model.Version);

#line default
#line hidden
#nullable disable
            // Closes the title and opens the amount block for the name; each literal must end
            // exactly where the next Write belongs, or the value lands outside its element.
            WriteLiteral(@"</h5>
                        </a>
                        <div class=""nk-wgw-balance"">
                            <div class=""amount"">");
#nullable restore
#line (13,50)-(13,71) "/Areas/Forms/Pages/_FormCard.cshtml"
            // Name and Description are the members FormResponseDto inherits from FormRequestDto.
            Write(Model.Name);

#line default
#line hidden
#nullable disable
            // A regular string rather than a verbatim one, so "\n" is a real newline and quotes
            // are escaped with backslashes instead of doubled.
            WriteLiteral("</div>\n                            <div class=\"amount-sm\">");
#nullable restore
#line (14,52)-(14,83) "/Areas/Forms/Pages/_FormCard.cshtml"
            // Description goes in the smaller amount-sm line under the name; a null value writes
            // nothing and leaves the div empty.
            Write(Model.Description);

#line default
#line hidden
#nullable disable
            // This literal ends inside an open data-id quote, so the Id written next becomes the
            // attribute's value and the following literal closes the quote.
            WriteLiteral(@"</div>
                        </div>
                    </div>
                    <div class=""nk-wgw-actions w-100"">
                        <ul>
                            <li>
                                <a href=""#changePlanModal"" data-id=""");
#nullable restore
#line (18,71)-(18,82) "/Areas/Forms/Pages/_FormCard.cshtml"
                                          // The Id is encoded like the other values, so quote
                                          // characters in it cannot end the data-id attribute
                                          // early.
                                          Write(Model.Id);

#line default
#line hidden
#nullable disable
            // Closes the data-id quote and writes the modal toggle, the Delete action and the
            // start of the dropdown menu, none of which carries model data.
            WriteLiteral(@""" data-bs-toggle=""modal"">
                                    <em class=""icon ni ni-arrow-up-right""></em> <span>Edit</span>
                                </a>
                            </li>
                            <li>
                                <a href=""#"">
                                    <em class=""icon ni ni-arrow-to-right""></em><span>Delete</span>
                                </a>
                            </li>
                        </ul>
                    </div>
                    <div class=""nk-wgw-more dropdown"">
                        <a href=""#"" class=""btn btn-icon btn-trigger"" data-bs-toggle=""dropdown"">
                            <em class=""icon ni ni-more-h""></em>
                        </a>
                        <div class=""dropdown-menu dropdown-menu-xs dropdown-menu-end"">
                            <ul class=""link-list-plain sm"">
                                <li>
                                    <a href=""#"">Details</a>
                                </li");
            // Continues the previous literal, which stopped mid-tag at "</li"; this ">" completes
            // that closing tag, so the two writes must stay adjacent and in this order.
            WriteLiteral(@">
                                <li>
                                    <a href=""#"">Edit</a>
                                </li>
                                <li>
                                    <a href=""#"">Delete</a>
                                </li>
                                <li>
                                    <a href=""#"">Make Default</a>
                                </li>
                            </ul>
                        </div>
                    </div>
                </div>
            </div><!-- .card -->
        </div><!-- .col -->");
        }
        /// <summary>
        /// The framework sets these injected helpers when it activates the page, and the private
        /// setters stop other code from replacing them.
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
        /// Html is typed to the card's model, so helper expressions see FormResponseDto members.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO.FormResponseDto> Html { get; private set; }
    }
}
#pragma warning restore 1591
