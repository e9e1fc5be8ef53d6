/*
 * Serves as the base for notification list items. It tracks when an item was viewed and where it
 * sits in the list, and derives read state, title typography, separator visibility and bottom
 * margin from those two observable values. Subclasses supply the payload and
 * OpenNotificationAsync, which navigates to the related page.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using IxtaTra.Client.Models.Notifications;
using EvneTro.Controls;
using Microsoft.Maui;
using MongoDB.Bson;
using Nalu;

namespace EvneTro.ViewModels.Notifications;

public abstract partial class NotificationViewModel : ObservableObject, ICollectionPositionAware
{
    /// <summary>
    /// Default and first margins are both zero, and only last and single items get 34 units of
    /// bottom spacing.
    /// </summary>
    private static readonly Thickness _defaultMargin = new(0);

    private static readonly Thickness _firstMargin = new(0, 0, 0, 0);

    private static readonly Thickness _lastMargin = new(0, 0, 0, 34);

    private static readonly Thickness _singleMargin = new(0, 0, 0, 34);

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(Unread))]
    [NotifyPropertyChangedFor(nameof(TitleTypography))]
    private DateTime? _viewedAt;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasSeparator))]
    [NotifyPropertyChangedFor(nameof(Margin))]
    private CollectionItemPosition _collectionPosition;

    public required ObjectId Id { get; init; }

    public required DateTime CreatedAt { get; init; }

    public required NotificationType Type { get; init; }

    public bool Unread
    {
        get => !ViewedAt.HasValue;
    }

    public bool HasSeparator
    {
        get => !CollectionPosition.IsLast;
    }

    public TypographyStyle TitleTypography
    {
        // Unread items use the heavier Subtitle1 style. Setting ViewedAt switches the title to
        // Body1 and notifies the binding.
        get => ViewedAt.HasValue ? TypographyStyle.Body1 : TypographyStyle.Subtitle1;
    }

    public Thickness Margin
    {
        // The single-item case is tested first because such an item also matches the IsFirst and
        // IsLast patterns. For example, a one-item list gets a bottom margin of 34, and a middle
        // item gets 0.
        get => CollectionPosition switch
        {
            { IsFirst: true, IsLast: true } => _singleMargin,
            { IsFirst: true } => _firstMargin,
            { IsLast: true } => _lastMargin,
            _ => _defaultMargin,
        };
    }

    public abstract Task OpenNotificationAsync(INavigationService navigationService);

    protected NotificationViewModel() { }
}
