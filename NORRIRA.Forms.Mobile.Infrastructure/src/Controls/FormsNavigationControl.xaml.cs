using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using NORRIRA.Forms.Mobile.Infrastructure.Events;

namespace NORRIRA.Forms.Mobile.Infrastructure.Controls;

public partial class FormsNavigationControl : Grid
{
	// Public Variables
	public EventHandler<StepChangedEventArgs> StepChanged;
	public static readonly BindableProperty FormTitleProperty =
		BindableProperty.Create(nameof(FormTitle), typeof(string), typeof(FormsNavigationControl), default(string), BindingMode.TwoWay);


	// Private Variables
	bool isBusy;

	public FormsNavigationControl()
		{
			InitializeComponent();

            Loaded += NavigationControl_Loaded;

            // We are binding in code behind, so lets update BindingContext to self	
            BindingContext = this;
    }

    // Public Properties
    public string FormTitle
    {
	    get => (string)GetValue(FormTitleProperty);
	    set => SetValue(FormTitleProperty, value);
    }

	public void AddChildren(params IView[] children)
	{
		foreach (var child in children)
		{
			Children.Add(child);
		}

		SetNavigationButtonState(GetCurrentIndex(), WizardChildren.Count);
	}
	
	/// <summary>
	/// Button state is recomputed once the view has loaded, because steps may be added before then.
	/// </summary>
	private void NavigationControl_Loaded(object sender, EventArgs e)
	{
		// Calculate Buttons Initial State After View Renders
		// and View as a Grid.Width value, instead of a -1 value;
		SetNavigationButtonState(GetCurrentIndex(), WizardChildren.Count);
	}

    private void SetNavigationButtonState(int currentIndex, int views)
    {
	    PrevEnabled = currentIndex > 0;
	    // With 3 steps, index 2 disables Next and index 0 disables Prev. Index -1, meaning nothing
	    // is visible, disables both.
	    NextEnabled = currentIndex >= 0 && !((views - 1) == currentIndex);
    }

    protected override void OnChildAdded(Element child)
	{
		base.OnChildAdded(child);

        // Header and Form are added during InitializeComponent before their fields are set, so
        // null fields mean a layout child is arriving, not a step.
        if (Form == null || Header == null ||
            child.Id == Form.Id || child.Id == Header.Id)
        {
            return;
        }

        if (child is VisualElement visualChild)
		{
			// For all active content, put in Row 1 of Grid
			SetRow(child, 1);
			// The step is already in Children here, so a count of 1 means it is the first step.
			// That step starts on screen, while later steps are parked 1000 units to the right
			// until a move slides them in.
			visualChild.TranslationX = IsFirstItem() ? 0 : 1000;
		}
	}

	bool IsFirstItem() => WizardChildren.Count == 1;
	/// <summary>
	/// The current step is the first visible one in child order, so only one step should be visible
	/// at a time or earlier visible steps win.
	/// </summary>
	public int GetCurrentIndex()
	{
		var children = WizardChildren;
		for (var i = 0; i < children.Count; i++)
		{
			if (children[i] is VisualElement visualChild && visualChild.IsVisible)
			{
				return i;
			}
		}

		// There should never be a time when there are no items visible,
		// But return -1 if none are visible, the children are still being initialized, etc.
		return -1;
	}

	/// <summary>
	/// Steps are the grid's children minus Form and Header, so every index here counts steps only,
	/// with 0 as the first step.
	/// </summary>
	IList<IView> WizardChildren => Children
		.Except(new IView[] { Form, Header }).ToList();

	[RelayCommand]
	public async Task Back()
	{
		// Get Current Index
		var currentIndex = GetCurrentIndex();

		// If Current Index Fail, then Exit early
		if (currentIndex < 0)
		{
			return;
		}

		// Lets decrease the currentIndex by 1, slide it out of view, and then remove the IsVisible value
		var nextIndex = currentIndex - 1;

		// If nextIndex is -1, we are at the start, and there are no more views to go back to
		if (nextIndex < 0)
		{
			// Clamping to 0 makes the equality check below end the call on the first step.
			nextIndex = 0;
		}

		// If nextIndex and Current Index are the same, then early exit
		if (currentIndex == nextIndex)
		{
			return;
		}

		// If the view is busy, then exit early
		if (isBusy)
		{
			return;
		};

		// The flag blocks a second move from starting while the 200 ms slide is still running.
		isBusy = true;
		await GoToPreviousScreen(currentIndex, nextIndex);
		isBusy = false;
	}

