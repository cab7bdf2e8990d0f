/*
 * Base of a chain of handlers that turns form field definitions into page items. A handler that
 * doesn't match a field passes it to the next handler, and the first handler that matches builds
 * the item.
 */
using System;
using Microsoft.Maui.Controls;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.Providers;
using NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;

namespace NORRIRA.Forms.Mobile.Infrastructure.Controls.FieldHandlers;

public abstract class BaseFieldHandler : IHandler
{
    private IHandler _nextHandler;
    /// <summary>
    /// Returns the handler passed in rather than this one, so chained SetNext calls append each
    /// link after the previous one.
    /// </summary>
    public IHandler SetNext(IHandler handler)
    {
        _nextHandler = handler;
        return handler;
    }

    public virtual PageItem Handle(ViewItem field, DictionaryDataSource dictionaryDataSource, Action<PageItem> postProcessAction = null)
    {
        // This is null only for the last link, which has no next handler.
        var result = _nextHandler?.Handle(field, dictionaryDataSource, postProcessAction);

        // An item built further down the chain comes back through each earlier handler's base
        // call, so the field's dependency is filled in if the building handler left it unset.
        if (field.Dependency != null && result != null && result.Dependency == null)
        {
            result.Dependency = field.Dependency;
        }

        // A field that no handler matched reaches the last link and fails here.
        return result ?? throw new InvalidOperationException("Handler chain is not configured correctly.");
    }
}
