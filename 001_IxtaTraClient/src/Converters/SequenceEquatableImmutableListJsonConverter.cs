/*
 * Lets System.Text.Json read and write SequenceEquatableImmutableList<T> as a plain JSON array.
 * The factory matches any closed form of the generic type and uses reflection to build a typed
 * converter for its element type. That converter deserializes an element array and wraps it, and
 * it serializes the list as an IReadOnlyList.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace IxtaTra.Client.Converters;

public class SequenceEquatableImmutableListConverterFactory : JsonConverterFactory
{
    public override bool CanConvert(System.Type typeToConvert) =>
        typeToConvert.IsGenericType
        && typeToConvert.GetGenericTypeDefinition() == typeof(SequenceEquatableImmutableList<>);

    public override JsonConverter CreateConverter(
        System.Type typeToConvert,
        JsonSerializerOptions options
    )
    {
        var elementType = typeToConvert.GetGenericArguments()[0];
        var converterType = typeof(SequenceEquatableImmutableListConverter<>).MakeGenericType(
            elementType
        );
        // Reflection is needed because TElement is only known at run time.
        return (JsonConverter)System.Activator.CreateInstance(converterType)!;
    }
}

public class SequenceEquatableImmutableListConverter<TElement>
    : JsonConverter<SequenceEquatableImmutableList<TElement>>
{
    public override SequenceEquatableImmutableList<TElement> Read(
        ref Utf8JsonReader reader,
        System.Type typeToConvert,
        JsonSerializerOptions options
    )
    {
        var items = JsonSerializer.Deserialize<TElement[]>(ref reader, options);
        // A null deserialized array becomes a null list.
        return items != null ? new SequenceEquatableImmutableList<TElement>(items) : null;
    }

    public override void Write(
        Utf8JsonWriter writer,
        SequenceEquatableImmutableList<TElement> value,
        JsonSerializerOptions options
    ) => JsonSerializer.Serialize<IReadOnlyList<TElement>>(writer, value, options);
}
