/*
 * Turns form DTOs received by the mobile app into the shared form entities and into the AppForm
 * records stored with LiteDB, using one AutoMapper profile. Each map builds its target in
 * ConstructUsing and maps nested pieces such as pages, items, validations and dependencies by
 * calling back into the mapper through the resolution context. The IncludeBase chains link field
 * and section maps to the view-item and visibility maps. Because of those links, a list typed as
 * ViewItem gets each element mapped by the most derived registered map for its runtime type. The
 * AppForm map for FormResponseDto relies on the Form map in this same profile.
 */
using AutoMapper;
using LiteDB;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;

namespace NORRIRA.Forms.Mobile.Application.Mapping;
public class MappingProfiles : Profile
{
    public MappingProfiles()
    {
        // Root of the IncludeBase chain; every page, item, section and field map inherits this
        // map's configuration.
        CreateMap<FormItemVisibilityDTO, ViewItemVisibility>()
        .ConstructUsing(s => new ViewItemVisibility { Visibility = s.Visibility });


        // Id is always the empty string here, whatever the source holds. Items are mapped as a
        // List of ViewItem, so sections and the field subtypes are picked per element by the
        // included maps.
        CreateMap<FormPageRequestDto, Page>()
        .IncludeBase<FormItemVisibilityDTO, ViewItemVisibility>()
        .ConstructUsing((src, c) => new Page
        {
            Id = "",
            Description = src.Description,
            Title = src.Title,
            Order = src.Order,
            Visibility = src.Visibility,
            ViewItems = c.Mapper.Map<List<ViewItem>>(src.ViewItems),
            Dependency = c.Mapper.Map<Dependency>(src.Dependency)
        });


        // Base map for sections and fields; only identity, element, visibility and dependency are
        // set at this level.
        CreateMap<FormViewItemRequestDto, ViewItem>()
        .IncludeBase<FormItemVisibilityDTO, ViewItemVisibility>()
        .ConstructUsing((s, c) => new ViewItem
        {
            Id = s.Id,
            Element = s.Element,
            Visibility =s.Visibility,
            Dependency = c.Mapper.Map<Dependency>(s.Dependency),

        });

        // The form's Title comes from the DTO's Name. This entity is the intermediate shape that
        // the AppForm map serializes.
        CreateMap<FormResponseDto, NORRIRA.Forms.Domain.Entities.Form>()
        .ConstructUsing((s, c) => new NORRIRA.Forms.Domain.Entities.Form
        {
            Title = s.Name,
            Description = s.Description,
            Pages = c.Mapper.Map<List<Page>>(s.Pages)

        });

        // The final Id comes from the ForMember rule, which runs after construction and replaces
        // the constructor's value. Each mapping call therefore yields a fresh ObjectId. FormData
        // is built by mapping the DTO to Form, writing it to JSON with FormSerializer, then
        // parsing that JSON with LiteDB into a BsonDocument.
        CreateMap<FormResponseDto, Mobile.Domain.Entities.AppForm>()
        .ForMember(p => p.Id, opt => opt.MapFrom(src => ObjectId.NewObjectId()))
        .ConstructUsing((s, c) => new Mobile.Domain.Entities.AppForm
        {
            Id = ObjectId.NewObjectId(),
            FormName = s.Name,
            FormId = s.Id,
            FormVersion = s.Version,
            FormVersionId = s.VersionId,
            FormUniqueId = s.UniqueId,
            CreatedOn = s.CreatedOn,
            FormData = JsonSerializer.Deserialize(NORRIRA.Forms.Domain.Common.Helpers.FormSerializer.ToJson(c.Mapper.Map<NORRIRA.Forms.Domain.Entities.Form>(s))).AsDocument

        });



        // Unlike the FormResponseDto map, the JSON arrives ready-made and is parsed directly into
        // FormData. CreatedOn is the current UTC time at mapping, not a value from the source.
        CreateMap<FormJsonResponseDto, Mobile.Domain.Entities.AppForm>()
        .ForMember(p => p.Id, opt => opt.MapFrom(src => ObjectId.NewObjectId()))
        .ConstructUsing((s, c) => new Mobile.Domain.Entities.AppForm
        {
            Id = ObjectId.NewObjectId(),
            FormId = s.Id,
            FormName = s.Name,
            FormVersion = s.Version,
            FormVersionId = s.VersionId,
            FormUniqueId = s.UniqueId,
            CreatedOn = DateTimeOffset.UtcNow,
            FormData = JsonSerializer.Deserialize(s.Json).AsDocument

        });


        // Dependency maps are used by pages, items, sections and fields alike, so a change here
        // affects every level.
        CreateMap<FormDependencyDto, NORRIRA.Forms.Domain.Entities.Dependency>()
        .ConstructUsing(s => new NORRIRA.Forms.Domain.Entities.Dependency
        {
            Action = s.Action,
            Condition = s.Condition
        });

        CreateMap<FormValidationDto, ValidationRule>()
        .ConstructUsing(s => new ValidationRule
        {
            ErrorMessage = s.ErrorMessage,
            Rule = s.Rule,
            Title = s.Title,
            Key = s.Key,

        });

        // Order is fixed at 1 and Placeholder at empty for every options field, even though the
        // base FormField map copies the source placeholder. Options.ToList() throws if Options is
        // null, so the DTO must carry a collection, possibly empty.
        CreateMap<FormOptionsFieldRequestDto, FormOptionsField>()
        .IncludeBase<FormFieldRequestDto, FormField>()
         .ConstructUsing((s, c) => new FormOptionsField
          {
              Id = s.Id,
              Label = s.Label,
              Order = 1,
              Placeholder = "",
              Element = s.Element,
              FieldType = s.FieldType,
              Visibility = s.Visibility,
              IsRequired = s.IsRequired,
              Options = s.Options.ToList(),
              Validations = c.Mapper.Map<List<ValidationRule>>(s.Validations),
              Dependency = c.Mapper.Map<Dependency>(s.Dependency)
          });

        // Same shape as the options field map, plus IsBadge. Options must again be non-null for
        // ToList.
        CreateMap<FormSegmentFieldRequestDto, SegmentField>()
        .IncludeBase<FormFieldRequestDto, FormField>()
         .ConstructUsing((s, c) => new SegmentField
         {
             Id = s.Id,
             Label = s.Label,
             Order = 1,
             Placeholder = "",
             Element = s.Element,
             FieldType = s.FieldType,
             Visibility  = s.Visibility,
             IsRequired = s.IsRequired,
             Options = s.Options.ToList(),
             IsBadge = s.IsBadge,
             Validations = c.Mapper.Map<List<ValidationRule>>(s.Validations),
             Dependency = c.Mapper.Map<Dependency>(s.Dependency)
         });

        // Image limits and type are copied as given; no minimum-versus-maximum check happens
        // during mapping.
        CreateMap<FormImageFieldRequestDto, ImageField>()
        .IncludeBase<FormFieldRequestDto, FormField>()
         .ConstructUsing((s, c) => new ImageField
         {
             Id = s.Id,
             Label = s.Label,
             Order = 1,
             Placeholder = "",
             Element = s.Element,
             FieldType = s.FieldType,
              Visibility = s.Visibility,
             IsRequired = s.IsRequired,
             ImageType = s.ImageType,
             ImageKey = s.ImageKey,
             MaximumImages = s.MaximumImages,
             MinimumImages = s.MinimumImages,
             Validations = c.Mapper.Map<List<ValidationRule>>(s.Validations),
             Dependency = c.Mapper.Map<Dependency>(s.Dependency)
         });

        // Each badge is mapped through the BadgeDto map below, so changing that map changes both
        // the on and off badges.
        CreateMap<FormToggleFieldRequestDto, FormToggleField>()
        .IncludeBase<FormFieldRequestDto, FormField>()
         .ConstructUsing((s, c) => new FormToggleField
         {
             Id = s.Id,
             Label = s.Label,
             Order = 1,
             Placeholder = "",
             Element = s.Element,
             FieldType = s.FieldType,
              Visibility = s.Visibility,
             IsRequired = s.IsRequired,
             OnBadge = c.Mapper.Map<ToggleBadge>(s.OnBadge),
             OffBadge = c.Mapper.Map<ToggleBadge>(s.OffBadge),
             Validations = c.Mapper.Map<List<ValidationRule>>(s.Validations),
             Dependency = c.Mapper.Map<Dependency>(s.Dependency)
         });

        CreateMap<BadgeDto, ToggleBadge>()
        .ConstructUsing(s => new ToggleBadge
        {
            Name = s.Name,
            Color = s.Color
        });

        // Sections nest: Fields is mapped as a List of ViewItem, so a section can hold fields of
        // any registered subtype and further sections. The same per-element dispatch applies at
        // each depth.
        CreateMap<FormSectionRequestDto, Section>()
        .IncludeBase<FormViewItemRequestDto, ViewItem>()
         .ConstructUsing((s, c) => new Section
         {
             Id = s.Id,
             Order = 1,
             Label = s.Label,
             Placeholder = s.Placeholder,
             Element = s.Element,
             HasMultiple = s.HasMultiple,
             FieldType = s.FieldType,
             IsRequired =  s.IsRequired,
             Visibility = s.Visibility,
             Fields = c.Mapper.Map<List<ViewItem>>(s.Fields),
             Dependency = c.Mapper.Map<Dependency>(s.Dependency)
         });
        // Intermediate base for the four field-subtype maps via IncludeBase. Unlike those
        // subtypes, this map keeps the source Placeholder, though Order is still fixed at 1.
        CreateMap<FormFieldRequestDto, FormField>()
        .IncludeBase<FormViewItemRequestDto, ViewItem>()
        .ConstructUsing((s, c) => new FormField
        {
            Id = s.Id,
            Label = s.Label,
            Order = 1,
            Placeholder = s.Placeholder,
            Element = s.Element,
            FieldType = s.FieldType,
            Visibility = s.Visibility,
            IsRequired = s.IsRequired,
            Dependency = c.Mapper.Map<Dependency>(s.Dependency),
            Validations = c.Mapper.Map<List<ValidationRule>>(s.Validations)
        });
    }
}
