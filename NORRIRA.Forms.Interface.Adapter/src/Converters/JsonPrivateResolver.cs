/*
 * Contract resolver that emits camel-case names and lets Json.NET deserialize into properties
 * whose setters are private or otherwise non-public.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Reflection;

namespace NORRIRA.Forms.Interface.Adapter.Converters
{
	public class JsonPrivateResolver : DefaultContractResolver
	{
		public JsonPrivateResolver()
	   : base()
		{
			NamingStrategy = new CamelCaseNamingStrategy();
		}

		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			var prop = base.CreateProperty(member, memberSerialization);

			// GetSetMethod(true) also finds non-public setters, while get-only properties stay
			// read-only.
			if (!prop.Writable)
			{
				var property = member as PropertyInfo;
				var hasPrivateSetter = property != null && property.GetSetMethod(true) != null;
				prop.Writable = hasPrivateSetter;
			}

			return prop;
		}
	}
}
