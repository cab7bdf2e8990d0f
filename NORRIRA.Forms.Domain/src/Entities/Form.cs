/*
 * Models a form as pages of view items, built up through AddPage, and finds the image URLs stored
 * in its submitted data. GetImages gives one path per image field: a top-level field's id, or a
 * section id joined to the field id with "[]" when the section allows multiple instances and "."
 * otherwise. It looks only one level inside a section. GetImagePaths resolves each path against a
 * DictionaryDataSource, running a "[]" path once per entry of the section's list. Results are
 * produced lazily and can contain null where no URL is found.
 */
using System.Collections.Immutable;
using NORRIRA.Forms.Interface.Adapter.Providers;

namespace NORRIRA.Forms.Domain.Entities;

public class Form
{
    public required string Title { get; set; }
    public required string Description { get; set; }
    public List<Page> Pages { get; set; } = [];
    
    public Form AddPage(Page page)
    {
        Pages.Add(page);
        return this;
    }

    /// <summary>
    /// Flattens the view items of every page, in page order; a section comes back as one item and
    /// its fields are not expanded.
    /// </summary>
    public IEnumerable<ViewItem> GetFields() =>
        from x in Pages.SelectMany(x => x.ViewItems)
        select x;
    
    /// <summary>
    /// Yields the given page's items without checking that the page belongs to this form.
    /// </summary>
    public IEnumerable<ViewItem> GetFields(Page page)
    {
        foreach (var x in page.ViewItems)
        {
            yield return x;
        }
    }

    
    private IEnumerable<string> GetImages()
    {
        foreach (var x in Pages.SelectMany(x => x.ViewItems))
        {
            if (x is ImageField imageField)
            {
                yield return imageField.Id;
            }
            else if (x is Section section)
            {
                foreach (var field in section.Fields)
                {
                    if (field is ImageField imageFieldInSection)
                    {
                        // Example: section "rooms" with image field "photo" gives "rooms[]photo"
                        // when HasMultiple is set and "rooms.photo" otherwise.
                        if (section.HasMultiple)
                            yield return $"{section.Id}[]{imageFieldInSection.Id}";
                        else
                            yield return $"{section.Id}.{imageFieldInSection.Id}";
                    }
                }
            }
        }
    }

    public IEnumerable<string> GetImagePaths(DictionaryDataSource dataSource)
    {
        // Collect all image paths from the form that need to be set
        foreach (var path in GetImages())
        {
            if (path.Contains("[]"))
            {
                // "rooms[]photo" splits into "rooms", the key of the list of entries, and "photo",
                // the id looked up inside each entry.
                var pathSegments = path.Split("[]");

                var field = pathSegments[0];
                var value = dataSource.GetValue(field);

                if (value != null)
                {
                    var entries = value as List<Dictionary<String, Object>>;
                    var nestedPath = pathSegments[1];
                    // One item data source is reused, and UpdateSource loads each entry into it
                    // before that entry's nested path is resolved.
                    var itemDataSource = new DictionaryDataSource(new Dictionary<string, object>());
                    foreach (var item in entries)
                    {
                        itemDataSource.UpdateSource(item);
                        foreach (var imagePath in GetImagePaths(itemDataSource, nestedPath))
                            yield return imagePath;
                    }
                }
            }
            else
            {
                // imageField is path
                foreach (var imagePath in GetImagePaths(dataSource, path))
                    yield return imagePath;
            }
        }
    }

    private static IEnumerable<string> GetImagePaths(DictionaryDataSource dataSource, string path)
    {
        if (dataSource.GetValue(path) is List<Dictionary<string, object>> images)
        {
            // A multi-image field stores a list of entries, each holding its picture under "image".
            foreach (var image in images)
                yield return (image.GetValueOrDefault("image") as Dictionary<string, object>)?.GetValueOrDefault("imageUrl") as string;
            // Stops here so that a list-valued field is not also looked up as a single image.
            yield break;
        }
        // A single image is read from the key path + ".imageUrl", for example
        // "rooms.photo.imageUrl".
        var imagePath = dataSource.GetValue(path + ".imageUrl");
        yield return imagePath as string;
    }
}
