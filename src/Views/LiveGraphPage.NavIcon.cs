/*
 * Builds a data template that makes a fixed-glyph label each time, styled by key from the page's
 * resources and then the application's.
 */
using JalmeRio.ViewModels;
using System.Collections.Concurrent;
using System.ComponentModel;
using Microsoft.Maui.Controls;

namespace JalmeRio.Views;

public partial class LiveGraphPage : ContentPage, IDisposable
{
    private DataTemplate CreateActiveNavIconTemplate()
    {
        return new DataTemplate(() =>
        {
            var label = new Label
            {
                Style = FindStyle("navMenuLabelActive"),
                Text = "\uE5D2"
            };
            return label;
        });
    }

    private Style FindStyle(string key)
    {
        // Page resources are checked first, so a page style overrides an application style with
        // the same key; a non-Style entry under the key falls through.
        if (Resources != null && Resources.TryGetValue(key, out var value) && value is Style pageStyle)
            return pageStyle;

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue) && appValue is Style appStyle)
            return appStyle;

        // Null here leaves the label's Style unset.
        return null;
    }
}
