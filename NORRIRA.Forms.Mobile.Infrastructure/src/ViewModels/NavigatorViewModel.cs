/*
 * Receives the "AppForm" navigation query value into Form, for views bound to this model.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;
using NORRIRA.Forms.Mobile.Domain.Entities;

namespace NORRIRA.Forms.Mobile.Infrastructure.ViewModels;

[QueryProperty(nameof(Form), "AppForm")]
public partial class NavigatorViewModel : ObservableObject
{
    /// <summary>
    /// The generated setter raises change notifications when the value changes.
    /// </summary>
    [ObservableProperty]
    public partial AppForm? Form { get; set; }
}
