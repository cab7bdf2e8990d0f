using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.Providers;
using NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;

namespace NORRIRA.Forms.Mobile.Infrastructure.Controls.FieldHandlers;

/// <summary>
/// A link of the field handler chain.
/// </summary>
public interface IHandler
{
    IHandler SetNext(IHandler handler);

    PageItem Handle(ViewItem field, DictionaryDataSource dictionaryDataSource, Action<PageItem> postProcessAction = null);
}
