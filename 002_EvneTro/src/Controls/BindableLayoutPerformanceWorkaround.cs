/*
 * Reroutes MAUI's BindableLayout attached properties to a per-layout BindableLayoutControllerFixed
 * by using reflection to replace the property-changed callbacks that MAUI registered on them.
 * After Init, each change to ItemsSource, ItemTemplate, ItemTemplateSelector, EmptyView or
 * EmptyViewTemplate looks up the layout's controller and forwards the new value to it. A private
 * attached property holds that controller and creates it lazily for each bindable object. The
 * internal extension methods at the end edit a layout's children.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Microsoft.Maui.Controls;

namespace EvneTro.Controls;

/// <summary>
/// Class that fixed speed issues of MAUI BindableLayout.
/// </summary>
[SuppressMessage("ReSharper", "CheckNamespace")]
[SuppressMessage("ReSharper", "InconsistentNaming")]
[ExcludeFromCodeCoverage]
public static class BindableLayoutPerformanceWorkaround
{
    /// <summary>
    /// Handle to BindableProperty's non-public PropertyChanged property. The null-forgiving
    /// operator means that if the lookup finds nothing, the field is null and Init throws on its
    /// first SetValue.
    /// </summary>
    private static readonly PropertyInfo _bindablePropertyPropertyChangedProperty = typeof(BindableProperty).GetProperty("PropertyChanged", BindingFlags.Instance | BindingFlags.NonPublic)!;

    /// <summary>
    /// The default value creator builds the controller the first time GetValue runs for an object.
    /// It casts that object to IBindableLayout, so reading this property on any other kind of
    /// object throws.
    /// </summary>
    private static readonly BindableProperty BindableLayoutControllerFixedProperty = 
        BindableProperty.CreateAttached("BindableLayoutControllerFixed", typeof(BindableLayoutControllerFixed), typeof(Microsoft.Maui.Controls.IBindableLayout), null,
            defaultValueCreator: b => new BindableLayoutControllerFixed((Microsoft.Maui.Controls.IBindableLayout)b), propertyChanged: (b,o,n) => OnControllerChanged(b, (BindableLayoutControllerFixed)o, (BindableLayoutControllerFixed)n)
        );

    private static BindableLayoutControllerFixed GetBindableLayoutControllerFixed(BindableObject b)
    {
        return (BindableLayoutControllerFixed)b.GetValue(BindableLayoutControllerFixedProperty);
    }

    /// <summary>
    /// Runs when the attached controller value changes. It detaches the old controller and seeds
    /// the new one from the layout's current BindableLayout values.
    /// </summary>
    private static void OnControllerChanged(BindableObject b, BindableLayoutControllerFixed? oldC, BindableLayoutControllerFixed? newC)
    {
        // Clearing the old controller's source first leaves only one controller holding the items.
        if (oldC != null)
            oldC.ItemsSource = null;

        if (newC == null)
            return;

        // The five assignments sit between StartBatchUpdate and EndBatchUpdate so the controller
        // receives them as a single batch.
        newC.StartBatchUpdate();
        newC.ItemsSource = Microsoft.Maui.Controls.BindableLayout.GetItemsSource(b);
        newC.ItemTemplate = Microsoft.Maui.Controls.BindableLayout.GetItemTemplate(b);
        newC.ItemTemplateSelector = Microsoft.Maui.Controls.BindableLayout.GetItemTemplateSelector(b);
        newC.EmptyView = Microsoft.Maui.Controls.BindableLayout.GetEmptyView(b);
        newC.EmptyViewTemplate = Microsoft.Maui.Controls.BindableLayout.GetEmptyViewTemplate(b);
        newC.EndBatchUpdate();
    }

    /// <summary>
    /// Call this method in App.cs to use the modified implementation
    /// </summary>
    public static void Init()
    {
        // Each SetValue overwrites the callback on a static BindableProperty shared by every
        // layout in the app. Changes made before Init went through MAUI's own handler. The old
        // value is ignored, and a new value of the wrong type makes the cast throw.
        _bindablePropertyPropertyChangedProperty.SetValue(
            Microsoft.Maui.Controls.BindableLayout.ItemsSourceProperty, 
            new BindableProperty.BindingPropertyChangedDelegate((b,_,n) => GetBindableLayoutControllerFixed(b).ItemsSource = (IEnumerable)n));
        _bindablePropertyPropertyChangedProperty.SetValue(
            Microsoft.Maui.Controls.BindableLayout.ItemTemplateProperty, 
            new BindableProperty.BindingPropertyChangedDelegate((b,_,n) => GetBindableLayoutControllerFixed(b).ItemTemplate = (DataTemplate)n));
        _bindablePropertyPropertyChangedProperty.SetValue(
            Microsoft.Maui.Controls.BindableLayout.ItemTemplateSelectorProperty,
            new BindableProperty.BindingPropertyChangedDelegate((b,_,n) => GetBindableLayoutControllerFixed(b).ItemTemplateSelector = (DataTemplateSelector)n));
        // EmptyView is passed through uncast because any object is accepted.
        _bindablePropertyPropertyChangedProperty.SetValue(
            Microsoft.Maui.Controls.BindableLayout.EmptyViewProperty, 
            new BindableProperty.BindingPropertyChangedDelegate((b,_,n) => GetBindableLayoutControllerFixed(b).EmptyView = n));
        _bindablePropertyPropertyChangedProperty.SetValue(
            Microsoft.Maui.Controls.BindableLayout.EmptyViewTemplateProperty, 
            new BindableProperty.BindingPropertyChangedDelegate((b,_,n) => GetBindableLayoutControllerFixed(b).EmptyViewTemplate = (DataTemplate)n));
    }

    #region BindableLayout Personalized Implementation

    internal static void Add(this Microsoft.Maui.Controls.IBindableLayout layout, object item)
    {
        // A view item goes into the layout through ILayout. Any other item, or a layout that is
        // not an ILayout, uses the Children list instead.
        if (layout is Microsoft.Maui.ILayout l && item is Microsoft.Maui.IView v)
            l.Add(v);
        else
            layout.Children.Add(item);
    }
    
    internal static void Replace(this Microsoft.Maui.Controls.IBindableLayout layout, object item, int index)
    {
        if (layout is Microsoft.Maui.ILayout l && item is Microsoft.Maui.IView v)
            l[index] = v;
        else
            layout.Children[index] = item;
    }
    
    internal static void Insert(this Microsoft.Maui.Controls.IBindableLayout layout, object item, int index)
    {
        if (layout is Microsoft.Maui.ILayout l && item is Microsoft.Maui.IView v)
            l.Insert(index, v);
        else
            layout.Children.Insert(index, item);
    }
    
    internal static void Remove(this Microsoft.Maui.Controls.IBindableLayout layout, object item)
    {
        if (layout is Microsoft.Maui.ILayout l && item is Microsoft.Maui.IView v)
            l.Remove(v);
        else
            layout.Children.Remove(item);
    }
    
    internal static void RemoveAt(this Microsoft.Maui.Controls.IBindableLayout layout, int index)
    {
        // No item is involved here, so only the layout's type decides which path is taken.
        if (layout is Microsoft.Maui.ILayout l)
            l.RemoveAt(index);
        else
            layout.Children.RemoveAt(index);
    }

    internal static void Clear(this Microsoft.Maui.Controls.IBindableLayout layout)
    {
        if (layout is Microsoft.Maui.ILayout l)
            l.Clear();
        else
            layout.Children.Clear();
    }

    #endregion
}
