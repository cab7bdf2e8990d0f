using System;
using System.Collections.Generic;
using System.Linq;
using NORRIRA.Forms.Domain.Common.Expressions;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.Interfaces;
using NORRIRA.Forms.Interface.Adapter.Providers;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Domain.Common.Helpers
{
    /// <summary>
    /// Page-navigation and answer-collection helpers; page numbers handed in and out are one-based,
    /// while Pages is indexed from zero.
    /// </summary>
    public static class FormHelper
    {
        /// <summary>
        /// Check if the condition is met to skip a page based on the action specified.
        /// </summary>
        /// <param name="page">Page</param>
        /// <param name="form">Form</param>
        /// <param name="dictionarySource">Data Source with the values of the form</param>
        /// <returns>A boolean condition for skiping the page</returns>
        public static bool SkipPage(Page page, Form form, IDataSource dictionarySource)
        {
            if (page.Dependency is null)
                return false;

            // The condition is evaluated even when the action is not Ignore, so a Stop page never
            // counts as skipped here.
            bool isExpressionTrue = ExpressionBuilder.ValidateExpression(page.Dependency.Condition, form, dictionarySource);
            if (isExpressionTrue && page.Dependency.Action == ActionType.Ignore)
                return true;

            return false;
        }


        /// <summary>
        /// Get the next page based on the direction and the current page number.
        /// </summary>
        /// <param name="currentPageNumber">Current page number</param>
        /// <param name="direction">Physical direction until the answered form field</param>
        /// <returns>A valid next page direction</returns>       
        public static int? GetNextPage(Form form, int currentPageNumber, PageDirection direction, IDataSource dictionarySource)
        {
            // Null means there is no page to go to, whether the form is empty or navigation has
            // ended.
            if (form.Pages == null || form.Pages.Count == 0) return null;

            // Si la página actual está fuera de rango, comenzar desde la primera
            if (currentPageNumber <= 0 || currentPageNumber > form.Pages.Count)
                return 1;

            int step = direction == PageDirection.Forward ? 1 : -1;

            // Switch to a zero-based index so Pages can be read directly; the result is turned
            // back to one-based on return.
            currentPageNumber--;
            // Example: page 3 going Forward gives index 2, then checks index 3, which is returned
            // as page 4.
            int nextPageNumber = currentPageNumber + step;

            // Leaving either end of the list without finding a page returns null, so going back
            // from page 1 yields null.
            while (nextPageNumber >= 0 && nextPageNumber < form.Pages.Count)
            {
                Page nextPage = form.Pages[nextPageNumber];
                if (nextPage.Dependency is null)
                    return nextPageNumber += 1;

                bool isExpressionTrue = ExpressionBuilder.ValidateExpression(nextPage.Dependency.Condition, form, dictionarySource);
                if (isExpressionTrue && nextPage.Dependency.Action == ActionType.Ignore)
                {
                    // Ignored pages are stepped over in the travel direction, so several in a row
                    // are skipped together.
                    nextPageNumber += step;
                    continue;
                }

                //Si la página cumple con la condición de ser cerrada, termina el recorrido
                if (isExpressionTrue && nextPage.Dependency.Action == ActionType.Stop)
                {
                    // A Stop page whose condition holds ends navigation, so neither it nor any
                    // later page is reached.
                    return null;
                }

                return nextPageNumber += 1;
            }

            return null;
        }



        /// <summary>
        /// Walks the pages forward from the start the same way navigation does, so answers on
        /// skipped pages, or past a Stop, are left out.
        /// </summary>
        public static Dictionary<string, object> GetFormData(Form form, DictionaryDataSource dictionarySource)
        {
            Dictionary<string, object> completedFormData = [];
            int pageCount = form.Pages.Count;
            int current = 0;
            do
            {
                // Passing 0 makes GetNextPage return page 1, which starts the walk; a null result
                // maps back to 0 and ends it.
                current = GetNextPage(form, current, PageDirection.Forward, dictionarySource) ?? 0;
                if (current == 0)
                {
                    current = pageCount;
                    break;
                }

                // current is one-based, so one is taken off to index Pages.
                var forwardFields = form.GetFields(form.Pages[current - 1]);
                VerifyViewItems(forwardFields, form, dictionarySource, (string fId, object value) =>
                {
                    // TryAdd keeps the first value when the same id shows up again.
                    completedFormData.TryAdd(fId, value);
                });

            } while (current < pageCount);

            return completedFormData;
        }
     
        /// <summary>
        /// Validate in deep all visual items of the form even if these were in sections
        /// </summary>
        /// <param name="viewItems">Fields or Sections</param>
        /// <param name="form">Form</param>
        /// <param name="dictionarySource">Dictionary Data Source of values</param>
        /// <param name="complete">Constructor of the validated form</param>
        private static void VerifyViewItems(IEnumerable<ViewItem> viewItems, Form form, DictionaryDataSource dictionarySource, Action<string, object> complete = null, DictionaryDataSource conditionSource = null)
        {
            // Only fields and sections without an active Ignore dependency are reported; a skipped
            // one leaves no key at all.
            foreach (ViewItem viewItem in viewItems)
            {
                if (viewItem is FormField field)
                {
                    // Conditions address section children as "section.field", so they are read
                    // from the whole form's data, not from the section's own.
                    if (SkipField(field, form, conditionSource ?? dictionarySource) is false)
                        complete?.Invoke(field.Id, dictionarySource.GetValue(field.Id));
                    continue;
                }

                if (viewItem is Section section && SkipField(section, form, conditionSource ?? dictionarySource) is false)
                {
                    // A repeated section is expected as a list of dictionaries, and a plain
                    // section as one dictionary.
                    var sectionData = dictionarySource.GetValue(section.Id);
                    if (section.HasMultiple)
                    {
                        // When a repeated section's data has any other shape, the section id is
                        // not reported at all.
                        if (sectionData is List<Dictionary<string, object>> listValue)
                        {
                            List<Dictionary<string, object>> completedValues = new List<Dictionary<string, object>>();
                            foreach (var value in listValue)
                            {
                                Dictionary<string, object> completedFormData = [];
                                // Each repeated entry gets its own data source for its values.
                                var childSource = new DictionaryDataSource(data: value);
                                // Conditions see the form's data with this entry in the section's place.
                                var entrySource = new DictionaryDataSource(data: new Dictionary<string, object>((Dictionary<string, object>)dictionarySource.GetData(), StringComparer.InvariantCultureIgnoreCase) { [section.Id] = value });
                                VerifyViewItems(section.Fields, form, childSource, (string fId, object value) =>
                                {
                                    completedFormData.TryAdd(fId, value);
                                }, entrySource);
                                completedValues.Add(completedFormData);

                            }
                            complete?.Invoke(section.Id, completedValues);
                        }
                    }
                    else
                    {
                        // A plain section is always reported, with an empty dictionary when its
                        // data is missing or has the wrong shape.
                        Dictionary<string, object> completedFormData = [];
                        if (sectionData is Dictionary<string, object> dictValue)
                        {
                            var sectionSource = new DictionaryDataSource(data: dictValue);
                            VerifyViewItems(section.Fields, form, sectionSource, (string fId, object value) =>
                            {
                                completedFormData.TryAdd(fId, value);
                            }, dictionarySource);
                        }
                        complete?.Invoke(section.Id, completedFormData);
                    }
                }
            }
        }
        /// <summary>
        /// Generates a dictionary of Form fields from the <paramref name="formData"/>
        /// </summary>
        /// <param name="form">
        /// Current form
        /// </param>
        /// <param name="formData">
        /// All the form data that was completed in all pages of the form
        /// </param>
        /// <returns>
        /// A Dictionary of all form fields in <paramref name="formData"/> completed by user, skiping the ignored fields
        /// </returns>
        public static Dictionary<string, object> GetFormData(Form form, Dictionary<string, object> formData)
        {
            var dictionarySource = new DictionaryDataSource(data: formData);
            return GetFormData(form, dictionarySource);
        }
        
        private static bool SkipField(ViewItem field, Form form, DictionaryDataSource dictionarySource)
        {
            if (field.Dependency is not null)
            {
                // A missing condition is passed as an empty string.
                bool isExpressionTrue = ExpressionBuilder.ValidateExpression(field.Dependency.Condition ?? "", form, dictionarySource);
                if (isExpressionTrue && ActionExpression.ShouldIgnore(field.Dependency.Action))
                    return true;
            }
            return false;
        }
    }
}
