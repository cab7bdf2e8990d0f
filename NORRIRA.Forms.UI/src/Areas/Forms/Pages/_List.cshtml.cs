/*
 * Renders a paginated list of forms as either an empty state or two views of the same items. When
 * the model, its Items or its item count is null or zero, it renders only the "_NoContent" partial
 * with a null model. Otherwise it writes a table of rows, one per item, inside a container marked
 * hidden. It then writes a grid in which each item is passed to the _FormCard partial, followed by
 * a fixed "Add New Form" card. Each partial follows one pattern: the scope manager begins a
 * context, a new PartialTagHelper gets a Name and Model, the runner executes it, its output is
 * written and the scope is ended.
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
    // SHA-256 digests of the list view and its imports, which the Razor runtime uses to tell
    // whether either source file has changed.
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"ae8aea51aa074b1a006b83dc5d0245041e6d27de4595e7b1048114b07fe8d515", @"/Areas/Forms/Pages/_List.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"1e297ac60adafa1d47e3ab6463682279bec84f5aa79894c609264266d06e3e3c", @"/Areas/_ViewImports.cshtml")]
    #nullable restore
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Areas/Forms/Pages/_List.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Areas_Forms_Pages__List : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<LANBERO.Shared.Models.PaginatedList<NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO.FormResponseDto>>
    {
        /// <summary>
        /// Static because the partial name never changes. The Name given to the tag helper is read
        /// back from this attribute's Value, so the recorded attribute and the name used for lookup
        /// are the same string.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_NoContent", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Full path of the card view used for every item in the grid, so lookup goes to that exact
        /// file instead of searching by a short name.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "/Areas/Forms/Pages/_FormCard.cshtml", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        #line hidden
        /// <summary>
        /// Holds the context of the partial being rendered now. Each Begin replaces it and each End
        /// hands back the enclosing one, so it is only meaningful between a Begin and its matching
        /// End.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        /// <summary>
        /// One runner per page instance, reused for the empty-state partial and for every card.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        /// <summary>
        /// Stays null until the first partial is rendered, so a render that never reaches a partial
        /// never builds a scope manager.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        /// <summary>
        /// Creates the scope manager on first read and returns that same instance on later reads.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
        {
            get
            {
                if (__backed__tagHelperScopeManager == null)
                {
                    // The manager gets the page's own StartTagHelperWritingScope and
                    // EndTagHelperWritingScope, so a tag helper's child content can be buffered
                    // apart from the page output.
                    __backed__tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }
        /// <summary>
        /// Reassigned before every partial, so it only refers to the helper of the partial being
        /// rendered at that moment.
        /// </summary>
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper;
        #pragma warning disable 1998
        /// <summary>
        /// Picks the empty or populated branch from the model, then writes markup and awaits each
        /// partial in turn. Partials render one after another, because each await finishes before
        /// the next Begin.
        /// </summary>
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line (1,2)-(7,1) "/Areas/Forms/Pages/_List.cshtml"

#line default
#line hidden
#nullable disable
            WriteLiteral("\n\n");
#nullable restore
#line (9,2)-(15,1) "/Areas/Forms/Pages/_List.cshtml"
// The checks short-circuit from left to right, so a null list or null Items takes the empty branch
// instead of throwing. For example, Items with 3 entries skips this branch, while Items with 0
// entries renders only _NoContent.
if (Model == null || Model.Items == null || Model.Items.Count == 0)
{

#line default
#line hidden
#nullable disable
            WriteLiteral("    ");
            // Opens a self-closing partial element. The string identifies this tag-helper call,
            // and the empty lambda is its child content, which is empty because the element has no
            // body.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "ae8aea51aa074b1a006b83dc5d0245041e6d27de4595e7b1048114b07fe8d5155542", async() => {
            }
            );
            // A new helper is created for each render, so no Name or Model from an earlier call
            // carries over.
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
#nullable restore
#line (17,26)-(17,39) "/Areas/Forms/Pages/_List.cshtml"
// The view engine finds the partial by the short name "_NoContent" rather than by a full path.
__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_0.Value;

#line default
#line hidden
#nullable disable
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
#nullable restore
#line (17,53)-(17,64) "/Areas/Forms/Pages/_List.cshtml"
// Assigning Model, even to null, makes the partial tag helper use this value instead of passing on
// the page's list, so _NoContent receives a null model.
__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Model = null;

#line default
#line hidden
#nullable disable
            // Records the model as an attribute of the element in the context, next to the name
            // attribute added above.
            __tagHelperExecutionContext.AddTagHelperAttribute("model", __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Model, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            // Runs the partial tag helper, which renders the named view into the context's output.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            // The element's own child content, which is empty here, is filled in only when the
            // helper left the content untouched, so the helper's output is never overwritten.
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            // Writes the rendered partial into the page at this point, between the surrounding
            // literals.
            Write(__tagHelperExecutionContext.Output);
            // Closes the scope opened by Begin. The field now refers to the enclosing context, or
            // to none at the top level.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\n");
#nullable restore
#line (18,8)-(29,1) "/Areas/Forms/Pages/_List.cshtml"
}
else
{

#line default
#line hidden
#nullable disable
            // The whole table is written with the hidden attribute, so its rows are in the page
            // but are not displayed unless that attribute is removed.
            WriteLiteral(@"    <div class=""nk-tb-list nk-tb-ulist"" hidden>
        <div class=""nk-tb-item nk-tb-head"">
            <div class=""nk-tb-col"">
                <span class=""sub-text"">Details</span>
            </div>
            <div class=""nk-tb-col tb-col-sm"">
                <span class=""sub-text"">Description</span>
            </div>
            <div class=""nk-tb-col tb-col-sm"">
                <span class=""sub-text"">Has Default</span>
            </div>
            <div class=""nk-tb-col tb-col-md"">
                <span class=""sub-text"">Status</span>
            </div>
            <div class=""nk-tb-col nk-tb-col-tools text-end"">
            </div>
        </div><!-- .nk-tb-item -->

");
#nullable restore
#line (49,14)-(128,10) "/Areas/Forms/Pages/_List.cshtml"
        // The first of two passes over the same Items. This pass builds the table rows and the
        // pass below builds the cards, so every item appears in both.
        foreach (var item in Model.Items)
        {

#line default
#line hidden
#nullable disable
            WriteLiteral("            <div class=\"nk-tb-item\">\n                <div class=\"nk-tb-col\">\n                    <a href=\"#\">\n                        <div class=\"user-card\">\n\n                            <div class=\"user-info\">\n                                <span class=\"tb-lead\">\n                                    ");
#nullable restore
#line (56,37)-(56,56) "/Areas/Forms/Pages/_List.cshtml"
                               // Name and Version go into the lead cell. Null values write
                               // nothing, but the surrounding spans are still written.
                               Write(item.Name);

#line default
#line hidden
#nullable disable
            WriteLiteral(" <span class=\"dot dot-success d-md-none ms-1\"></span>\n                                </span>\n                                <span>");
#nullable restore
#line (58,40)-(58,52) "/Areas/Forms/Pages/_List.cshtml"
                                 Write(item.Version);

#line default
#line hidden
#nullable disable
            WriteLiteral(@"</span>
                            </div>
                        </div>
                    </a>
                </div>
                <div class=""nk-tb-col tb-col-sm"">

                    <span>");
#nullable restore
#line (65,27)-(65,50) "/Areas/Forms/Pages/_List.cshtml"
                     Write(item.Description);

#line default
#line hidden
#nullable disable
            WriteLiteral(@"</span>
                </div>

                <div class=""nk-tb-col tb-col-sm"">
                    <ul class=""list-status"">
                        <li>
                            <em");
            // Opens the class attribute. The final 4 is the number of value parts that follow, and
            // every part after the first has a leading space, giving class="icon <status class> ni
            // <status icon>". The other numbers are positions in the view source.
            BeginWriteAttribute("class", " class=\"", 1841, "\"", 1923, 4);
            WriteAttributeValue("", 1849, "icon", 1849, 4, true);
            // The argument is the constant false, so the Has Default cell gets the same class and
            // icon for every row, whatever the item holds.
            WriteAttributeValue(" ", 1853, 
#nullable restore
#line (70,44)-(70,84) "/Areas/Forms/Pages/_List.cshtml"
ViewHelper.GetStatusClass(false)

#line default
#line hidden
#nullable disable
            , 1854, 33, false);
            WriteAttributeValue(" ", 1887, "ni", 1888, 3, true);
            WriteAttributeValue(" ", 1890, 
#nullable restore
#line (70,105)-(70,143) "/Areas/Forms/Pages/_List.cshtml"
ViewHelper.GetStatusIcon(false)

#line default
#line hidden
#nullable disable
            , 1891, 32, false);
            // Closes the class attribute after all four parts have been written.
            EndWriteAttribute();
            WriteLiteral(@"></em>
                        </li>
                    </ul>
                </div>
                <div class=""nk-tb-col tb-col-md"">
                    <span");
            // Two parts here, "tb-status" and the status class, so the result is class="tb-status
            // <class>".
            BeginWriteAttribute("class", " class=\"", 2085, "\"", 2135, 2);
            WriteAttributeValue("", 2093, "tb-status", 2093, 9, true);
            // The constant true matches the fixed "Active" text, so every row's Status cell reads
            // Active with the same class.
            WriteAttributeValue(" ", 2102, 
#nullable restore
#line (74,58)-(74,93) "/Areas/Forms/Pages/_List.cshtml"
ViewHelper.GetStatusClass(true)

#line default
#line hidden
#nullable disable
            , 2103, 32, false);
            EndWriteAttribute();
            // A regular string with \n escapes. It ends inside the data-id quote, so the Id
            // written next becomes the attribute's value.
            WriteLiteral(">Active</span>\n                </div>\n                <div class=\"nk-tb-col nk-tb-col-tools\">\n                    <ul class=\"nk-tb-actions gx-1\">\n                        <li class=\"nk-tb-action-hidden\">\n                            <a href=\"#changePlanModal\" data-id=\"");
#nullable restore
#line (78,65)-(78,83) "/Areas/Forms/Pages/_List.cshtml"
                                                                      // Each row writes its Id twice: here for the quick
                                                                      // Edit button and again in the dropdown's Edit
                                                                      // Details link. Both links open #changePlanModal.
                                                                      Write(item.Id);

#line default
#line hidden
#nullable disable
            WriteLiteral(@""" data-bs-toggle=""modal"" class=""btn btn-trigger btn-icon"" data-bs-placement=""top"" title=""Edit"">
                                <em class=""icon ni ni-edit-fill""></em>
                            </a>
                        </li>
                        <li>
                            <div class=""drodown"">
                                <a href=""#"" class=""dropdown-toggle btn btn-icon btn-trigger"" data-bs-toggle=""dropdown"">
                                    <em class=""icon ni ni-more-h""></em>
                                </a>
                                <div class=""dropdown-menu dropdown-menu-end"">
                                    <ul class=""link-list-opt no-bdr"">
                                        <li>
                                            <a href=""#changePlanModal"" data-id=""");
#nullable restore
#line (83,87)-(83,105) "/Areas/Forms/Pages/_List.cshtml"
                                                                              // The second copy of the Id in this row; any change
                                                                              // to the data-id format has to be made in both
                                                                              // places.
                                                                              Write(item.Id);

#line default
#line hidden
#nullable disable
            WriteLiteral(@""" data-bs-toggle=""modal"">
                                                <em class=""icon ni ni-edit""></em><span>Edit Details</span>
                                            </a>
                                        </li>

                                        <li class=""divider""></li>
                                        <li>
                                            <a href=""#"">
                                                <em class=""icon ni ni-trash-fill""></em><span>Delete</span>
                                            </a>
                                        </li>
                                        <li>
                                            <a href=""#"">
                                                <em class=""icon ni ni-na""></em><span>De-Activate</span>
                                            </a>
                                        </li>
                                    </ul>
                                </div>
                            </div>
");
            // Closes the actions list and the row, so each pass of the loop writes one complete
            // nk-tb-item and rows never nest.
            WriteLiteral(@"                        </li>
                    </ul>
                </div>
            </div>
            <!-- .nk-tb-item -->
");
#nullable restore
#line (109,10)-(110,10) "/Areas/Forms/Pages/_List.cshtml"
        }

#line default
#line hidden
#nullable disable
            // Closes the hidden table after the last row.
            WriteLiteral(@"
    </div>
    <!-- .nk-tb-list -->
");
            // Opens the card grid, which follows the table in the same non-empty branch.
            WriteLiteral("    <div class=\"row g-gs mb-4\">\n");
#nullable restore
#line (114,14)-(117,14) "/Areas/Forms/Pages/_List.cshtml"
        // The second pass over Items; each item becomes one card, in the same order as the table
        // rows.
        foreach(var item in Model.Items) 
        {

#line default
#line hidden
#nullable disable
            WriteLiteral("            ");
            // The same Begin/End pattern as the empty state, with its own call id. A new context
            // is begun for every item.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "ae8aea51aa074b1a006b83dc5d0245041e6d27de4595e7b1048114b07fe8d51515054", async() => {
            }
            );
            // A new helper for each item, so one card's Model is never reused for the next card.
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
#nullable restore
#line (116,30)-(116,76) "/Areas/Forms/Pages/_List.cshtml"
// Name is the full path, so the view engine loads exactly the card view.
__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_1.Value;

#line default
#line hidden
#nullable disable
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_1);
#nullable restore
#line (116,91)-(116,97) "/Areas/Forms/Pages/_List.cshtml"
// Each item is passed as the model, which matches the card view's FormResponseDto model type; the
// card reads its Version, Name, Description and Id.
__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Model = item;

#line default
#line hidden
#nullable disable
            __tagHelperExecutionContext.AddTagHelperAttribute("model", __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Model, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            // Cards render one at a time, and each await completes before the next item's context
            // begins.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            // Ends this item's scope before the loop moves on, keeping Begin and End balanced for
            // every card.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\n");
#nullable restore
#line (118,10)-(119,10) "/Areas/Forms/Pages/_List.cshtml"
        }

#line default
#line hidden
#nullable disable
            // The add card closes the grid row after all item cards. It is written only in the
            // non-empty branch, so an empty list shows _NoContent without this card.
            WriteLiteral(@"        <div class=""col-md-6 col-lg-4"">
            <div class=""card card-bordered dashed h-100"">
                <div class=""nk-wgw-add"">
                    <div class=""nk-wgw-inner"">
                        <a href=""#changePlanModal"" data-bs-toggle=""modal"">
                            <div class=""add-icon"">
                                <em class=""icon ni ni-plus""></em>
                            </div>
                            <h6 class=""title"">Add New Form</h6>
                        </a>
                        <span class=""sub-text"">Create dynamic forms for data collection and presentation.</span>
                    </div>
                </div>
            </div><!-- .card -->
        </div><!-- .col -->
    </div>
    <!-- .row -->
");
#nullable restore
#line (136,1)-(137,1) "/Areas/Forms/Pages/_List.cshtml"
}

#line default
#line hidden
#nullable disable
        }
        #pragma warning restore 1998
        /// <summary>
        /// The framework sets these injected helpers when the page is activated.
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
        /// Html is typed to the paginated list, matching this page's model type.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<LANBERO.Shared.Models.PaginatedList<NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO.FormResponseDto>> Html { get; private set; }
    }
}
#pragma warning restore 1591
