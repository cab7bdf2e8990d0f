/*
 * Extends FormField with a media type, a flag for accepting several items, and a nested quality
 * settings object whose defaults are 1920 by 1080 with compression level 70, so a new field always
 * has quality settings to read.
 */
using System;
using System.Dynamic;

namespace NORRIRA.Forms.Domain.Entities.V2;


public class MediaField : FormField
{
    public MediaType Type { get; set; }
    public bool AllowMultiple { get; set; }
    public MediaQuality DefaultQuality { get; set; } = new MediaQuality();

    public class MediaQuality
    {
        public int ResolutionWidth { get; set; } = 1920;
        public int ResolutionHeight { get; set; } = 1080;
        public int CompressionLevel { get; set; } = 70;
    }
}
