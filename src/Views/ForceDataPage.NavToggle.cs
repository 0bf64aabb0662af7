/*
 * Builds a label for the navigation toggle and styles it from a named resource when one is found.
 */
using System;

using Microsoft.Maui.Controls;

namespace JalmeRio.Views;

public partial class ForceDataPage : ContentPage, IDisposable
{
    object LoadNavToggleTemplate()
    {
        var label = new Label()
        {
            Text = "\uE5D2"
        };

        // Page resources are checked first, so a page-level style wins over the application's; if
        // neither has the key, the label stays unstyled.
        if (Resources.TryGetValue("navMenuLabelActive", out var style) || (Application.Current != null && Application.Current.Resources.TryGetValue("navMenuLabelActive", out style)))
        {
            label.Style = (Style)style;
        }

        return label;
    }
}
