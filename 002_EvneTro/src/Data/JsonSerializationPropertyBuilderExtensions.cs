using System.Text.Json;
using EvneTro.Services;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Microsoft.EntityFrameworkCore;

public static class JsonSerializationPropertyBuilderExtensions
{
    /// <summary>
    /// Stores the property as one JSON text column, written with the local storage's JSON options.
    /// Values compare by their JSON, so changes inside a list or object are saved too.
    /// </summary>
    public static PropertyBuilder<TProperty> HasJsonSerialization<TProperty>(this PropertyBuilder<TProperty> builder)
    {
        return builder.HasConversion(
            value => Serialize(value),
            json => Deserialize<TProperty>(json),
            new ValueComparer<TProperty>(
                (left, right) => Serialize(left) == Serialize(right),
                value => Serialize(value).GetHashCode(),
                value => Deserialize<TProperty>(Serialize(value))));
    }

    private static string Serialize<TProperty>(TProperty value)
    {
        return JsonSerializer.Serialize(value, LocalStorage.JsonSerializerOptions);
    }

    private static TProperty Deserialize<TProperty>(string json)
    {
        return JsonSerializer.Deserialize<TProperty>(json, LocalStorage.JsonSerializerOptions)!;
    }
}
