/*
 * Enum converter that writes names as StringEnumConverter does, but on read catches the
 * JsonSerializationException from an unknown name and returns a default instead.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace VALNEVIK.Popeye.SDK.Lib
{
    public class DefaultStringEnumConverter : StringEnumConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            try
            {
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            catch (JsonSerializationException)
            {
                // An unmatched string gives a non-nullable enum its zero value; a nullable enum
                // gets null.
                return objectType.IsValueType ? Activator.CreateInstance(objectType) : null;
            }
        }
    }
}
