/*
 * Serializes request DTOs as a JSON object that holds the runtime type's assembly-qualified name
 * under "type" and every readable property under a camel-cased key, and rebuilds them by resolving
 * that name. Reading converts each public instance property from its camel-cased key, passes the
 * values to the first public constructor by parameter name, then assigns any non-null value to the
 * writable properties.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;

namespace NORRIRA.Forms.Interface.Adapter.Converters
{
	public class FormViewItemRequestDtoConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// A null value yields an object whose only entry is a null type.
			var jo = new JObject { { "type", value?.GetType().AssemblyQualifiedName } };
			if (value != null)
			{
				foreach (PropertyInfo prop in value.GetType().GetProperties())
				{
					if (prop.CanRead)
					{
						var propVal = prop.GetValue(value, null);
						// ConvertToCamelCase lowers only the first letter, so "FieldId" becomes
						// "fieldId"; a null property is still written, as JSON null.
						jo.Add(ConvertToCamelCase(prop.Name), propVal != null ? JToken.FromObject(propVal, serializer) : null);
					}
				}
			}
			jo.WriteTo(writer);
		}

		private string ConvertToCamelCase(string name)
		{
			return string.IsNullOrEmpty(name) || !char.IsUpper(name[0]) ? name : char.ToLower(name[0]) + name.Substring(1);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			var jo = JObject.Load(reader);
			var typeName = jo["type"]?.Value<string>() ?? string.Empty;
			// An empty or unknown type name is read as the declared type.
			var type = Type.GetType(typeName) ?? objectType;
			if (type != null && typeof(FormViewItemRequestDto).IsAssignableFrom(type))
			{
				var props = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
				var propertyValues = new Dictionary<string, object>();
				foreach (var prop in props)
				{
					propertyValues.Add(prop.Name, jo[ConvertToCamelCase(prop.Name)]?.ToObject(prop.PropertyType, serializer));
				}

				var constructor = type.GetConstructors().FirstOrDefault();
				if (constructor == null)
				{
					// Nếu không tìm thấy constructor, sử dụng constructor mặc định
					return Activator.CreateInstance(type) as FormViewItemRequestDto;
				}

				// Each constructor parameter is looked up by its exact name among the property
				// names; a parameter with no match gets null.
				var parameters = constructor.GetParameters().Select(p => propertyValues.GetValueOrDefault(p.Name)).ToArray();

				var result = (FormViewItemRequestDto)constructor.Invoke(parameters);

				foreach (var prop in props)
				{
					if (prop.CanWrite)
					{
						var propertyValue = propertyValues.ContainsKey(prop.Name) ? propertyValues[prop.Name] : null;
						// Skipping nulls keeps whatever the constructor set when the JSON key is
						// missing or null.
						if (propertyValue != null)
						{
							prop.SetValue(result, propertyValue);
						}
					}
				}

				return result;
			}

			return serializer.Deserialize(reader);
		}

		public override bool CanConvert(Type objectType)
		{
			return typeof(FormViewItemRequestDto).IsAssignableFrom(objectType);
		}
	}
}
