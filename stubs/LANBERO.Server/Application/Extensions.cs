// Stands in for the maker's LANBERO.Application.Common.Extensions.PaginatedListAsync: counts the query, reads one
// page of it and runs an optional action on each item read.
using Microsoft.EntityFrameworkCore;
using LANBERO.Shared.Models;

namespace LANBERO.Application.Common.Extensions
{
    public static class QueryableExtensions
    {
        public static async Task<PaginatedList<T>> PaginatedListAsync<T>(this IQueryable<T> source, int pageNumber, int pageSize, Action<T>? perItem = null)
        {
            pageNumber = Math.Max(1, pageNumber);
            pageSize = Math.Max(1, pageSize);
            var count = await source.CountAsync();
            var items = await source.Skip((pageNumber - 1) * pageSize).Take(pageSize).ToListAsync();
            if (perItem != null)
                items.ForEach(perItem);
            return new PaginatedList<T>(items.AsReadOnly(), count, pageNumber, pageSize);
        }
    }
}
