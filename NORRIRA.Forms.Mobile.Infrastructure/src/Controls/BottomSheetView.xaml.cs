/*
 * Slides a sheet up from below a parent view, lets the user drag it by a handle between a top
 * position and half the parent's height, and slides it out again on close. The sheet's position is
 * the top margin of BottomSheet, and every move goes through AnimateBottomSheetTo. That method
 * sets _isAnimating and clears it when the slide ends, so drags and show requests are ignored
 * mid-slide.
 */
using CommunityToolkit.Mvvm.Input;
using LANBERO.Mobile.Infrastructure.Controls;

namespace NORRIRA.Forms.Mobile.Infrastructure.Controls;
public partial class BottomSheetView : Border
{
    #region Declarations

    private readonly View _parentView;
    private readonly double _parentHiddenMargin = 500;
    private readonly float _topPadding;
    private double _startY;
    /// <summary>
    /// Half the parent height, set by ShowBottomSheet; it is both the resting point and the
    /// threshold for where a released drag settles.
    /// </summary>
    private double _halfwayMargin;
    private bool _isAnimating;

    #endregion

    public event Action? CloseRequested;

    public BottomSheetView(View parentView, float topPadding = 0)
    {
        _parentView = parentView;
        _topPadding = topPadding;

        InitializeComponent();

        var panGesture = new PanGestureRecognizer();
        panGesture.PanUpdated += OnPanUpdated;
        DragHandle.GestureRecognizers.Add(panGesture);
        IsVisible = false;

        Close.Command = new Command(OnCloseButtonClickedRelay);
    }

    public void SetContent(View content)
    {
        DynamicContent.Clear();
        DynamicContent.Add(content);
    }
    public async Task ShowBottomSheet()
    {
        if (!IsVisible && !_isAnimating)
        {
            BottomSheet.Margin = new Thickness(0, _parentView.Height, 0, 0);
            BottomSheet.IsVisible = true;

            // Set the top offset after determining the parent height:
            var parentHeight = Math.Max(_parentView.Height, 50);
            // For example, a parent 800 high gives 400, while a parent not yet laid out (height 0)
            // gives 25 from the floor of 50.
            _halfwayMargin = parentHeight / 2;

            AnimateBottomSheetTo(_halfwayMargin);

            await Task.Delay(50);
        }
    }

    [RelayCommand]
    private async void OnCloseButtonClickedRelay()
        => CloseBottomSheet();

    private void OnPanUpdated(object? sender, PanUpdatedEventArgs e)
    {
        if (_isAnimating) return;

        switch (e.StatusType)
        {
            case GestureStatus.Started:
                // TotalY is measured from the gesture start, so the starting margin is kept to add
                // it to.
                _startY = BottomSheet.Margin.Top;
                break;

            case GestureStatus.Running:
                // The margin stays between 0 and _parentHiddenMargin (500) however far the finger
                // moves.
                var translationY = Math.Max(0, Math.Min(_startY + e.TotalY, _parentHiddenMargin));
                BottomSheet.Margin = new Thickness(0, translationY, 0, 0);
                break;

            case GestureStatus.Completed:
                var finalPosition = BottomSheet.Margin.Top;
                // The sheet snaps to _topPadding if it is released above halfway or dragged
                // upward, and otherwise to halfway; released exactly at halfway with no net
                // movement, it stays put.
                if (finalPosition < _halfwayMargin || e.TotalY < 0)
                {
                    AnimateBottomSheetTo(_topPadding);
                }
                else if (finalPosition > _halfwayMargin || e.TotalY > 0)
                {
                    AnimateBottomSheetTo(_halfwayMargin);
                }
                break;

            default:
                break;
        }
    }

    private void AnimateBottomSheetTo(double targetMargin, Action? action = null)
    {
        _isAnimating = true;
        // Moves the top margin from its current value to the target over 300 ms in 16 ms steps; on
        // finishing, it clears the flag and runs the optional follow-up.
        new Animation(v => BottomSheet.Margin = new Thickness(0, v, 0, 0), BottomSheet.Margin.Top, targetMargin)
            .Commit(this, "BottomSheetAnimation", 16, 300, Easing.SinOut, (v, c) =>
            {
                _isAnimating = false;
                action?.Invoke();
            });
    }

    public void CloseBottomSheet()
    {
        // BottomSheet is hidden only after the slide ends, but CloseRequested fires at once.
        AnimateBottomSheetTo(_parentView.Height, () => BottomSheet.IsVisible = false);
        CloseRequested?.Invoke();
    }
}
