/*
 * Tests the domain's form model on one fixed form from Request: the builder, the serializer,
 * dependency expressions and validation, page navigation, answer collection and image paths. Page
 * 1 holds six items of different kinds, ending with section s. In s, field c is ignored when b
 * equals hide, and d is hidden when a equals no. Page 2 is ignored when a equals skip. Page 3
 * holds repeated section m, whose r is ignored when q equals none. Build makes a new Form on each
 * call, so a test that changes one does not touch the others.
 */
using NORRIRA.Forms.Domain.Common.Expressions;
using NORRIRA.Forms.Domain.Common.FormBuilder;
using NORRIRA.Forms.Domain.Common.Helpers;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;
using NORRIRA.Forms.Interface.Adapter.Providers;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Domain.Tests;

public class FormDomainTests
{
    /// <summary>
    /// Conditions take the form id~eq~value. ConverterTests and the tests below rely on the item
    /// indexes and ids of this layout.
    /// </summary>
    internal static FormRequestDto Request() => new("Inspection", "desc",
    [
        new FormPageRequestDto("P1", "", 1, ActionType.Visible,
        [
            new FormFieldRequestDto("a", "A", null, null, FieldType.Text, ActionType.Visible, true, [new FormValidationDto("t", "k", "required", "needed")], null),
            new FormOptionsFieldRequestDto("o", "O", null, null, FieldType.Dropdown, ListType.Dropdown, ["x", "y"], ActionType.Visible, false, null, null),
            new FormSegmentFieldRequestDto("g", "G", null, null, FieldType.Segment, ["l", "r"], ActionType.Visible, true, false, null, null),
            new FormImageFieldRequestDto("img", "Img", null, null, FieldType.MultiImage, 2, "key", 3, 1, ActionType.Visible, false, null, null),
            new FormToggleFieldRequestDto("t", "T", null, null, FieldType.Toggle, new BadgeDto("On", "green"), new BadgeDto("Off", "red"), ActionType.Visible, false, null, null),
            new FormSectionRequestDto("s", "S", null, null, false, FieldType.Section, false, ActionType.Visible,
            [
                new FormFieldRequestDto("b", "B", null, null, FieldType.Text, ActionType.Visible, false, null, null),
                new FormFieldRequestDto("c", "C", null, null, FieldType.Text, ActionType.Visible, false, null, new FormDependencyDto(ActionType.Ignore, "b~eq~hide")),
                new FormFieldRequestDto("d", "D", null, null, FieldType.Text, ActionType.Visible, false, null, new FormDependencyDto(ActionType.Hidden, "a~eq~no")),
            ], null),
        ], null),
        new FormPageRequestDto("P2", "", 2, ActionType.Visible, [new FormFieldRequestDto("e", "E", null, null, FieldType.Number, ActionType.Visible, false, null, null)],
            new FormDependencyDto(ActionType.Ignore, "a~eq~skip")),
        new FormPageRequestDto("P3", "", 3, ActionType.Visible,
        [
            new FormSectionRequestDto("m", "M", null, null, true, FieldType.Section, false, ActionType.Visible,
            [
                new FormFieldRequestDto("q", "Q", null, null, FieldType.Text, ActionType.Visible, false, null, null),
                new FormFieldRequestDto("r", "R", null, null, FieldType.Text, ActionType.Visible, false, null, new FormDependencyDto(ActionType.Ignore, "q~eq~none")),
            ], null),
        ], null),
    ]);

    internal static Form Build() => FormBuilder.GetBuilder(Request()).Build()!;

    [Fact]
    public void Builder_turns_every_view_item_kind_into_its_field()
    {
        var form = Build();
        var items = form.Pages[0].ViewItems;

        Assert.Equal(3, form.Pages.Count);
        // The builder keeps item order and maps each request DTO to its entity class, including
        // the segment and toggle kinds.
        Assert.Equal(new[] { typeof(FormField), typeof(FormOptionsField), typeof(SegmentField), typeof(ImageField), typeof(FormToggleField), typeof(Section) }, items.Select(i => i.GetType()));
        Assert.Equal("needed", ((FormField)items[0]).Validations.Single().ErrorMessage);
        Assert.Equal(["x", "y"], ((FormOptionsField)items[1]).Options);
        Assert.Equal(3, ((ImageField)items[3]).MaximumImages);
        Assert.Equal("red", ((FormToggleField)items[4]).OffBadge.Color);
        Assert.Equal(ActionType.Ignore, ((Section)items[5]).Fields[1].Dependency!.Action);
        // The page-level dependency is carried over from the request as well as the item ones.
        Assert.Equal("a~eq~skip", form.Pages[1].Dependency!.Condition);
    }

