/*
 * Contract that exposes dynamic data as an untyped queryable sequence.
 */
using System.Linq;

namespace NORRIRA.Forms.Web.Application.Controllers
{
    public interface IYourDataService
    {
        IQueryable<object> GetDynamicData();
    }
}
