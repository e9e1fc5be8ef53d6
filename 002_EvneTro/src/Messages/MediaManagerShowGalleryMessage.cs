/*
 * Messenger payload that carries one media item, as Value, to show in the gallery.
 */
using EvneTro.ViewModels;

namespace EvneTro.Messages;

public sealed record MediaManagerShowGalleryMessage(MediaViewModel Value);
