namespace NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO
{
	/// <summary>
	/// A stored form with its current version; the views read it as the request it was built from.
	/// </summary>
	public record FormResponseDto(Guid Id, string Name, string Description, string Version, int VersionId, string UniqueId, DateTimeOffset CreatedOn, IEnumerable<FormPageRequestDto> Pages, bool IsDeleted)
		: FormRequestDto(Name, Description, Pages);

	public record FormJsonResponseDto(Guid Id, string Name, string Description, string Version, int VersionId, string UniqueId, string Json);

	public record FormDetailsResponseDto(Guid Id, string Name, string Description, string Version, DateTimeOffset CreatedOn, int VersionsCount);

	public record AutoCompleteResponseDto(Guid Id, string Label);

	public record FormResourceDto(string ResourceName, Guid FormRecordId);

	public record FormResourceResponseDto(Guid Id, string Name, string ResourceName, Guid FormRecordId, string FormName);
}
