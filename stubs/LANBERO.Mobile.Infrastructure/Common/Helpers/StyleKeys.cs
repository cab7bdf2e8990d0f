// Stands in for the maker's resource key names (LANBERO.Mobile.Infrastructure.Common.Helpers.StyleKeys); the app's resources use the same keys.
namespace LANBERO.Mobile.Infrastructure.Common.Helpers
{
    public static class StyleKeys
    {
        public const string PrimaryButtonStyle = "PrimaryButtonStyle";
        public const string AccentButtonStyle = "AccentButtonStyle";
        public const string H3Style = "H3Style";
        public const string H4Style = "H4Style";
        public const string H5Style = "H5Style";
        public const string BodyStyle = "BodyStyle";
        public const string CaptionStyle = "CaptionStyle";
        public const string PrimaryColor = "PrimaryColor";
        public const string BlackColor = "BlackColor";
        public const string FontSizeBody = "FontSizeBody";
    }
}
