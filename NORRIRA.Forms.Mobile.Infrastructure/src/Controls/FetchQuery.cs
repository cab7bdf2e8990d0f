/*
 * Holds a page number, a page size and an untyped filter object for a fetch request.
 */
using System.Linq.Expressions;
namespace NORRIRA.Forms.Mobile.Infrastructure.Controls
{

    public class FetchQuery
    {
        public int Page { get; set; }
        public int PageSize { get; set; }

        public object Filter { get; set; }
    }
}
