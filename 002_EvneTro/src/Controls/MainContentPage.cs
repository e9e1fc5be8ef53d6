/*
 * Hosts child content declared inside this page in InnerContent rather than Content, optionally
 * sets a binding context, and disposes ShellNavigationBar when disposed.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace EvneTro.Controls;

[global::Microsoft.Maui.Controls.ContentProperty("InnerContent")]
public partial class MainContentPage : global::Microsoft.Maui.Controls.ContentPage, global::System.IDisposable
{
	public static readonly BindableProperty InnerContentProperty = BindableProperty.Create("InnerContent", typeof(View),typeof(MainContentPage),defaultValue: null);

	public View InnerContent
	{
		get => (View)GetValue(InnerContentProperty); set => SetValue(InnerContentProperty,value);
	}

	public MainContentPage()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Chaining to this() runs InitializeComponent before BindingContext is assigned.
	/// </summary>
	public MainContentPage(object bindingContext) : this()
	{
		BindingContext = bindingContext;
	}
	#region IDisposable
	protected virtual void Dispose(bool disposing)
	{
		// ShellNavigationBar is released only on the explicit Dispose path.
		if (disposing)
		{
			ShellNavigationBar.Dispose();
		}
	}

	/// <inheritdoc />
	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
	#endregion
}
