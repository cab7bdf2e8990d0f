/*
 * Builds the data template for an image field: a square preview with delete and upload icons
 * placed in its top-right corner, above a horizontal strip of thumbnails, all wrapped in the
 * shared field container with a label and error display. Every control binds to the item's
 * context. SelectedImage drives the preview, the icons' visibility and the strip's selection,
 * while UploadCommand, DeleteCommand, Thumbnails and IsMultiSelect feed the rest. Picking a
 * thumbnail updates SelectedImage through a two-way binding and, through a static handler, the
 * item's SelectedIndex.
 */
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Controls.Shapes;
using NORRIRA.Forms.Mobile.Infrastructure.Common.Converters;
using NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;
using LANBERO.Mobile.Infrastructure.Common.Helpers;
using LANBERO.Mobile.Infrastructure.Controls;

namespace NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates.PageFieldsTemplate;
public static class ImageFieldTemplate
{
    public static DataTemplate BuildTemplate()
    {
        // Each invocation builds a fresh grid, so no controls are shared between rendered items;
        // the inner template handed to the container returns that same grid.
        return new DataTemplate(() =>
        {
            var grid = CreateMainGrid();

            // Image container with overlays
            var imageContainer = CreateImageContainer();
            grid.Add(imageContainer, 0, 0);

            // Thumbnails in bottom
            var thumbnailsView = CreateThumbnailsCollectionView();
            grid.Add(thumbnailsView, 0, 1);

            return FieldContainerTemplate.CreateFieldContainer(
                "Label",
                new DataTemplate(() => grid),
                isContainer: false,
                showError: true
            );
        });
    }

    /// <summary>
    /// The image row takes the remaining height (Star) and the thumbnail row only what the strip
    /// needs (Auto), with 15 units between them.
    /// </summary>
    private static Grid CreateMainGrid()
    {
        return new Grid
        {
            Padding = 0,
            VerticalOptions = LayoutOptions.Center,
            RowSpacing = 15,
            ColumnSpacing = 0,
            RowDefinitions =
            {
                // Image container height
                new RowDefinition { Height = GridLength.Star },
                // Thumbnails height
                new RowDefinition { Height = GridLength.Auto }
            }
        };
    }

