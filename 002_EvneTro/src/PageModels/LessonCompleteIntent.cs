using EvneTro.Models.ModuleLesson;
using MongoDB.Bson;

namespace EvneTro.PageModels;

/// <summary>
/// ModuleId is null for a lesson outside a module.
/// </summary>
public sealed record LessonCompleteIntent(ObjectId? ModuleId, ObjectId LessonId, string LessonTitle, NextModuleLesson? NextLesson);
