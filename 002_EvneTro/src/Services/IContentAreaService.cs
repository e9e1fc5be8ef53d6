using EvneTro.ViewModels.ContentArea;

namespace EvneTro.Services
{
    /// <summary>
    /// Contract to handle retrieve of content area and requests
    /// </summary>
    public interface IContentAreaService
    {
        /// <summary>
        /// Method to retrieve content areas and filter them to return lessons
        /// </summary>
        /// <returns>A list of <see cref="LessonsContentAreaViewModel"/></returns>
        Task<IReadOnlyList<LessonsContentAreaViewModel>> GetContentAreasLessonsAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Method to get a list of content area lessons from content area
        /// </summary>
        /// <param name="areaId">Group ID to represent the content area</param>
        /// <param name="areaTitle">The title of the content area to retrieve</param>
        /// <returns>A list <see cref="ContentAreaLessonViewModel"/></returns>
        Task<IReadOnlyList<ContentAreaLessonViewModel>> GetContentAreaLessonsAsync(string areaId, string areaTitle, CancellationToken cancellationToken = default);
    }
}
