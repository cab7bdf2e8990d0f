using System;
using NORRIRA.Forms.Domain.Common.FormBuilder.Handlers;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;

namespace NORRIRA.Forms.Domain.Common.FormBuilder;
public class FormBuilder
{
    private Form? _form;

    public FormBuilder CreateForm(string title, string description)
    {
        _form = new Form { Title = title, Description = description };
        return this;
    }

    public FormBuilder AddPage(Page page)
    {
        _form?.Pages.Add(page);
        return this;
    }

    public Form? Build()
    {
        return _form;
    }

    /// <summary>
    /// Builds the form from request data in page order, turning each view item through the handler
    /// chain.
    /// </summary>
    public static FormBuilder GetBuilder(FormRequestDto formRequestDto)
    {
        FormBuilder builder = new FormBuilder().CreateForm(formRequestDto.Name, formRequestDto.Description);
        Form form = builder.Build();
        foreach (FormPageRequestDto? formPageRequest in formRequestDto.Pages)
        {
            Page page = CreateFormPage(form, formPageRequest);

            // Add and parse view items to the page
            // The process of validation for fields or sections
            foreach (var viewItemRequest in formPageRequest.ViewItems)
            {
                ProcessViewItem(page, viewItemRequest);
            }
            // Page ids come from the page count before the add, so with one-based numbering the
            // first page is "1".
            form.AddPage(page);
        }
        return builder;
    }
    /// <summary>
    /// Get a new page after add properties from a <see cref="FormPageRequestDto"/>
    /// </summary>
    /// <param name="form">The form the page will belong to</param>
    /// <param name="page">The request data of the page</param>
    /// <returns> A new <see cref="Page"/> with the parse of the Request from body</returns>
    private static Page CreateFormPage(Form form, FormPageRequestDto page) => new()
    {
        Id = $"{form.Pages.Count + 1}",
        Title = page.Title, 
        Description = page.Description,
        Order = page.Order,
        Dependency = page.Dependency == null ? null : new Dependency()
        {
            Action = page.Dependency.Action,
            Condition = page.Dependency.Condition,
        },
        Visibility = page.Visibility
    };
    /// <summary>
    /// This method classifies the form view item and adds it to the corresponding page. if the type of <paramref name="viewItem"/> is <see cref="FormField"/> or <see cref="Section"/>
    /// </summary>
    /// <param name="formPage">The page containing the view item.</param>
    /// <param name="viewItem">the view item to process.</param>
    private static void ProcessViewItem(Page formPage, FormViewItemRequestDto viewItem)
    {
        // A new handler chain is built for every view item.
        var handler = FormHandlerFactory.CreateFormHandlerChain();
        var currentViewItem = handler.Handle(viewItem);
        // Items no handler recognises come back null and are dropped without any error.
        if (currentViewItem is FormField)
        {
            formPage.AddField(currentViewItem);
        }
        if (currentViewItem is Section)
        {
            formPage.AddSection(currentViewItem);
        }
    }
}
