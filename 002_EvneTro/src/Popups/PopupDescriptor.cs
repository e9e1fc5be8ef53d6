using System.Runtime.CompilerServices;

namespace EvneTro.Popups;

/// <summary>
/// Equal only when ViewType and TPopupModel both match, by record semantics.
/// </summary>
public record PopupDescriptor<TPopupModel> where TPopupModel : class
{
	/// <summary>
	/// Use this property if you want to auto-resolve the view via Dependency injection
	/// </summary>
	public Type ViewType { get; init; }

	public PopupDescriptor(Type ViewType)
	{
		this.ViewType = ViewType;
	}

	public void Deconstruct(out Type ViewType)
	{
		ViewType = this.ViewType;
	}
}
