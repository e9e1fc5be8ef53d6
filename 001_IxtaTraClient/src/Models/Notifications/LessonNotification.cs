/*
 * Names a lesson and its area, each by ObjectId plus title.
 */
using MongoDB.Bson;

namespace IxtaTra.Client.Models.Notifications;

public sealed record LessonNotification(
    ObjectId LessonId,
    string LessonTitle,
    ObjectId AreaId,
    string AreaTitle
);
