using Newtonsoft.Json;
using NORRIRA.Forms.Domain.Common.Converters;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.Converters;

namespace NORRIRA.Forms.Domain.Common.Helpers
{
    /// <summary>
    /// Converts forms to and from JSON text.
    /// </summary>
    public static class FormSerializer
    {
        private static JsonSerializerSettings SerializerSettings;
        static FormSerializer()
        {
            SerializerSettings = new ();
            SerializerSettings.Converters.Add(new ViewItemConverter());
            // These settings are used only by ToJson and FromJson; SerializeForm and
            // DeserializeForm use Newtonsoft defaults.
            SerializerSettings.ContractResolver = new JsonPrivateResolver();
        }
        public static string SerializeForm(Form form)
        {
            return JsonConvert.SerializeObject(form, Formatting.Indented);
        }

        public static Form? DeserializeForm(string json)
        {
            return JsonConvert.DeserializeObject<Form>(json);
        }

        public static string ToJson(Form form) =>
            JsonConvert.SerializeObject(form, Formatting.Indented, SerializerSettings!);

        public static Form? FromJson(string json, JsonSerializerSettings settings = null)
        {
            // Caller settings take the place of the defaults entirely, so the custom converter and
            // resolver are lost unless the caller adds them.
            return JsonConvert.DeserializeObject<Form>(json, settings: (settings ?? SerializerSettings!));
        }
    }

}
