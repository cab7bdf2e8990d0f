using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Options;

namespace NORRIRA.Forms.UI
{
    /// <summary>
    /// Static-file settings of the host for this UI part: the host's web root and content types,
    /// where the host has set none (the part ships no files of its own).
    /// </summary>
    internal class UiServiceConfigureOptions : IPostConfigureOptions<StaticFileOptions>
    {
        private readonly IWebHostEnvironment _environment;

        public UiServiceConfigureOptions(IWebHostEnvironment environment)
        {
            _environment = environment;
        }

        public void PostConfigure(string? name, StaticFileOptions options)
        {
            options.ContentTypeProvider ??= new FileExtensionContentTypeProvider();
            options.FileProvider ??= _environment.WebRootFileProvider;
        }
    }
}