    [Fact]
    public void Serializer_reads_back_what_it_writes()
    {
        var form = FormSerializer.FromJson(FormSerializer.ToJson(Build()))!;

        Assert.Equal(Build().Pages[0].ViewItems.Select(i => i.GetType()), form.Pages[0].ViewItems.Select(i => i.GetType()));
        var section = (Section)form.Pages[0].ViewItems[5];
        Assert.Equal("b~eq~hide", section.Fields[1].Dependency!.Condition);
        Assert.Equal(["l", "r"], ((SegmentField)form.Pages[0].ViewItems[2]).Options);
        Assert.True(((Section)form.Pages[2].ViewItems[0]).HasMultiple);
        // Items without a type name or with an unknown one are read as plain view items; a null item stays null.
        var items = FormSerializer.FromJson("""{"pages":[{"viewItems":[{"id":"x"},{"type":"Gone","id":"y"},null,{"id":"z"}]}]}""")!.Pages[0].ViewItems;
        // The unknown type tag Gone falls back to a plain view item that keeps id y, and the null
        // entry keeps its place.
        Assert.Equal(["x", "y", null, "z"], items.Select(i => i?.Id));
    }

    [Fact]
    public void Dependency_shows_or_hides_by_its_condition()
    {
        var form = Build();
        var source = new DictionaryDataSource(new Dictionary<string, object> { ["a"] = "no", ["o"] = "x" });

        // Comparison ignores case, so the stored answer no matches NO.
        Assert.True("a~eq~NO".ValidateExpression(form, source));
        Assert.False("a~eq~yes".ValidateExpression(form, source));
        // The documented " :: " spacing, with an OR group that holds.
        Assert.True("a~eq~no :: 2~o~any~x[:]y".ValidateExpression(form, source));
        // With a function that answers Hidden, the same condition that held above evaluates false.
        Assert.False("a~eq~no".ValidateExpression(form, source, _ => ActionType.Hidden));
        Assert.True(ActionType.Hide.ShouldIgnore());
        // Rules on an answer left out of the data give errors, not an exception.
        ((FormField)form.Pages[0].ViewItems[0]).AddValidationRule(new ValidationRule { Rule = "minlength:2", ErrorMessage = "short" });
        // The data holds only e, so a fails three checks: its required flag, the request's needed
        // rule and the added minlength rule. The errors come in that order.
        Assert.Equal(["A is required.", "needed", "short"], FormValidator.CreateValidator(form, new Dictionary<string, string> { ["e"] = "1" }).Validate());
        // Preloading the dictionary an item already holds keeps its data.
        var held = new Dictionary<string, object?> { ["a"] = "kept" };
        // Calling PreloadData twice with the same dictionary must not wipe it, so
        // GenerateDictionary still reads kept.
        form.Pages[0].ViewItems[0].PreloadData(held);
        form.Pages[0].ViewItems[0].PreloadData(held);
        Assert.Equal("kept", form.Pages[0].ViewItems[0].GenerateDictionary(null)["a"]);
    }

    [Fact]
    public void Navigation_steps_over_a_skipped_page_both_ways()
    {
        var form = Build();
        var skip = new DictionaryDataSource(new Dictionary<string, object> { ["a"] = "skip" });
        var keep = new DictionaryDataSource(new Dictionary<string, object> { ["a"] = "x" });

        // With a equal to skip, page 2 is stepped over both ways: next from 1 lands on 3, and
        // previous from 3 lands on 1.
        Assert.Equal(3, FormHelper.GetNextPage(form, 1, PageDirection.Next, skip));
        Assert.Equal(1, FormHelper.GetNextPage(form, 3, PageDirection.Previous, skip));
        Assert.Equal(2, FormHelper.GetNextPage(form, 1, PageDirection.Next, keep));
        // Next from the last page gives null.
        Assert.Null(FormHelper.GetNextPage(form, 3, PageDirection.Next, keep));
        Assert.True(FormHelper.SkipPage(form.Pages[1], form, skip));
    }

    [Fact]
    public void Answers_of_reachable_pages_are_collected_with_sections()
    {
        var data = new Dictionary<string, object>
        {
            ["a"] = "skip", ["e"] = 5,
            ["s"] = new Dictionary<string, object> { ["b"] = "show", ["c"] = "kept", ["d"] = "kept" },
            ["m"] = new List<Dictionary<string, object>> { new() { ["q"] = "1", ["r"] = "kept" } },
        };

        var result = FormHelper.GetFormData(Build(), data);

        // a equal to skip ignores page 2, so its answer e is dropped.
        Assert.False(result.ContainsKey("e"));
        Assert.Equal("skip", result["a"]);
        // b is show and a is skip, so neither c nor d is hidden, and section s comes through
        // whole.
        Assert.Equal(new Dictionary<string, object> { ["b"] = "show", ["c"] = "kept", ["d"] = "kept" }, result["s"]);
        // q is 1, not none, so r is kept in the repeated entry.
        Assert.Equal("kept", ((List<Dictionary<string, object>>)result["m"])[0]["r"]);
    }

