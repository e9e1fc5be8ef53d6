using CommunityToolkit.Mvvm.Messaging.Messages;
using EvneTro.Models.ModuleLesson;

namespace EvneTro.Messages.LessonModule;

/// <summary>
/// Asked when the next lesson of a module opens; the reply is the lesson after that one, or null at
/// the module's end.
/// </summary>
public sealed class NextLessonRequestMessage : RequestMessage<NextModuleLesson?>;
