/*
 * Reads DateTime values so that ones without a zone marker count as UTC; writing uses the default
 * ISO format.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace IxtaTra.Client.Converters;

public class UtcDateTimeJsonConverter : JsonConverter<DateTime>
{
    public override DateTime Read(
        ref Utf8JsonReader reader,
        System.Type typeToConvert,
        JsonSerializerOptions options
    )
    {
        // Only Unspecified values are relabeled, with no clock shift. If parsing fails,
        // default(DateTime) is returned.
        if (reader.TryGetDateTime(out var value) && value.Kind == DateTimeKind.Unspecified)
            value = DateTime.SpecifyKind(value, DateTimeKind.Utc);

        return value;
    }

    public override void Write(
        Utf8JsonWriter writer,
        DateTime value,
        JsonSerializerOptions options
    )
    {
        writer.WriteStringValue(value);
    }
}
