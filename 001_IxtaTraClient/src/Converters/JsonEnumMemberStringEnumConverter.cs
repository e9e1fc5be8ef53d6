/*
 * A JSON converter factory that writes enums as strings, using EnumMemberAttribute values as the
 * wire names. For each enum type it scans the public fields and maps each field that has an
 * EnumMember value to that value. It then feeds this map to a naming policy for the built-in
 * string-enum converter. Enums with no such attribute fall back to one shared plain converter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace IxtaTra.Client.Converters;

public sealed class JsonEnumMemberStringEnumConverter : JsonConverterFactory
{
    private static readonly JsonStringEnumConverter _baseEnumConverter = new();

    public override JsonConverter CreateConverter(
        System.Type typeToConvert,
        JsonSerializerOptions options
    )
    {
        // Example: a member Pending marked EnumMember(Value = "pending") produces the map entry
        // Pending to pending.
        var customEnumFieldNames = GetCustomEnumFieldNames(typeToConvert.GetFields())
            .ToDictionary(p => p.Item1, p => p.Item2);

        return customEnumFieldNames.Count > 0
            ? new JsonStringEnumConverter(new CustomNamingPolicy(customEnumFieldNames))
                .CreateConverter(typeToConvert, options)
            : _baseEnumConverter.CreateConverter(typeToConvert, options);
    }

    public override bool CanConvert(System.Type typeToConvert)
    {
        return _baseEnumConverter.CanConvert(typeToConvert);
    }

    private static IEnumerable<(string, string)> GetCustomEnumFieldNames(
        IReadOnlyList<FieldInfo> fieldInfos
    )
    {
        for (var i = 0; i < fieldInfos.Count; i++)
        {
            var enumMemberAttribute = fieldInfos[i].GetCustomAttribute<EnumMemberAttribute>();
            // Members without the attribute, or with a null Value, are skipped and keep their C#
            // name.
            if (enumMemberAttribute?.Value != null)
                yield return new(fieldInfos[i].Name, enumMemberAttribute.Value);
        }
    }

    private sealed class CustomNamingPolicy : JsonNamingPolicy
    {
        private readonly IReadOnlyDictionary<string, string> _customEnumFieldNames;

        public CustomNamingPolicy(IReadOnlyDictionary<string, string> customEnumFieldNames)
        {
            _customEnumFieldNames = customEnumFieldNames;
        }

        /// <summary>
        /// Names missing from the map come back unchanged.
        /// </summary>
        public override string ConvertName(string name)
        {
            return _customEnumFieldNames.GetValueOrDefault(name, name);
        }
    }
}
