/*
 * Binds each of the page's six nav bar buttons to one shared navigation command, with each button
 * passing its own page target as the command parameter.
 */
using System;
using Microsoft.Maui.Controls;
using JalmeRio.Enums;
using JalmeRio.ViewModels;
using Syncfusion.Maui.Buttons;

namespace JalmeRio.Views;

public partial class AboutPage : ContentPage, IDisposable
{
    #region Setup

    #region View Menu Buttons
    private void SetupNavBarMenuButtons ()
    {
        SetupCommandsForMenuButton (ConnectionButton, NavigationTargets.ConnectionPage);
        SetupCommandsForMenuButton (ForceDataButton, NavigationTargets.ForceDataPage);
        SetupCommandsForMenuButton (TorqueDataButton, NavigationTargets.TorqueDataPage);
        SetupCommandsForMenuButton (LiveGraphButton, NavigationTargets.LiveGraphPage);
        SetupCommandsForMenuButton (SettingsButton, NavigationTargets.SettingsPage);
        SetupCommandsForMenuButton (AboutButton, NavigationTargets.AboutPage);
    }

    // Since command bindings don't work inside SF button template, adding them here manually.
    private void SetupCommandsForMenuButton ( SfButton button, NavigationTargets target )
    {
        // The path is resolved against the button's BindingContext by name, so renaming that
        // command breaks navigation without a compile error.
        button.SetBinding (SfButton.CommandProperty, "NavigationHandlerCommand");
        // A fixed value rather than a binding: the command receives this enum value when the
        // button is tapped.
        button.SetValue (SfButton.CommandParameterProperty, target);
    }
    #endregion View Menu Buttons
    #endregion Setup
}
