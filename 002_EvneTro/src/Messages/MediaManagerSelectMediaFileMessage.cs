/*
 * Messenger payload that carries one media item, as Value, for selection.
 */
using EvneTro.ViewModels;

namespace EvneTro.Messages;

public sealed record MediaManagerSelectMediaFileMessage(MediaViewModel Value);
