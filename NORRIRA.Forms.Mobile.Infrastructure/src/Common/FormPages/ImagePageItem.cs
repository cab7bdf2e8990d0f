/*
 * Image field that keeps photos in Value as dictionaries. Single mode stores one {fileName,
 * imageUrl} dictionary. Multi-select mode stores a list of dictionaries, each holding that pair
 * under "image". Thumbnails and SelectedImage are derived from Value on every read, and
 * SelectedIndex picks the thumbnail shown. UploadCommand asks for Camera or Photos, compresses the
 * photo to a JPEG in the app data directory and stores its generated name through SetValue.
 * DeleteCommand removes the selected entry.
 */
using Microsoft.Maui.Graphics.Platform;
using NORRIRA.Forms.Shared.Enums;


namespace NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;

public sealed class ImagePageItem : PageItem
{
    private int _selectedIndex;

    public bool IsMultiSelect { get; set; } = false;

    public Command UploadCommand { get; }
    public Command DeleteCommand { get; }

    public ImagePageItem(string fieldId, string element) : base(fieldId, element)
    {
        DeleteCommand = new(OnDeleteImage);
        UploadCommand = new(OnUploadImage);

        SelectedIndex = 0;

        if (IsMultiSelect && Value == null)
        {
            Value = new List<string>();
        }

        // If multiple images, set SelectedIndex explicitly
        if (IsMultiSelect)
        {
            if (Value is IList<string> firstImages && firstImages.Count > 0)
            {
                SelectedIndex = 0;
                OnPropertyChanged(nameof(SelectedIndex));
                OnPropertyChanged(nameof(SelectedImage));
            }
        }
    }

    /// <summary>
    /// A new index also raises SelectedImage, because multi-select mode reads the image from the
    /// index.
    /// </summary>
    public int SelectedIndex
    {
        get => _selectedIndex;
        set
        {
            if (_selectedIndex != value)
            {
                _selectedIndex = value;
                OnPropertyChanged(nameof(SelectedIndex));
                OnPropertyChanged(nameof(SelectedImage));
            }
        }
    }

    /// <summary>
    /// In multi-select mode this returns the thumbnail at SelectedIndex, or null when the index is
    /// out of range. Single mode ignores the index and returns the stored imageUrl. The setter
    /// moves SelectedIndex only in multi-select mode, and only when the URL is among the
    /// thumbnails.
    /// </summary>
    public string SelectedImage
    {
        get
        {
            if (IsMultiSelect)
            {
                var images = Thumbnails;
                if (SelectedIndex >= 0 && SelectedIndex < images.Count)
                {
                    return images[SelectedIndex];
                }
            }
            else if (Value is Dictionary<string, object> dict &&
                     dict.TryGetValue("imageUrl", out var image))
            {
                return image as string;
            }

            return null;
        }
        set
        {
            if (IsMultiSelect)
            {
                int index = Thumbnails.IndexOf(value);
                if (index >= 0)
                {
                    SelectedIndex = index;
                }
            }

            OnPropertyChanged(nameof(SelectedImage));
        }
    }

    /// <summary>
    /// Built anew on each read. Entries that lack "image" or "imageUrl", or whose URL is not a
    /// string, are skipped. Thumbnail positions therefore match Value's list only while every entry
    /// is well formed.
    /// </summary>
    public IList<string> Thumbnails
    {
        get
        {
            var items = new List<string>();

			if (IsMultiSelect && Value is IList<Dictionary<string, object>> multipleImages)
			{
				foreach (var item in multipleImages)
				{
					if (item.TryGetValue("image", out var imageValue) &&
						imageValue is Dictionary<string, object> innerDict &&
						innerDict.TryGetValue("imageUrl", out var url) &&
						url is string imageUrl)
					{
						items.Add(imageUrl);
					}
				}
			}
			else if (!IsMultiSelect && Value is Dictionary<string, object> singleImage &&
					 singleImage.TryGetValue("imageUrl", out var singleUrl) &&
					 singleUrl is string singleImageUrl)
			{
				items.Add(singleImageUrl);
			}

	
			return items;
        }
    }

    private void OnDeleteImage()
    {
        if (IsMultiSelect)
        {
            if (Value is IList<Dictionary<string, object>> multipleImages &&
                SelectedIndex >= 0 && SelectedIndex < multipleImages.Count)
            {
                // Removes only the list entry; the image file on disk stays where it is. The list is
                // set again so the removal is saved.
                multipleImages.RemoveAt(SelectedIndex);
                this.SetValue(multipleImages);

                // Keeps the index in range. Deleting index 2 of three items leaves two and moves
                // to index 1; deleting the only item gives -1.
                if (SelectedIndex >= multipleImages.Count)
                    SelectedIndex = multipleImages.Count - 1;
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(SelectedImage))
            {
                // The stored imageUrl is the bare generated file name, so it is resolved against
                // the app data directory before the file is deleted.
                var filePath = Path.Combine(FileSystem.AppDataDirectory, SelectedImage);
			    if (File.Exists(filePath))
			    {
				    File.Delete(filePath);
			    }
            }

			Value = null;
            SelectedIndex = -1;
        }

        OnPropertyChanged(nameof(Value));
        OnPropertyChanged(nameof(SelectedIndex));
        OnPropertyChanged(nameof(SelectedImage));
        OnPropertyChanged(nameof(Thumbnails));
    }

