/*
 * Turns one stored submission into a read-only view: a list of pages, each holding labelled field,
 * image and section items. ProcessFetchViewAsync runs the pre-fetch hook, loads the submission and
 * then the form named by its FormUniqueId metadata, and walks the form's pages. ProcessViewItems,
 * ProcessSection and ProcessField recurse through sections and hand each built item to a callback,
 * which appends it to the current page or section. Inside repeated sections, field conditions are
 * checked against the whole form's data with the current entry in the section's place. Any
 * exception is logged and the view built so far is returned.
 */
using AutoMapper;
using MediatR;

using NORRIRA.Forms.Domain.Common.Expressions;
using NORRIRA.Forms.Domain.Common.Helpers;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;
using NORRIRA.Forms.Interface.Adapter.Interfaces;
using NORRIRA.Forms.Interface.Adapter.Models.DataView;
using NORRIRA.Forms.Interface.Adapter.Providers;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Application.Services;
public abstract class FormViewDataFetchBase : FormDataFetchBase
{
    #region Public Constructors

    /// <summary>
    /// Keeps its own references to the mapper and logger as well as passing them to the base class.
    /// </summary>
    protected FormViewDataFetchBase(
        ISender sender,
        IMapper mapper, 
        ILogger<FormViewDataFetchBase> logger) 
        : base(sender, mapper, logger)
    {
        _mapper = mapper;
        _logger = logger;
    }

    private readonly IMapper _mapper;
    private readonly ILogger<FormViewDataFetchBase> _logger;
    #endregion Public Constructors

    #region Public Methods

    public async Task<FormViewData> ProcessFetchViewAsync(FormDataFetch formDataFetch)
    {
        var formView = new FormViewData();

        try
        {
            // PreFetchAsync runs before any data is read, and PostFetchAsync runs only after the
            // view is fully built. An exception or a missing form skips the post hook.
            await PreFetchAsync(formDataFetch.Metadata, formDataFetch.RequestId);

            var res = await FetchFormDataAsync(formDataFetch.Id, formDataFetch.RequestId, formDataFetch.OwnerId);

            // Uses the "FormUniqueId" metadata entry, the same key FormDataStorageService writes
            // into its single-record response.
            var formUniqueId = res.Metadata!.GetValueOrDefault("FormUniqueId")?.ToString();
            var form = await FetchFormAsync(formUniqueId!);

            // Returns an empty view, without calling PostFetchAsync, when no form is found.
            if (form is null) return formView;

            var dictionarySource = new DictionaryDataSource(
                                                    FormHelper.GetFormData(form, res.FormData!)
                                                );

            foreach (var page in form.Pages)
            {
                // Pages the helper decides to skip are left out entirely. Each kept page gets one
                // DataPage labelled with its title.
                if (!FormHelper.SkipPage(page, form, dictionarySource))
                {
                    var dataPage = new DataPage { Label = page.Title };

                    ProcessViewItems(page.ViewItems, form, dictionarySource, f =>
                    {
                        dataPage.Items.Add(f as DataItem);
                    });

                    formView.Pages.Add(dataPage);
                }
            }

            if (form != null && formDataFetch.IncludeForm)
            {
                res.Form = _mapper.Map<FormResponseDto>(form);
            }

            await PostFetchAsync(formDataFetch.Metadata, formDataFetch.RequestId);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
        }
        return formView;
    }

    private void ProcessViewItems(List<ViewItem> viewItems, Form form, DictionaryDataSource dictionarySource, Action<object?>? action = null, DictionaryDataSource? conditionSource = null)
    {
        foreach (var viewItem in viewItems)
        {
            if (viewItem is FormField field)
            {
                ProcessField(field, form, dictionarySource, action, conditionSource);
            }
            else if (viewItem is Section section)
            {
                // The section's data is looked up by the section id, and the type of that value
                // decides how the section is shown.
                var sectionData = dictionarySource.GetValue(section.Id);

                if (section.HasMultiple)
                {
                    // A repeated section produces no output when its data is missing or is not a
                    // list of dictionaries.
                    if (sectionData is not List<Dictionary<string, object?>> multipleData) continue;

                    for (var i = 0; i < multipleData.Count; i++)
                    {
                        var data = multipleData[i];

                        // Each entry is shown as its own section, with its fields read from that
                        // entry only; conditions see the form's data with this entry in the section's place.
                        ProcessSection(section, form, new DictionaryDataSource(data), action, EntrySource(dictionarySource, section.Id, data));
                    }
                }
                else
                {
                    // A non-repeated section also accepts list data and then shows one section per
                    // entry, as a repeated one would. Any other value produces nothing.
                    if (sectionData is Dictionary<string, object?> singleData)
                    {
                        // Conditions keep reading the caller's source, where this dictionary
                        // already sits under the section id.
                        ProcessSection(section, form, new DictionaryDataSource(singleData), action, dictionarySource);
                        continue;
                    }
                    if (sectionData is List<Dictionary<string, object?>> multipleData)
                    {
                        for (var i = 0; i < multipleData.Count; i++)
                        {
                            var data = multipleData[i];
                            ProcessSection(section, form, new DictionaryDataSource(data), action, EntrySource(dictionarySource, section.Id, data));
                        }
                    }
                }
            }

        }
    }

