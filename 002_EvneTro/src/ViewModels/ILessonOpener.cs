/*
 * Opens a lesson; because the type is contravariant, an opener of a base type also serves derived
 * ones.
 */
namespace EvneTro.ViewModels;

public interface ILessonOpener<in TModel>
{
    Task OpenLessonAsync(TModel viewModel);
}
