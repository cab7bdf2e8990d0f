/*
 * Builds a read-only detail view for one Job entirely in code. The constructor copies the job's
 * name, state, coordinates and a state-based status text into labels once, so later changes to the
 * job do not show here. Caption and value labels go into a two-column grid, everything stacks
 * inside a scroll view, and a Dismiss button pops the page from the modal stack, so the page
 * expects to be shown modally.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using NORRIRA.Forms.Mobile.Domain.Entities;

namespace NORRIRA.Forms.Mobile.Infrastructure.Views;

public partial class JobDetailsPage : ContentPage
{
    private readonly Label _titleLabel;
    private readonly Label _stateLabel;
    private readonly Label _locationLabel;
    private readonly Label _statusLabel;

    public JobDetailsPage(Job job)
    {
        
        Title = "Job Details";

        _titleLabel = new Label
        {
            Text = job.Name,
            FontSize = 24,
            FontAttributes = FontAttributes.Bold
        };

        _stateLabel = new Label
        {
            Text = job.State.ToString(),
            FontSize = 18
        };

        var locationLabel = new Label
        {
            Text = "Location:",
            FontAttributes = FontAttributes.Bold
        };

        _locationLabel = new Label
        {
            Text = $"{job.Latitude}, {job.Longitude}"
        };

        var statusLabel = new Label
        {
            Text = "Status:",
            FontAttributes = FontAttributes.Bold
        };

        // Any JobState other than InProgress and Completed falls to the default arm and shows
        // "Pending !".
        _statusLabel = new Label
        {
            Text = job.State switch
            {
                JobState.InProgress => "In Progress ⌛",
                JobState.Completed => "Completed ✓",
                _ => "Pending !"
            }
        };

        var dismissButton = new Button
        {
            Text = "Dismiss",
            HorizontalOptions = LayoutOptions.Fill,
            Margin = new Thickness(0, 20, 0, 0)
        };


        dismissButton.Clicked += async (s, e) =>
        {
            await Navigation.PopModalAsync();
        };

        // The Auto column fits the widest caption, and the star column gives the values the
        // remaining width.
        var grid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Star }
            },
            RowSpacing = 10
        };

        // Add takes the column before the row, so captions sit in column 0 and values in column 1.
        grid.Add(locationLabel, 0, 0);
        grid.Add(_locationLabel, 1, 0);
        grid.Add(statusLabel, 0, 1);
        grid.Add(_statusLabel, 1, 1);

        // Scrolling keeps the Dismiss button reachable when long text overflows a small screen.
        var scroll = new ScrollView();

        scroll.Content = new VerticalStackLayout
        {
            Spacing = 15,
            Padding = 20,
            Children =
            {
                _titleLabel,
                _stateLabel,
                grid,
                dismissButton
            }
        };


        Content = scroll;
    }
}
