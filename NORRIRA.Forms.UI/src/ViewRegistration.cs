// Registers the checked-in compiled views under the paths the code looks them up by
// (the Razor compiler writes these assembly attributes beside the view classes).
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(global::AspNetCoreGeneratedDocument.Pages_Shared__DataView), @"mvc.1.0.view", @"/Pages/Shared/_DataView.cshtml")]
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(global::AspNetCoreGeneratedDocument.Pages_Shared__DataViewOchestrator), @"mvc.1.0.view", @"/Pages/Shared/_DataViewOchestrator.cshtml")]
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(global::AspNetCoreGeneratedDocument.Pages_Shared__FieldDataView), @"mvc.1.0.view", @"/Pages/Shared/_FieldDataView.cshtml")]
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(global::AspNetCoreGeneratedDocument.Pages_Shared__ImageDataView), @"mvc.1.0.view", @"/Pages/Shared/_ImageDataView.cshtml")]
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(global::NORRIRA.Forms.UI.Areas.Forms.Pages.Areas_Forms_Pages__List), @"mvc.1.0.view", @"/Areas/Forms/Pages/_List.cshtml")]
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(global::NORRIRA.Forms.UI.Areas.Forms.Pages.Areas_Forms_Pages__FormCard), @"mvc.1.0.view", @"/Areas/Forms/Pages/_FormCard.cshtml")]
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(global::NORRIRA.Forms.UI.Areas.Forms.Pages.Areas_Forms_Pages__MappingBody), @"mvc.1.0.view", @"/Areas/Forms/Pages/_MappingBody.cshtml")]
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(global::NORRIRA.Forms.UI.Areas.Forms.Pages.Areas_Forms_Pages__MappingSideBar), @"mvc.1.0.view", @"/Areas/Forms/Pages/_MappingSideBar.cshtml")]
