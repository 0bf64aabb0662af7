/*
 * Builds the active navigation icon as a label, styled from page or application resources when a
 * matching style exists.
 */
using Microsoft.Maui.Controls;

namespace JalmeRio.Views;

public partial class AboutPage : ContentPage
{
  private object LoadActiveNavIconTemplate()
  {
    var label = new Label
    {
      Text = "\ue5d2"
    };
    // The page's own resources take priority; without a current application, the lookup counts as
    // not found.
    if (Resources.TryGetValue("navMenuLabelActive", out var style)
        || (Application.Current?.Resources.TryGetValue("navMenuLabelActive", out style) ?? false))
    {
      // A non-Style value under that key leaves the style null.
      label.Style = style as Style;
    }
    return label;
  }
}