    [Fact]
    public void Hidden_fields_inside_sections_are_not_sent()
    {
        var data = new Dictionary<string, object>
        {
            ["a"] = "no",
            ["s"] = new Dictionary<string, object> { ["b"] = "hide", ["c"] = "x", ["d"] = "y" },
            ["m"] = new List<Dictionary<string, object>> { new() { ["q"] = "none", ["r"] = "x" }, new() { ["q"] = "1", ["r"] = "z" } },
        };

        var result = FormHelper.GetFormData(Build(), data);

        // b equal to hide ignores c, and a equal to no hides d, leaving only b in section s.
        Assert.Equal(new Dictionary<string, object> { ["b"] = "hide" }, result["s"]);
        var entries = (List<Dictionary<string, object>>)result["m"];
        // Each repeated entry is checked on its own. The first entry's q is none, so its r is
        // dropped, while the second entry keeps z.
        Assert.False(entries[0].ContainsKey("r"));
        Assert.Equal("z", entries[1]["r"]);
        // A section whose Ignore dependency holds is left out with its answers.
        var form = Build();
        form.Pages[0].ViewItems[5].Dependency = new Dependency { Action = ActionType.Ignore, Condition = "a~eq~no" };
        Assert.False(FormHelper.GetFormData(form, data).ContainsKey("s"));
    }

    [Fact]
    public void Data_source_reads_and_writes_into_sections_and_repeated_sections()
    {
        var source = new DictionaryDataSource(data: new Dictionary<string, object>
        {
            ["S"] = new Dictionary<string, object> { ["b"] = 1 },
            ["m"] = new List<Dictionary<string, object>> { new() { ["q"] = "first" } },
        });

        // The data key is S but the path uses s, so the first path segment matches without regard
        // to case.
        Assert.Equal(1, source.GetValue("s.b"));
        Assert.Equal("first", source.GetValue("m[0].q"));
        // An index past the list's end and an unknown key both read as null rather than throwing.
        Assert.Null(source.GetValue("m[3].q"));
        Assert.Null(source.GetValue("missing.x"));

        // Writing to m[1] adds a second entry after m[0], and n.z creates the missing dictionary
        // n.
        source.AddOrUpdateValue("m[1].q", "second");
        source.AddOrUpdateValue("n.z", 2);
        Assert.Equal("second", source.GetValue("m[1].q"));
        Assert.Equal(2, source.GetValue("n.z"));

        // A source can also wrap a list directly, with paths that start at an index.
        var list = new DictionaryDataSource(new List<Dictionary<string, object>>());
        list.AddOrUpdateValue("[0]", new Dictionary<string, object> { ["q"] = "row" });
        Assert.Equal("row", list.GetValue("[0].q"));
    }

    [Fact]
    public void Image_paths_of_single_multi_and_repeated_image_fields()
    {
        var form = Build();
        ((Section)form.Pages[2].ViewItems[0]).Fields.Add(new ImageField { Id = "p", Label = "P", Order = 1 });
        ((Section)form.Pages[0].ViewItems[5]).Fields.Add(new ImageField { Id = "k", Label = "K", Order = 4 });
        // With the added p and k fields, the inserted field one puts images at the top level, in
        // section s and in repeated section m.
        form.Pages[0].ViewItems.Insert(0, new ImageField { Id = "one", Label = "One", Order = 1 });
        // In the single-image value shape, fileName and imageUrl differ, so the expected paths
        // show that imageUrl is what gets read.
        Dictionary<string, object> Image(string url) => new() { ["fileName"] = url, ["imageUrl"] = "/d/" + url };
        // Multi-image values as the device's store hands them over: lists of entries, each with its picture under "image".
        List<Dictionary<string, object>> Images(params string[] urls) => urls.Select(url => new Dictionary<string, object> { ["image"] = Image(url) }).ToList();
        var source = new DictionaryDataSource(new Dictionary<string, object>
        {
            ["one"] = Image("1.jpg"),
            ["img"] = Images("2.jpg", "3.jpg"),
            ["s"] = new Dictionary<string, object> { ["k"] = Images("4.jpg") },
            ["m"] = new List<Dictionary<string, object>> { new() { ["p"] = Image("5.jpg") }, new() { ["p"] = Images("6.jpg", "7.jpg") } },
        });

        // Paths come in item order and then entry order. p yields one path in the first entry and
        // two in the second, since the field accepts either value shape.
        Assert.Equal(["/d/1.jpg", "/d/2.jpg", "/d/3.jpg", "/d/4.jpg", "/d/5.jpg", "/d/6.jpg", "/d/7.jpg"], form.GetImagePaths(source));
    }
}