    private async void OnUploadImage()
    {
        var action = "Camera";
        // If there is no current application or page, the result is null, which ends the method
        // the same way Cancel does.
        action = await (Microsoft.Maui.Controls.Application.Current?.MainPage?.DisplayActionSheet("Select Image Source", "Cancel", null, "Camera", "Photos") ?? Task.FromResult<string>(null));

        if (!string.IsNullOrEmpty(action) && action != "Cancel")
        {
            await ProcessImageSourceAction(action);
        }
    }

    private async Task ProcessImageSourceAction(string action)
    {
        string fileName;

        if (action == "Camera")
        {
            fileName = await ProcessPhotoAsync(() => MediaPicker.Default.CapturePhotoAsync());
        }
        else if (action == "Photos")
        {
            fileName = await ProcessPhotoAsync(() => MediaPicker.Default.PickPhotoAsync());
        }
        else
        {
            return;
        }

		if (!string.IsNullOrEmpty(fileName))
		{
			// ProcessPhotoAsync returns a bare file name, so fileName and imageUrl end up equal.
			var fileNameOnly = Path.GetFileName(fileName);

			if (IsMultiSelect)
			{			
				var newImage = new Dictionary<string, object>
				{
					{
						"image", new Dictionary<string, object>
						{
							{ "fileName", fileNameOnly },
							{ "imageUrl", fileName }
						}
					}
				};

				// Only a concrete List is appended to; any other Value is replaced by a new
				// one-item list. Selecting Thumbnails.Count - 1 shows the newly added image.
				if (Value is List<Dictionary<string, object>> existingList)
				{					
					existingList.Add(newImage);
					this.SetValue(existingList);
				}
				else
				{					
					var updatedList = new List<Dictionary<string, object>> { newImage };
					this.SetValue(updatedList);
				}

				SelectedIndex = Thumbnails.Count - 1;
			}
			else
			{
				var jsonImageData = new Dictionary<string, object>
				{
					{ "fileName", fileNameOnly },
					{ "imageUrl", fileName }
				};
				this.SetValue(jsonImageData);
				SelectedIndex = 0;
			}

			OnPropertyChanged(nameof(SelectedIndex));
			OnPropertyChanged(nameof(SelectedImage));
			OnPropertyChanged(nameof(Thumbnails));
		}
    }


	private async Task<string?> ProcessPhotoAsync(Func<Task<FileResult?>> pickOrCapturePhotoAsync)
	{
		try
		{
			var photo = await pickOrCapturePhotoAsync();
			if (photo != null)
			{	
				// The size budget is 460800 bytes, that is 450 KiB. The first encoding below
				// passes no quality.
				long maxSizeInBytes = 460800L;
					
				int qualityStep = 15;

				string fileName = $"{Guid.NewGuid()}.jpg";
				var localFilePath = Path.Combine(FileSystem.AppDataDirectory, fileName);

				using var sourceStream = await photo.OpenReadAsync();
				int quality = 85;

				using var platformImage = PlatformImage.FromStream(sourceStream);
				byte[] imageBytes = await platformImage.AsBytesAsync(ImageFormat.Jpeg);
				int currentSize = imageBytes.Length;

				// Re-encodes at falling quality until the image is under budget or quality reaches
				// 5 or less. With a fixed step: 85, 70, 55, 40, 25, 10; since 10 is below the step
				// of 15 it is halved to 5, which ends the loop. An overshoot between 50 and 105
				// KiB shrinks the step from 15 to 10, then 6, then 5.
				while (quality > 5 && currentSize > maxSizeInBytes)
				{
					byte[] resizedBytes = await platformImage.AsBytesAsync(ImageFormat.Jpeg, quality / 100f);

					// Stops once quality is 30 or less and a re-encode yields the same byte count
					// as the previous bytes.
					if (imageBytes.Length == resizedBytes.Length && quality <= 30)
					{
						break;
					}

					currentSize = resizedBytes.Length;

					long diff = currentSize - maxSizeInBytes;

					if (diff > 0 && diff > 50 * 1024 && diff < 105 * 1024)
					{
						qualityStep = (int)Math.Max(5, qualityStep / 1.5f);
					}

					imageBytes = resizedBytes;

					if (quality < qualityStep)
					{
						quality = (int)Math.Max(1, quality / 2.0f);
					}
					else
					{
						quality -= qualityStep;
					}
				}

				// The last bytes are written even if still over budget. Any exception while
				// picking, encoding or writing is swallowed, and null is returned.
				await File.WriteAllBytesAsync(localFilePath, imageBytes);

				return fileName;
			}
		}
		catch (Exception)
		{
		}
		return null;
	}
}
