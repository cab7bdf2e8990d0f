/*
 * Binds query-string values into a UIFormDataQueryParams for a minimal API route, which uses this
 * static BindAsync because of its signature. Keys match regardless of case and unknown keys are
 * ignored. A new object is always returned.
 */
using System.Reflection;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using NORRIRA.Forms.Shared.Models;

namespace NORRIRA.Forms.UI.Services.Models
{
    public class UIFormDataQueryParams : FormDataQueryStringParams 
    {
        public static ValueTask<UIFormDataQueryParams> BindAsync(HttpContext context, ParameterInfo parameter)
        {
            var value = new UIFormDataQueryParams();

            var queryKey = context.Request.Query.Keys;

            foreach (var key in queryKey)
            {
                if (key == null)
                {
                    continue;
                }

                var qParamValue = context.Request.Query[key];

                // Keys with no value are skipped, so their properties keep their defaults.
                if (string.IsNullOrEmpty(qParamValue))
                {
                    continue;
                }
                
                try
                {
                    // Example: '?ID=7&includeForm=yes' sets Id to '7'. 'yes' fails to parse, so
                    // IncludeForm stays unchanged.
                    switch (key.ToLower())
                    {
                        case "requestid":
                            // Repeated keys arrive joined by commas, so '?requestId=a&requestId=b'
                            // gives 'a,b'.
                            value.RequestId = qParamValue.ToString();
                            break;
                        case "id":
                            value.Id = qParamValue.ToString();
                            break;
                        case "includeform":
                            if (bool.TryParse(qParamValue, out bool includeForm))
                            {
                                value.IncludeForm = includeForm;
                            }
                            break;
                    }
                }
                catch
                {

                }
            }

            return ValueTask.FromResult(value);
        }
        
    }
}
