/*
 * Describes a form's structure as the designer sends it: a form holds pages, a page holds view
 * items, and a section holds fields. A section's fields are typed as fields, so sections cannot
 * nest. Each view item kind is a positional record deriving from FormViewItemRequestDto, and each
 * passes its visibility and dependency up through the base constructors. Redeclared collection
 * properties turn a null argument into an empty collection, so readers can enumerate them without
 * a null check.
 */
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO
{
	/// <summary>
	/// Form definition as the designer sends it. The view items are positional records: the JSON
	/// converters rebuild them through their constructor, whose parameters are named as the properties.
	/// </summary>
	public record FormRequestDto(string Name, string Description, IEnumerable<FormPageRequestDto> Pages)
	{
		/// <summary>
		/// Redeclaring Pages with the parameter as its initializer is what applies the fallback, so
		/// a form sent without pages has an empty sequence, not null.
		/// </summary>
		public IEnumerable<FormPageRequestDto> Pages { get; init; } = Pages ?? [];
	}

	/// <summary>
	/// Common base of pages and view items, so Visibility can be read from either through this
	/// type.
	/// </summary>
	public record FormItemVisibilityDTO(ActionType Visibility);

	public record FormDependencyDto(ActionType Action, string Condition);

	public record FormValidationDto(string Title, string Key, string Rule, string ErrorMessage);

	public record BadgeDto(string? Name, string? Color);

	public record FormPageRequestDto(string Title, string Description, int Order, ActionType Visibility, List<FormViewItemRequestDto> ViewItems, FormDependencyDto? Dependency)
		: FormItemVisibilityDTO(Visibility)
	{
		public List<FormViewItemRequestDto> ViewItems { get; init; } = ViewItems ?? [];
	}

	public record FormViewItemRequestDto(string Id, string? Element, ActionType Visibility, FormDependencyDto? Dependency)
		: FormItemVisibilityDTO(Visibility);

	/// <summary>
	/// Base of every input kind; Validations and Dependency may stay null, unlike the lists that
	/// the records below make empty.
	/// </summary>
	public record FormFieldRequestDto(string Id, string Label, string? Placeholder, string? Element, FieldType FieldType, ActionType Visibility, bool IsRequired, List<FormValidationDto>? Validations, FormDependencyDto? Dependency)
		: FormViewItemRequestDto(Id, Element, Visibility, Dependency);

	/// <summary>
	/// The FieldType member is carried on its own and is not checked here against the record kind.
	/// </summary>
	public record FormOptionsFieldRequestDto(string Id, string Label, string? Placeholder, string? Element, FieldType FieldType, ListType ListType, List<string> Options, ActionType Visibility, bool IsRequired, List<FormValidationDto>? Validations, FormDependencyDto? Dependency)
		: FormFieldRequestDto(Id, Label, Placeholder, Element, FieldType, Visibility, IsRequired, Validations, Dependency)
	{
		/// <summary>
		/// FormViewItemConverter passes null for a missing member and skips nulls afterwards, so
		/// this empty list is what remains.
		/// </summary>
		public List<string> Options { get; init; } = Options ?? [];
	}

	/// <summary>
	/// Derives from the field request, not from the options request, so the list handler does not take it.
	/// </summary>
	public record FormSegmentFieldRequestDto(string Id, string Label, string? Placeholder, string? Element, FieldType FieldType, List<string> Options, ActionType Visibility, bool IsBadge, bool IsRequired, List<FormValidationDto>? Validations, FormDependencyDto? Dependency)
		: FormFieldRequestDto(Id, Label, Placeholder, Element, FieldType, Visibility, IsRequired, Validations, Dependency)
	{
		/// <summary>
		/// This is a separate declaration, not the options record's property; it applies the same
		/// null-to-empty fallback.
		/// </summary>
		public List<string> Options { get; init; } = Options ?? [];
	}

	/// <summary>
	/// ImageType is a plain int. No bound between MinimumImages and MaximumImages is checked here.
	/// </summary>
	public record FormImageFieldRequestDto(string Id, string Label, string? Placeholder, string? Element, FieldType FieldType, int ImageType, string? ImageKey, int? MaximumImages, int? MinimumImages, ActionType Visibility, bool IsRequired, List<FormValidationDto>? Validations, FormDependencyDto? Dependency)
		: FormFieldRequestDto(Id, Label, Placeholder, Element, FieldType, Visibility, IsRequired, Validations, Dependency);

	/// <summary>
	/// The badges are non-nullable in the signature, but nothing checks them. Read through
	/// FormViewItemConverter, a missing badge arrives as null.
	/// </summary>
	public record FormToggleFieldRequestDto(string Id, string Label, string? Placeholder, string? Element, FieldType FieldType, BadgeDto OnBadge, BadgeDto OffBadge, ActionType Visibility, bool IsRequired, List<FormValidationDto>? Validations, FormDependencyDto? Dependency)
		: FormFieldRequestDto(Id, Label, Placeholder, Element, FieldType, Visibility, IsRequired, Validations, Dependency);

	/// <summary>
	/// Each element of Fields keeps its concrete kind when read by FormViewItemConverter, because
	/// its CanConvert covers derived records.
	/// </summary>
	public record FormSectionRequestDto(string Id, string Label, string? Placeholder, string? Element, bool HasMultiple, FieldType FieldType, bool IsRequired, ActionType Visibility, List<FormFieldRequestDto> Fields, FormDependencyDto? Dependency)
		: FormViewItemRequestDto(Id, Element, Visibility, Dependency)
	{
		/// <summary>
		/// Same null-to-empty fallback, so a section without fields enumerates as empty.
		/// </summary>
		public List<FormFieldRequestDto> Fields { get; init; } = Fields ?? [];
	}
}
