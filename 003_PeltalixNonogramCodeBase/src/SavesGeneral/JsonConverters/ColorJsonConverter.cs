/*
 * Converts a Unity Color to a JSON object of four named channels and back. ReadJson starts on the
 * object's opening token and reads name and value pairs until it meets a token that isn't a
 * property name, usually the closing brace. A channel that is absent keeps the 0 of new Color(),
 * and a name other than r, g, b or a is parsed and then dropped.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.SavesGeneral.JsonConverters
{
    /// <summary>
    /// Writes a Color as {"r":..,"g":..,"b":..,"a":..}. Each number is read back from its text as
    /// a float, so the value round-trips exactly.
    /// </summary>
    public class ColorJsonConverter : JsonConverter<Color>
    {
        public override void WriteJson(JsonWriter writer, Color value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("r");
            writer.WriteValue(value.r);
            writer.WritePropertyName("g");
            writer.WriteValue(value.g);
            writer.WritePropertyName("b");
            writer.WriteValue(value.b);
            writer.WritePropertyName("a");
            writer.WriteValue(value.a);
            writer.WriteEndObject();
        }

        public override Color ReadJson(JsonReader reader, Type objectType, Color existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var color = new Color();
            while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
            {
                var name = (string)reader.Value;
                // Parsing the value's text with the invariant culture keeps a decimal point
                // whatever the device locale.
                var value = float.Parse(reader.ReadAsString(), CultureInfo.InvariantCulture);
                switch (name)
                {
                    case "r": color.r = value; break;
                    case "g": color.g = value; break;
                    case "b": color.b = value; break;
                    case "a": color.a = value; break;
                }
            }
            return color;
        }
    }
}
