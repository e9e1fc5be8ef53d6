/*
 * Presents one comment with its author's info and avatar colour, deriving the shown text, delete
 * visibility and local timestamp from the comment itself.
 */
using IxtaTra.Client.Models.Journal;
using IxtaTra.Client.Models.User;
using EvneTro.I18n;
using CommunityToolkit.Mvvm.ComponentModel;
using MongoDB.Bson;

namespace EvneTro.ViewModels;

public partial class CommentItemViewModel : ObservableObject
{
    private readonly ObjectId _currentUserId;

    public CommentItemViewModel(Comment comment, UserInfo userInfo, Color avatarColor, ObjectId currentUserId)
    {
        _currentUserId = currentUserId;

        Comment = comment;
        AvatarColor = avatarColor;
        UserInfo = userInfo;
    }

    public Comment Comment { get; }
    public Color AvatarColor { get; }
    public UserInfo UserInfo { get; }
    public bool Unread { get; init; }

    public bool IsDeleted => Comment.DeletedAt.HasValue;
    /// <summary>
    /// A deleted comment shows the author's full name with a deleted-comment text instead of its
    /// body.
    /// </summary>
    public string CommentText => Comment.DeletedAt.HasValue ? $"{UserInfo.FullName} {Texts.DeletedTheirComment}" : Comment.Body;
    /// <summary>
    /// The delete action shows only on the current user's own comment that is not already deleted.
    /// </summary>
    public bool DisplayDelete => Comment.OwnerId == _currentUserId && !Comment.DeletedAt.HasValue;
    public string FormattedCreatedAt => Comment.CreatedAt.ToLocalTime().ToString("g");

    public void NotifyAllPropertiesChanged()
    {
        // An empty property name tells bindings that every property changed, so all derived values
        // are read again.
        OnPropertyChanged(string.Empty);
    }
}