    private static Frame CreateImageContainer()
    {
        // Image row with preview and overlays
        Image previewImage = new()
        {
            Aspect = Aspect.AspectFit,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            Margin = 10
        };
        // The qualified name picks the project's converter rather than MAUI's own
        // ImageSourceConverter type; SelectedImage passes through it before becoming the image
        // source.
        previewImage.SetBinding(Image.SourceProperty, "SelectedImage", converter: new Converters.ImageSourceConverter());
        // Bounds 0,0,1,1 with every flag proportional make the image fill the whole overlay
        // layout.
        AbsoluteLayout.SetLayoutBounds(previewImage, new Rect(0, 0, 1, 1));
        AbsoluteLayout.SetLayoutFlags(previewImage, AbsoluteLayoutFlags.All);

        var deleteButton = CreateDeleteButton();
        // With position-proportional flags, x=1 and y=0 pin the icon to the top-right corner at
        // its own size.
        AbsoluteLayout.SetLayoutBounds(deleteButton, new Rect(1, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
        AbsoluteLayout.SetLayoutFlags(deleteButton, AbsoluteLayoutFlags.PositionProportional);

        // The upload icon takes the same spot as the delete icon. Which one shows follows
        // SelectedImage, through NullToVisibilityInvertConverter here and
        // NullToVisibilityConverter for delete.
        var uploadImageButton = CreateUploadButton();
        AbsoluteLayout.SetLayoutBounds(uploadImageButton, new Rect(1, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
        AbsoluteLayout.SetLayoutFlags(uploadImageButton, AbsoluteLayoutFlags.PositionProportional);

        AbsoluteLayout absoluteLayout = new();
        absoluteLayout.Children.Add(previewImage);
        absoluteLayout.Children.Add(deleteButton);
        // Children are added in this order, so both icons draw above the preview.
        absoluteLayout.Children.Add(uploadImageButton);

        var frame = new Frame
        {
            Content = absoluteLayout,
            BorderColor = Colors.Transparent,
            CornerRadius = 5,
            Padding = 0,
            HasShadow = false,
            BackgroundColor = Colors.Transparent,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start
        };
        // Keeps the preview square: each size change sets the height request to the current width,
        // e.g. a frame 320 wide asks for 320 high.
        frame.SizeChanged += (sender, e) =>
        {
            if (sender is Frame fr)
                fr.HeightRequest = fr.Width;
        };
        return frame;
    }

    private static LANBEROIcon CreateUploadButton()
    {
        var uploadButton = new LANBEROIcon
        {
            ImageSource = "photo_camera.png",
            TintColor = Colors.Black,
            HeightRequest = 35,
            WidthRequest = 100,
            Color = Colors.Black,
            BackgroundColor = Colors.White,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.End,
            Margin = 10,
        };
        // Tapping runs the item's UploadCommand.
        uploadButton.SetBinding(LANBEROIconProperties.CommandProperty, "UploadCommand");
        uploadButton.SetBinding(VisualElement.IsVisibleProperty, "SelectedImage", converter: new NullToVisibilityInvertConverter());
        return uploadButton;
    }

    private static LANBEROIcon CreateDeleteButton()
    {
        var deleteButton = new LANBEROIcon
        {
            ImageSource = "delete.png",
            TintColor = Colors.Red,
            HeightRequest = 35,
            WidthRequest = 100,
            Color = Colors.Red,
            BackgroundColor = Colors.White,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.End,
            Margin = 10,
        };

        deleteButton.SetBinding(LANBEROIconProperties.CommandProperty, "DeleteCommand");
        deleteButton.SetBinding(VisualElement.IsVisibleProperty, "SelectedImage", converter: new NullToVisibilityConverter());
        return deleteButton;
    }

    private static CollectionView CreateThumbnailsCollectionView()
    {
        var thumbnailsView = new CollectionView
        {
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
            {
                ItemSpacing = 10,
            },

            ItemTemplate = CreateThumbnailItemTemplate(),
            SelectionMode = SelectionMode.Single,
            HorizontalOptions = LayoutOptions.Fill,
            HeightRequest = 60
        };

        // Items come from Thumbnails. Selection is two-way with SelectedImage, so choosing a
        // thumbnail swaps the preview and setting SelectedImage highlights the matching thumbnail.
        // The strip's visibility follows IsMultiSelect.
        thumbnailsView.SetBinding(ItemsView.ItemsSourceProperty, "Thumbnails");
        thumbnailsView.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedImage", BindingMode.TwoWay);
        thumbnailsView.SetBinding(VisualElement.IsVisibleProperty, "IsMultiSelect");

        // Also reports the chosen position as SelectedIndex; see Thumbnails_SelectionChanged.
        thumbnailsView.SelectionChanged += Thumbnails_SelectionChanged;

        return thumbnailsView;
    }

    private static DataTemplate CreateThumbnailItemTemplate()
    {
        return new DataTemplate(() =>
        {
            var border = new Border
            {
                StrokeThickness = 1,
                StrokeShape = new RoundRectangle { CornerRadius = 5 },
                Padding = 0,
                Margin = 5,
                BackgroundColor = Colors.Transparent,
                Content = new Image { Aspect = Aspect.AspectFill, HeightRequest = 50, WidthRequest = 50 }
            };

            // Path "." binds each thumbnail to the item itself, so Thumbnails entries are raw
            // values run through the same converter as the preview.
            border.Content.SetBinding(Image.SourceProperty, new Binding(".", converter: new Converters.ImageSourceConverter()));

            // CollectionView moves a chosen item's root into the Selected state, which here turns
            // the border blue at thickness 2; Normal restores gray at 1.
            VisualStateManager.SetVisualStateGroups(border, new VisualStateGroupList
            {
                new VisualStateGroup
                {
                    Name = "CommonStates",
                    States =
                    {
                        new VisualState
                        {
                            Name = "Normal",
                            Setters =
                            {
                                new Setter { Property = Border.StrokeProperty, Value = Colors.Gray },
                                new Setter { Property = Border.StrokeThicknessProperty, Value = 1 }
                            }
                        },
                        new VisualState
                        {
                            Name = "Selected",
                            Setters =
                            {
                                new Setter { Property = Border.StrokeProperty, Value = Colors.Blue },
                                new Setter { Property = Border.StrokeThicknessProperty, Value = 2 }
                            }
                        }
                    }
                }
            });

            return border;
        });
    }

    /// <summary>
    /// Only a string selection counts; the null-conditional makes a null CurrentSelection compare
    /// false. The index is looked up in the item's Value, not in Thumbnails: with Value
    /// ["a.jpg","b.jpg"], choosing "b.jpg" sets SelectedIndex to 1, and a string absent from Value
    /// gives -1.
    /// </summary>
    private static void Thumbnails_SelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection?.Count > 0 && e.CurrentSelection[0] is string selectedImage)
        {
            if (sender is CollectionView collectionView &&
                collectionView.BindingContext is ImagePageItem viewModel &&
                viewModel.Value is IList<string> thumbnails)
            {
                viewModel.SelectedIndex = thumbnails.IndexOf(selectedImage);
            }
        }
    }
}
