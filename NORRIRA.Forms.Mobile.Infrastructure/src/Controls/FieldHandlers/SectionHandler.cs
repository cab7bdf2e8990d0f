/*
 * Builds page items for Section fields, either as one section or as a repeating list of sections.
 * A single section builds each nested field through a fresh handler chain, so nested sections
 * recurse through here. Changes in a child item are written into the section's dictionary data
 * source, and the whole dictionary is pushed up as the section's value. For repeating sections,
 * each entry is one child section. A child's changes are written into a shared list data source at
 * the child's index, and the parent's value is refreshed from it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.Providers;
using NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates.PageFieldsTemplate;
using NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;
using NORRIRA.Forms.Mobile.Infrastructure.Events;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Mobile.Infrastructure.Controls.FieldHandlers;

public class SectionHandler : BaseFieldHandler
{

    public override PageItem Handle(ViewItem field, DictionaryDataSource dictionaryDataSource, System.Action<PageItem> postProcessAction = null)
    {
        // SectionHandler is last in the factory chain, so a non-section field reaching this branch
        // ends in the base exception.
        if (field.FieldType != FieldType.Section)
        {
            return base.Handle(field, dictionaryDataSource, postProcessAction);
        }

        var section = field as Section;
        if (section == null)
        {
            return base.Handle(field, dictionaryDataSource, postProcessAction);
        }

        if (!section.HasMultiple)
        {
            return HandleSingleSection(section, dictionaryDataSource, postProcessAction);
        }
        else
        {
            return HandleMultiSection(section, dictionaryDataSource, postProcessAction);
        }
    }

    /// <summary>
    /// Builds one entry of a repeating section. The entry's dictionary is wrapped under the section
    /// id, so HandleSingleSection reads it exactly as it would read a single section's value.
    /// </summary>
    public static SectionPageItem CreateChild(Section section, MultiSectionPageItem multiSectionPageItem, DictionaryDataSource dataSource, Dictionary<string, dynamic> value, System.Action<PageItem> postProcessAction)
    {
        var childPageItem = HandleSingleSection(section, new DictionaryDataSource(new Dictionary<string, dynamic>
        {
            {section.Id, value}
        }), postProcessAction);
        childPageItem.OnValueChange += async (arg) =>
        {
            if (arg.Sender is SectionPageItem sectionPageItem)
            {
                // The child's position in the parent's current Children list gives the index to
                // write at. The lookup uses the child object itself, so a child that has been
                // removed or replaced isn't found.
                var incomingDataIndex = multiSectionPageItem.Children.IndexOf(sectionPageItem);
                if (incomingDataIndex < 0)
                {
                    await Microsoft.Maui.Controls.Application.Current?.MainPage?.DisplayAlert("Section error", "Unable to find child view for this section.", "Close");
                    return;
                }
                // If the parent has no list yet, an empty one is created and bound to the shared
                // data source before anything is written into it.
                if (multiSectionPageItem.Value == null)
                {
                    multiSectionPageItem.Value = new List<Dictionary<string, dynamic>>();
                    dataSource.UpdateSource(multiSectionPageItem.Value);
                    multiSectionPageItem.SetValue(dataSource.GetData());
                }
                if (arg.NewValue is Dictionary<string, dynamic> incomingData)
                {
                    // The key has the form "[i]", so the second child writes under "[1]". Values
                    // that aren't dictionaries are ignored.
                    dataSource.AddOrUpdateValue($"[{incomingDataIndex}]", arg.NewValue);
                    multiSectionPageItem.SetValue(dataSource.GetData());
                }
            }
        };
        childPageItem.IsPageViewItem = false;

        return childPageItem;
    }

    /// <summary>
    /// The stored list, or an empty one, becomes both the item's value and the backing of the
    /// shared data source that all children write into.
    /// </summary>
    private MultiSectionPageItem HandleMultiSection(Section section, DictionaryDataSource dictionaryDataSource, System.Action<PageItem> postProcessAction)
    {
        var multiSectionPageItem = new MultiSectionPageItem(section.Id, section.Element)
        {
            DependencyCondition = section.Dependency?.Condition,
            DependencyAction = section.Dependency?.Action,
            Visibility = section.Visibility,
            Value = dictionaryDataSource.GetValue(section.Id) as List<Dictionary<string, dynamic>> ?? [],
            FieldType = section.FieldType,
            Label = section.Label,
            ChildTemplate = HandleSingleSection(section, new DictionaryDataSource(new Dictionary<string, dynamic>()), postProcessAction),
            DataTemplate = MultiSectionTemplate.BuildTemplate(),
            SectionFields = section.Fields,
            PostProcessAction = postProcessAction
        };
        var multiDataSource = new DictionaryDataSource(multiSectionPageItem.Value as List<Dictionary<string, dynamic>> ?? []);
        multiSectionPageItem.DataSource = multiDataSource;
        var data = multiSectionPageItem.Value as List<Dictionary<string, dynamic>>;
        var childrenCollection = new List<SectionPageItem>();
        // Each stored entry gets its own child, in list order. For example, two stored
        // dictionaries give two children that write at "[0]" and "[1]".
        if (data != null && data.Count > 0)
        {
            foreach (var incomingData in data)
            {
                childrenCollection.Add(SectionHandler.CreateChild(section, multiSectionPageItem, multiDataSource, incomingData, postProcessAction));
            }
        }
        else
        {
            // With no stored entries, the list is seeded with one empty entry and the data source
            // is rebound to it, so the form always shows at least one section.
            multiSectionPageItem.Value = new List<Dictionary<string, dynamic>>{
                new Dictionary<string, dynamic>()
            };
            multiDataSource.UpdateSource(multiSectionPageItem.Value);
            childrenCollection.Add(SectionHandler.CreateChild(section, multiSectionPageItem, multiDataSource, [], postProcessAction));
        }
        multiSectionPageItem.Children = [.. childrenCollection];
        return multiSectionPageItem;
    }

    /// <summary>
    /// Builds a section item and its nested items. Each nested item shares one dictionary data
    /// source that collects the section's values by field id.
    /// </summary>
    private static SectionPageItem HandleSingleSection(Section section, DictionaryDataSource dictionaryDataSource, System.Action<PageItem> postProcessAction)
    {
        var sectionPageitem = new SectionPageItem(section.Id, section.Element)
        {
            DependencyCondition = section.Dependency?.Condition,
            DependencyAction = section.Dependency?.Action,
            Visibility = section.Visibility,
            Value = dictionaryDataSource.GetValue(section.Id),
            FieldType = section.FieldType,
            Label = section.Label,
            DataTemplate = SectionTemplate.BuildTemplate(),
            HasMultiple = section.HasMultiple,
        };
        var handler = FieldHandlerFactory.BuildPageItemHandler();
        var pageItemCollection = new List<PageItem>();
        // A value that isn't a dictionary, including null, starts from an empty dictionary here.
        var dataSource = new DictionaryDataSource(sectionPageitem.Value as Dictionary<string, dynamic> ?? []);
        foreach (var nestedField in section.Fields)
        {
            var pageItem = handler.Handle(nestedField, dataSource, postProcessAction);
            pageItem.OnValueChange += (arg) =>
            {
                // With a dictionary value, the changed field is merged into the shared dictionary,
                // and the whole dictionary becomes the section's new value.
                if (sectionPageitem.Value is Dictionary<string, dynamic>)
                {
                    dataSource.AddOrUpdateValue(arg.FieldId, arg.NewValue);
                    sectionPageitem.SetValue(dataSource.GetData());
                }
                else if (sectionPageitem.Value == null)
                {
                    dataSource.UpdateSource(new Dictionary<string, dynamic>
                    {
                        { arg.FieldId, arg.NewValue }
                    });
                    sectionPageitem.SetValue(dataSource.GetData());
                }
                return Task.CompletedTask;
            };
            // The nested field's own dependency is set here, even when the handler already copied
            // one.
            pageItem.Dependency = nestedField.Dependency;
            pageItemCollection.Add(pageItem);
            pageItem.IsPageViewItem = false;
            // The prefix is the enclosing section's id. It is set before postProcessAction runs,
            // so the callback sees the fully configured item.
            pageItem.IdPrefix = section.Id;
            postProcessAction?.Invoke(pageItem);
        }
        sectionPageitem.Children = new ObservableCollection<PageItem>(pageItemCollection);
        return sectionPageitem;
    }
}
