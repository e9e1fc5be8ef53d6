/*
 * Navigation intent naming the module whose lessons to list, together with its title.
 */
using MongoDB.Bson;

namespace EvneTro.PageModels;

public sealed record LessonsWithinModuleIntent(ObjectId ModuleId, string Title);