    /// <summary>
    /// Copies the top-level entries of the form's data into a case-insensitive dictionary and
    /// replaces the section's value with a single entry. The source dictionary is not changed, and
    /// keys that differ only by case would make the copy throw. Example: data {name: "A", items:
    /// [e1, e2]} with section "items" gives {name: "A", items: e2} for the second entry.
    /// </summary>
    private static DictionaryDataSource EntrySource(DictionaryDataSource formSource, string sectionId, Dictionary<string, object?> entry)
        => new(data: new Dictionary<string, object>((Dictionary<string, object>)formSource.GetData(), StringComparer.InvariantCultureIgnoreCase) { [sectionId] = entry });

    private void ProcessSection(Section section, Form form, DictionaryDataSource dictionarySource, Action<object?>? action = null, DictionaryDataSource? conditionSource = null)
    {
        var sectionDataItem = new SectionDataItem
        {
            Label = section.Label,
            Type = DataItemType.Section
        };

        // Child fields read their values from the section's own data but keep the caller's
        // condition source.
        ProcessViewItems(section.Fields, form, dictionarySource, f =>
        {
            // Fields and images are added with their own item type.
            sectionDataItem.Items.Add(f as DataItem);
        }, conditionSource);
        // Invoked only after all children are added, so the callback receives a complete section.
        // It is emitted even when it has no items.
        action?.Invoke(sectionDataItem);
    }

    private void ProcessField(FormField field, Form form, DictionaryDataSource dictionarySource, Action<object?>? action = null, DictionaryDataSource? conditionSource = null)
    {
        if (field.Dependency != null)
        {
            // A field is hidden only when its condition holds and its action says to ignore; a
            // missing condition is evaluated as an empty expression. Conditions address section
            // children as "section.field", so they are read from the whole form's data.
            if ((field.Dependency.Condition ?? "").ValidateExpression(form, conditionSource ?? dictionarySource))
            {
                if (field.Dependency.Action.ShouldIgnore())
                    return;
            }
        }

        if (field is ImageField imageField)
        {
            // An image is shown only when its stored value is a dictionary; it gives the URL and
            // file name. A multi-image field stores a list of entries, each holding that dictionary
            // under "image", and shows one image per entry.
            var value = dictionarySource.GetValue(field.Id);
            // A single value becomes a one-element sequence. Entries without "image" give null,
            // which OfType drops along with any non-dictionary value.
            var images = value is List<Dictionary<string, object>> entries ? entries.Select(e => e.GetValueOrDefault("image")) : [value];

            foreach (var fieldData in images.OfType<Dictionary<string, object>>())
            {
                // Alt comes from the field's ImageKey. URL and title come from "imageUrl" and
                // "fileName" and are null when those keys are missing.
                action?.Invoke(new ImageDataItem
                {
                    Label = field.Label,
                    Type = DataItemType.Image,
                    Alt = imageField?.ImageKey,
                    Url = fieldData?.GetValueOrDefault("imageUrl")?.ToString(),
                    Title = fieldData?.GetValueOrDefault("fileName")?.ToString()
                });
            }
        }
        else
        {
            // Only a null value hides the field; zero, false or an empty string are still shown.
            if (dictionarySource.GetValue(field.Id) == null) return;

            action?.Invoke(new FieldDataItem
            {
                Label = field.Label,
                Value = dictionarySource.GetValue(field.Id),
                Type = DataItemType.Field
            });
        }
    }

    #endregion Public Methods
}
