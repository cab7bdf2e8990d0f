// Stands in for the maker's LANBERO.Shared.Models.PaginatedList<T> (one page of items with its paging figures).
using System.Text.Json.Serialization;

namespace LANBERO.Shared.Models;

public class PaginatedList<T>
{
    [JsonConstructor]
    public PaginatedList(IReadOnlyList<T> items, int totalCount, int pageNumber, int pageSize)
    {
        Items = items ?? new List<T>().AsReadOnly();
        TotalCount = totalCount;
        PageNumber = pageNumber;
        PageSize = pageSize;
    }

    public IReadOnlyList<T> Items { get; }
    public int TotalCount { get; }
    public int PageNumber { get; }
    public int PageSize { get; }
    public int TotalPages => PageSize > 0 ? (int)Math.Ceiling(TotalCount / (double)PageSize) : 0;
    public bool HasPreviousPage => PageNumber > 1;
    public bool HasNextPage => PageNumber < TotalPages;

    public static PaginatedList<T> CreateAsync(T[] items, int count, int pageNumber, int pageSize)
        => new(items.ToList().AsReadOnly(), count, pageNumber, pageSize);
}
