/*
 * Writes the fixed sidebar of the mapping screen: a scrollable container with one non-draggable
 * item for the form's details, and a hidden status area. Nothing comes from a model. The title and
 * description are written as "..." under the ids form-v-title and form-v-description, with an edit
 * icon under edit-form-details, so real values must be set after render. The aside's data-content
 * value, inbox-aside, is the target named by the menu toggle in the mapping body.
 */
#pragma warning disable 1591

namespace NORRIRA.Forms.UI.Areas.Forms.Pages
{
    #line hidden
    using System.Linq;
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
#line (1,2)-(1,44) "/Areas/Forms/Pages/_MappingSideBar.cshtml"
using System.Security.Authentication;

#line default
#line hidden
#nullable disable
    // SHA-256 digests of this view and the shared imports, which the Razor runtime uses to detect
    // source changes.
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"1bf89fd3fbd0804fa6fbec43ab46a9f31408ac509f4c5225c25ad0836d2f90ca", @"/Areas/Forms/Pages/_MappingSideBar.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"1e297ac60adafa1d47e3ab6463682279bec84f5aa79894c609264266d06e3e3c", @"/Areas/_ViewImports.cshtml")]
    #nullable restore
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Areas/Forms/Pages/_MappingSideBar.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Areas_Forms_Pages__MappingSideBar : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Has no awaits and no branches, so every call writes the same markup; warning 1998 is
        /// suppressed around it for that reason.
        /// </summary>
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            // The details item sits inside page-container with the non-draggable class and
            // data-msg-id 1, both fixed here rather than taken from data.
            WriteLiteral(@"

<div class=""nk-ibx-aside"" data-content=""inbox-aside"" data-toggle-overlay=""true"" data-toggle-screen=""lg"">
   
    <div class=""nk-ibx-nav"" id=""dataItems"" data-simplebar>
        <div id=""page-container"">
            <div class=""nk-msg-item bg-light p-2 non-draggable"" data-msg-id=""1"">
            <div class=""nk-msg-media user-avatar"">
                <span><em class=""icon ni ni-layers-fill""></em></span>
            </div>
            <div class=""nk-msg-info"">
                <div class=""nk-msg-from"">
                    <div class=""nk-msg-sender"">
                        <div class=""name"">Form Details </div>
                        <div class=""lable-tag dot bg-blue""></div>
                    </div>
                    <div class=""nk-msg-meta"">
                        <div class=""attchment"" id=""edit-form-details""><em class=""icon ni ni-edit-alt""></em></div>
                    </div>
                </div>
                <div class=""nk-msg-context"">
       ");
            // The "..." placeholders stay until something replaces them. The status info block
            // below is marked hidden, and its strong element is written empty.
            WriteLiteral(@"             <div class=""nk-msg-text w-min-100"">
                        <h6 class=""title"" id=""form-v-title"">...</h6>
                        <p id=""form-v-description"">...</p>
                    </div>
                </div>
            </div>
        </div><!-- .nk-msg-item -->
        </div>
    </div>

    <div class=""nk-ibx-status"">
        <div class=""nk-ibx-status-info"" hidden>
            <em class=""icon ni ni-hard-drive""></em>
            <span><strong></strong></span>
        </div>
    </div><!-- .nk-ibx-status -->
</div><!-- .nk-ibx-aside -->");
        }
        #pragma warning restore 1998
        /// <summary>
        /// The framework sets these injected helpers when it activates the page; the private
        /// setters keep them fixed after that.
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
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<dynamic> Html { get; private set; }
    }
}
#pragma warning restore 1591
