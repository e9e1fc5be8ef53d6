/*
 * Navigation intent naming a content area by id, together with its display title.
 */
namespace EvneTro.PageModels;

public sealed record ContentAreaLessonsIntent(string AreaId, string AreaTitle);
