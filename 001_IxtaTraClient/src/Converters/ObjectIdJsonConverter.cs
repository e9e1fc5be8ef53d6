/*
 * Reads ObjectIds from JSON strings and writes them back in their string form.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using MongoDB.Bson;

namespace IxtaTra.Client.Converters;

public class ObjectIdJsonConverter : JsonConverter<ObjectId>
{
    /// <summary>
    /// ObjectId.Parse throws on a null string or one that is not a valid id.
    /// </summary>
    public override ObjectId Read(
        ref Utf8JsonReader reader,
        Type typeToConvert,
        JsonSerializerOptions options
    ) => ObjectId.Parse(reader.GetString());

    public override void Write(
        Utf8JsonWriter writer,
        ObjectId value,
        JsonSerializerOptions options
    ) => writer.WriteStringValue(value.ToString());
}