	[RelayCommand]
	public async Task Forward()
	{
		// Get Current Index
		var currentIndex = GetCurrentIndex();

		// Lets increase the currentIndex by 1, slide it gets out of view, and then remove the IsVisible value
		var nextIndex = currentIndex + 1;

		// If nextIndex is out of bounds, then we are at the end; and nextIndex = currentIndex
		if (nextIndex >= WizardChildren.Count)
		{
			// Clamping to the current index makes the equality check below end the call on the
			// last step.
			nextIndex = currentIndex;
		}

		// If nextIndex and Current Index are the same, then early exit
		if (currentIndex == nextIndex)
		{
			return;
		}

		// If the view is busy, then exit early
		if (isBusy)
		{
			return;
		};

		isBusy = true;
		await GoToNextScreen(currentIndex, nextIndex);
		isBusy = false;
	}

	async Task MoveViews(VisualElement currentView, VisualElement nextView, double nextViewTarget, double currentViewTarget)
	{
		await Task.WhenAll(
			nextView.TranslateTo(nextViewTarget, 0, 200, Easing.CubicInOut),
			currentView.TranslateTo(currentViewTarget, 0, 200, Easing.CubicInOut)
		);

		// Set the Current View to false, because we don't want the user hitting back button and messing up the animation
		currentView.IsVisible = false;

		// Next Reset the animated view back to 0, so we get the proper state when going back
		currentView.TranslationX = 0;

		// The buttons are refreshed only after the old step is hidden, so GetCurrentIndex finds
		// the new step.
		SetNavigationButtonState(GetCurrentIndex(), WizardChildren.Count);
	}

	async Task GoToPreviousScreen(int currentIndex, int nextIndex)
	{
		var currentView = WizardChildren[currentIndex] as VisualElement;
		var nextView = WizardChildren[nextIndex] as VisualElement;

		// If we fail to cast the views for animation, then exit early
		if (currentView is null || nextView is null)
		{
			return;
		}

		// The previous step starts one control width to the left and slides to 0 while the current
		// step slides right by the same width.
		nextView.TranslationX = -1 * Width;
		nextView.IsVisible = true;
		await MoveViews(currentView, nextView, 0, Width);
		// StepChanged fires only after the animation ends and the views are swapped. It reports
		// the old index, then the new one.
		StepChanged?.Invoke(this, new StepChangedEventArgs(currentIndex, nextIndex));
    }

	async Task GoToNextScreen(int currentIndex, int nextIndex)
	{
		var currentView = WizardChildren[currentIndex] as VisualElement;
		var nextView = WizardChildren[nextIndex] as VisualElement;

		// If we fail to cast the views for animation, then exit early
		if (currentView is null || nextView is null)
		{
			return;
		}

		// This mirrors the backward move: the next step enters from the right and the current step
		// leaves to the left.
		nextView.TranslationX = Width;
		nextView.IsVisible = true;
		await MoveViews(currentView, nextView, 0, -1 * Width);
		StepChanged?.Invoke(this, new StepChangedEventArgs(currentIndex, nextIndex));
    }

    public static readonly BindableProperty PrevEnabledProperty =
        BindableProperty.Create(nameof(PrevEnabled), typeof(bool), typeof(FormsNavigationControl), default(bool), BindingMode.TwoWay);

    public bool PrevEnabled
    {
        get => (bool)GetValue(PrevEnabledProperty);
        set => SetValue(PrevEnabledProperty, value);
    }

    public static readonly BindableProperty NextEnabledProperty =
        BindableProperty.Create(nameof(NextEnabled), typeof(bool), typeof(FormsNavigationControl), default(bool), BindingMode.TwoWay);

    public bool NextEnabled
    {
        get => (bool)GetValue(NextEnabledProperty);
        set => SetValue(NextEnabledProperty, value);
    }
}
