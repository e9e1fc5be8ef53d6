/*
 * Builds the AutoMapper mapper that converts between local storage entities, client journal models
 * and view models. ObjectId and string convert in both directions, and any enumerable maps to a
 * SequenceEquatableImmutableList. Most entity and model pairs map both ways through ReverseMap.
 * The generic converter below maps list elements by calling back into the same mapper.
 */
using System.Collections.Immutable;
using AutoMapper;
using AutoMapper.Configuration.Annotations;
using IxtaTra.Client.Models.Journal;
using EvneTro.Data.Files;
using EvneTro.Data.Journal;
using EvneTro.ViewModels;
using MongoDB.Bson;

namespace EvneTro;

public static class MobileMapperConfiguration
{
    public static IMapper CreateMapper()
    {
        return new MapperConfiguration(cfg =>
        {
            // With this setting, a null source collection stays null in the destination instead of
            // becoming empty.
            cfg.AllowNullCollections = true;
            cfg.CreateMap(typeof(IEnumerable<>), typeof(SequenceEquatableImmutableList<>))
                .ConvertUsing(typeof(GenericEnumerableToImmutableListConverter<,>));
            // ObjectId.Parse throws on a string that is not a valid ObjectId, so a bad id makes
            // the whole Map call fail.
            cfg.CreateMap<string, ObjectId>()
                .ConvertUsing(str => ObjectId.Parse(str));
            cfg.CreateMap<ObjectId, string>()
                .ConvertUsing(objectId => objectId.ToString());
            // Every view model built from a LocalMediaEntity gets IsStored true. Its selection,
            // encoding and upload flags are ignored, so they keep their defaults.
            cfg.CreateMap<LocalMediaEntity, MediaViewModel>()
                .ForMember(d => d.IsStored, o => o.MapFrom(_ => true))
                .ForMember(d => d.IsSelected, o => o.Ignore())
                .ForMember(d => d.IsEncoding, o => o.Ignore())
                .ForMember(d => d.IsUploadingRemotely, o => o.Ignore());
            cfg.CreateMap<MediaViewModel, LocalMediaEntity>();
            cfg.CreateMap<ContentEntity, Content>()
                .ReverseMap();
            cfg.CreateMap<PromptResponseEntity, PromptResponse>()
                .ReverseMap();
            cfg.CreateMap<CheckinPromptEntity, CheckinPrompt>()
                .ReverseMap();
            cfg.CreateMap<JournalTemplateEntity, JournalTemplate>()
                .ReverseMap();
            cfg.CreateMap<TemplateFeedbackEntity, TemplateFeedback>()
                .ReverseMap();
            cfg.CreateMap<JournalEntryEntity, JournalEntry>()
                .ReverseMap();
            // FileUrls has no source on JournalEntry and is left unset.
            cfg.CreateMap<JournalEntry, JournalEntryWithFiles>()
                .ForMember(d => d.FileUrls, o => o.Ignore());
        }).CreateMapper();
    }
}

class GenericEnumerableToImmutableListConverter<TSource, TDestination> : ITypeConverter<IEnumerable<TSource>?, SequenceEquatableImmutableList<TDestination>?>
{
    public SequenceEquatableImmutableList<TDestination>? Convert(IEnumerable<TSource>? source,
        SequenceEquatableImmutableList<TDestination>? destination, ResolutionContext context)
    {
        if (source == null)
            return null;
        
        // When the element types match, the elements are only cast. For example, a List<string>
        // becomes a SequenceEquatableImmutableList<string> with the same strings. Otherwise each
        // element goes through context.Mapper.
        var mappedEnumerable = typeof(TSource) == typeof(TDestination) ? source.Cast<TDestination>() : source.Select(x => context.Mapper.Map<TDestination>(x));
        return SequenceEquatableImmutableList.CreateRange(mappedEnumerable);
    }
}
