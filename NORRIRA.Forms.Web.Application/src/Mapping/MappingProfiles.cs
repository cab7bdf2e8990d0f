/*
 * An AutoMapper profile that turns form domain entities into response and request DTOs. Form
 * records and resources become autocomplete, details, JSON and full-form DTOs. A form's pages map
 * to page DTOs whose view items go through a chain of IncludeBase maps: visibility base, then
 * ViewItem, FormField, and finally the specialised field types and Section. Nested objects are
 * mapped by calling back into the resolution context's mapper, so each one uses its own map from
 * this profile. The static helpers at the end handle a record with no current version by returning
 * empty strings or an empty page list.
 */
using AutoMapper;
using NORRIRA.Forms.Domain.Common.Helpers;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;
using FormField = NORRIRA.Forms.Domain.Entities.FormField;

namespace NORRIRA.Forms.Web.Application.Mapping;

public class MappingProfiles : Profile {
    public MappingProfiles() {
        // Base map for visibility. The Page and ViewItem maps include it through IncludeBase, so
        // it is also registered for those derived types.
        CreateMap<ViewItemVisibility, FormItemVisibilityDTO>()
            .ConstructUsing(s => new FormItemVisibilityDTO(s.Visibility));

        CreateMap<FormRecord, AutoCompleteResponseDto>()
            .ConstructUsing(s => new AutoCompleteResponseDto(
                s.Id,
                s.FormName));
        
        CreateMap<FormResource, AutoCompleteResponseDto>()
            .ConstructUsing(s => new AutoCompleteResponseDto(
                s.Id,
                s.ResourceName));

        // The resource name is passed for two constructor arguments. The owning form's name is
        // read through s.FormRecord, and string.Format renders a null name as an empty string.
        CreateMap<FormResource, FormResourceResponseDto>()
            .ConstructUsing(s => new FormResourceResponseDto(
                s.Id,
                s.ResourceName,
                s.ResourceName,
                s.FormRecordId,
                string.Format("{0}", s.FormRecord.FormName)));

        // GetDescription returns null for a version without a Form, and string.Format turns that
        // into an empty string. The version number is formatted as text, so 3 becomes "3". The
        // version count comes from FormVersions.Count.
        CreateMap<FormRecord, FormDetailsResponseDto>()
            .ConstructUsing(s => new FormDetailsResponseDto(
                s.Id,
                s.FormName,
                string.Format("{0}", GetDescription(s.CurrentVersion)),
                string.Format("{0}", s.CurrentVersionNumber),
                s.CreatedOn,
                s.FormVersions.Count));
        

        // A bare Form has no record behind it, so it gets an empty Guid, version 0, empty strings
        // and the current UTC time at mapping time. Only title, description and pages come from
        // the source.
        CreateMap<Form, FormResponseDto>()
            .ConstructUsing((s, c) => new FormResponseDto(
                Guid.Empty,
                s.Title,
                s.Description,
                "",
                0,
                "",
                DateTimeOffset.UtcNow,
                c.Mapper.Map<IEnumerable<FormPageRequestDto>>(s.Pages),
                false
            ));

        // A record with no current version maps with no form JSON id, as GetDescription and
        // MapPages accept a null version.
        CreateMap<FormRecord, FormResponseDto>()
            .ConstructUsing((s, c) => new FormResponseDto(
                s.Id,
                s.FormName,
                GetDescription(s.CurrentVersion) ?? "",
                $"{s.CurrentVersionNumber}",
                s.CurrentVersionNumber,
                s.CurrentVersion?.FormJsonId,
                s.CreatedOn,
                MapPages(s.CurrentVersion, c),
                false
            ));

        // Unlike FormResponseDto, this map carries the whole form serialised by GetFormJson rather
        // than mapped pages. With no current version, the JSON id is null and the JSON is an empty
        // string.
        CreateMap<FormRecord, FormJsonResponseDto>()
            .ConstructUsing(s => new FormJsonResponseDto(
                s.Id,
                s.FormName,
                string.Format("{0}", GetDescription(s.CurrentVersion)),
                string.Format("{0}", s.CurrentVersionNumber),
                s.CurrentVersionNumber,
                s.CurrentVersion == null ? null : s.CurrentVersion.FormJsonId,
                GetFormJson(s.CurrentVersion)));

        // View items are mapped through MapViewItems as a base-typed list. The final constructor
        // argument is always null here.
        CreateMap<Page, FormPageRequestDto>()
            .IncludeBase<ViewItemVisibility, FormItemVisibilityDTO>()
            .ConstructUsing((s, c) => new FormPageRequestDto(
                s.Title,
                s.Description,
                s.Order,
                s.Visibility,
                MapViewItems(s, c),
                null));

        CreateMap<Dependency, FormDependencyDto>()
            .ConstructUsing(s => new FormDependencyDto(
                s.Action,
                s.Condition));

        CreateMap<ValidationRule, FormValidationDto>()
            .ConstructUsing(s => new FormValidationDto(
                s.Title,
                s.Key,
                s.Rule,
                s.ErrorMessage));

        // The dependency is mapped with the context's mapper, using the Dependency to
        // FormDependencyDto map above.
        CreateMap<ViewItem, FormViewItemRequestDto>()
            .IncludeBase<ViewItemVisibility, FormItemVisibilityDTO>()
            .ConstructUsing((s, c) => new FormViewItemRequestDto(
                s.Id,
                s.Element,
                s.Visibility,
                c.Mapper.Map<FormDependencyDto>(s.Dependency)));

        // Because this map declares ViewItem as its base, a ViewItem whose runtime type is
        // FormField is mapped here when mapped as a FormViewItemRequestDto. The derived field maps
        // below chain onto this one in the same way.
        CreateMap<FormField, FormFieldRequestDto>()
            .IncludeBase<ViewItem, FormViewItemRequestDto>()
            .ConstructUsing((s, c) => new FormFieldRequestDto(
                s.Id,
                s.Label,
                s.Placeholder,
                s.Element,
                s.FieldType,
                s.Visibility,
                s.IsRequired,
                null,
                c.Mapper.Map<FormDependencyDto>(s.Dependency)));

        // Adds list type and options to the common field arguments. The argument before the
        // dependency is null, as in the other field maps.
        CreateMap<FormOptionsField, FormOptionsFieldRequestDto>()
            .IncludeBase<FormField, FormFieldRequestDto>()
            .ConstructUsing((s, c) => new FormOptionsFieldRequestDto(
                s.Id,
                s.Label,
                s.Placeholder,
                s.Element,
                s.FieldType,
                s.ListType,
                s.Options,
                s.Visibility,
                s.IsRequired,
                null,
                c.Mapper.Map<FormDependencyDto>(s.Dependency)));

        // Adds options and the IsBadge flag. The argument order differs from the options-field
        // constructor, with IsBadge placed before IsRequired.
        CreateMap<SegmentField, FormSegmentFieldRequestDto>()
            .IncludeBase<FormField, FormFieldRequestDto>()
            .ConstructUsing((s, c) => new FormSegmentFieldRequestDto(
                s.Id,
                s.Label,
                s.Placeholder,
                s.Element,
                s.FieldType,
                s.Options,
                s.Visibility,
                s.IsBadge,
                s.IsRequired,
                null,
                c.Mapper.Map<FormDependencyDto>(s.Dependency)));

        // Adds the image type, key, and the maximum and minimum image counts, passed in that
        // order.
        CreateMap<ImageField, FormImageFieldRequestDto>()
            .IncludeBase<FormField, FormFieldRequestDto>()
            .ConstructUsing((s, c) => new FormImageFieldRequestDto(
                s.Id,
                s.Label,
                s.Placeholder,
                s.Element,
                s.FieldType,
                s.ImageType,
                s.ImageKey,
                s.MaximumImages,
                s.MinimumImages,
                s.Visibility,
                s.IsRequired,
                null,
                c.Mapper.Map<FormDependencyDto>(s.Dependency)));

        // The on and off badges are mapped separately through the ToggleBadge to BadgeDto map.
        CreateMap<FormToggleField, FormToggleFieldRequestDto>()
            .IncludeBase<FormField, FormFieldRequestDto>()
            .ConstructUsing((s, c) => new FormToggleFieldRequestDto(
                s.Id,
                s.Label,
                s.Placeholder,
                s.Element,
                s.FieldType,
                c.Mapper.Map<BadgeDto>(s.OnBadge),
                c.Mapper.Map<BadgeDto>(s.OffBadge),
                s.Visibility,
                s.IsRequired,
                null,
                c.Mapper.Map<FormDependencyDto>(s.Dependency)));

        CreateMap<ToggleBadge, BadgeDto>()
            .ConstructUsing(s => new BadgeDto(
                s.Name,
                s.Color));

        // The section's child fields are mapped as a FormFieldRequestDto list. Each field
        // therefore resolves to its derived map through the IncludeBase chain.
        CreateMap<Section, FormSectionRequestDto>()
            .IncludeBase<ViewItem, FormViewItemRequestDto>()
            .ConstructUsing((s, c) => new FormSectionRequestDto(
                s.Id,
                s.Label,
                s.Placeholder,
                s.Element,
                s.HasMultiple,
                s.FieldType,
                s.IsRequired,
                s.Visibility,
                c.Mapper.Map<List<FormFieldRequestDto>>(s.Fields),
                c.Mapper.Map<FormDependencyDto>(s.Dependency)));
    }

    /// <summary>
    /// Returns an empty list when there is no version. Otherwise it hands the form's pages,
    /// possibly null when Form is missing, to the mapper.
    /// </summary>
    private static List<FormPageRequestDto> MapPages(FormVersion version, ResolutionContext context) {
        if (version == null) {
            return new List<FormPageRequestDto>();
        }
        return context.Mapper.Map<List<FormPageRequestDto>>(version.Form?.Pages);
    }

    private static List<FormViewItemRequestDto> MapViewItems(Page page, ResolutionContext context) {
        return context.Mapper.Map<List<FormViewItemRequestDto>>(page.ViewItems);
    }

    /// <summary>
    /// The two null cases give different results: a missing version yields an empty string, but a
    /// version without a Form yields null. Callers cover this with ?? or string.Format.
    /// </summary>
    private static string GetDescription(FormVersion version) {
        if (version == null) return string.Empty;
        return version.Form?.Description;
    }

    /// <summary>
    /// Both a missing version and a missing Form produce an empty string, so the JSON field is
    /// never null.
    /// </summary>
    private static string GetFormJson(FormVersion version) {
        if (version == null) return string.Empty;

        if (version.Form != null) {
            return FormSerializer.ToJson(version.Form);
        }

        return string.Empty;
    }
}
