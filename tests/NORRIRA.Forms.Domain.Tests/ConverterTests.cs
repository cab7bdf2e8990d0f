/*
 * Checks the adapter's JSON converters on their own, without a host. Forms from
 * FormDomainTests.Request are written and read both with System.Text.Json and with Newtonsoft
 * settings. View data items are round-tripped by kind, and submitted answers are read into plain
 * .NET values.
 */
using System.Text.Json;
using Newtonsoft.Json;
using NORRIRA.Forms.Interface.Adapter.Converters;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;
using NORRIRA.Forms.Interface.Adapter.Models.DataView;
using static NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO.FormDataSubmit;
using JsonSerializer = System.Text.Json.JsonSerializer;

namespace NORRIRA.Forms.Domain.Tests;

public class ConverterTests
{
    /// <summary>
    /// Web defaults give camelCase names and case-insensitive reading. The converters add the
    /// polymorphic view items, validations, view data items and object dictionaries.
    /// </summary>
    private static readonly JsonSerializerOptions Options = new(JsonSerializerDefaults.Web)
    {
        Converters = { new FormViewItemConverter(), new FormValidationDtoConverter(), new DataItemConverter(), new DictionaryObjectConverter() }
    };

    /// <summary>
    /// Compares the item types in order, then checks one property per kind at its index in Request.
    /// That is the options at 1, the image type at 3, the toggle badge at 4, the first validation
    /// at 0 and a section field's dependency at 5.
    /// </summary>
    private static void AssertSameForm(FormRequestDto expected, FormRequestDto actual)
    {
        var items = actual.Pages.SelectMany(p => p.ViewItems).ToList();
        Assert.Equal(expected.Pages.SelectMany(p => p.ViewItems).Select(i => i.GetType()), items.Select(i => i.GetType()));
        Assert.Equal(["x", "y"], ((FormOptionsFieldRequestDto)items[1]).Options);
        Assert.Equal("green", ((FormToggleFieldRequestDto)items[4]).OnBadge.Color);
        Assert.Equal("required", ((FormFieldRequestDto)items[0]).Validations!.Single().Rule);
        Assert.Equal("b~eq~hide", ((FormSectionRequestDto)items[5]).Fields[1].Dependency!.Condition);
        Assert.Equal(2, ((FormImageFieldRequestDto)items[3]).ImageType);
    }

    [Fact]
    public void Form_request_round_trips_through_System_Text_Json()
    {
        var request = FormDomainTests.Request();
        // Only the pages matter for the check; the other response values are arbitrary.
        var json = JsonSerializer.Serialize(new FormResponseDto(Guid.NewGuid(), "Inspection", "", "2", 2, "u1", DateTimeOffset.UtcNow, request.Pages, false), Options);

        AssertSameForm(request, JsonSerializer.Deserialize<FormResponseDto>(json, Options)!);
        // The built form still comes out the same.
        Assert.Equal(6, Domain.Common.FormBuilder.FormBuilder.GetBuilder(JsonSerializer.Deserialize<FormRequestDto>(json, Options)!).Build()!.Pages[0].ViewItems.Count);
    }

    [Fact]
    public void System_Text_Json_and_Newtonsoft_converters_read_each_other()
    {
        var request = FormDomainTests.Request();
        // Newtonsoft reads and writes through its own view item converter and the
        // JsonPrivateResolver contract resolver.
        var settings = new JsonSerializerSettings { Converters = { new FormViewItemRequestDtoConverter() }, ContractResolver = new JsonPrivateResolver() };

        AssertSameForm(request, JsonConvert.DeserializeObject<FormRequestDto>(JsonSerializer.Serialize(request, Options), settings)!);
        AssertSameForm(request, JsonSerializer.Deserialize<FormRequestDto>(JsonConvert.SerializeObject(request, settings), Options)!);
        // A bare type name, as a browser would send it.
        var item = JsonSerializer.Deserialize<FormViewItemRequestDto>("""{"type":"FormFieldRequestDto","id":"a","label":"A","validations":[{"title":"t","key":"k","rule":5,"errorMessage":"e"}]}""", Options);
        // A rule sent as the number 5 is read into the string Rule as "5".
        Assert.Equal("5", Assert.IsType<FormFieldRequestDto>(item).Validations!.Single().Rule);
        // Without a known type tag an item is read as the declared type, and the items after it still are.
        var untagged = JsonConvert.DeserializeObject<List<FormViewItemRequestDto>>("""[{"id":"a","element":"input"},{"type":"Gone","id":"b"}]""", settings)!;
        // The untagged first item and the item tagged with the unknown type Gone are both kept, in
        // order.
        Assert.Equal(["a", "b"], untagged.Select(i => i.Id));
    }

    [Fact]
    public void View_data_items_keep_their_kind()
    {
        var view = new FormViewData();
        view.Pages.Add(new DataPage { Label = "P1" });
        view.Pages[0].Items.Add(new FieldDataItem { Label = "A", Value = "v", Type = DataItemType.Field });
        view.Pages[0].Items.Add(new ImageDataItem { Label = "I", Url = "u", Type = DataItemType.Image });
        var section = new SectionDataItem { Label = "S", Type = DataItemType.Section };
        section.Items.Add(new FieldDataItem { Label = "B", Value = 2, Type = DataItemType.Field });
        view.Pages[0].Items.Add(section);

        // Writing and reading back must return each item as its concrete class, including the
        // field nested in the section.
        var items = JsonSerializer.Deserialize<FormViewData>(JsonSerializer.Serialize(view, Options), Options)!.Pages[0].Items;

        Assert.Equal("u", Assert.IsType<ImageDataItem>(items[1]).Url);
        Assert.Equal("B", Assert.IsType<FieldDataItem>(Assert.IsType<SectionDataItem>(items[2]).Items[0]).Label);
    }

    [Fact]
    public void Submitted_answers_are_read_as_plain_values()
    {
        var sent = new FormDataSubmit
        {
            FormId = Guid.NewGuid(), RequestId = "req-1", FormVersionId = 2,
            FormData = new Dictionary<string, object>
            {
                ["a"] = "text", ["n"] = 5, ["ok"] = true, ["f"] = "1/2", ["d"] = "2024-05-01T10:30:00.123Z",
                ["m"] = new List<Dictionary<string, object>> { new() { ["q"] = "x" } },
            }
        };
        var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, Converters = { new FormDataSubmitConverter(), new DictionaryObjectConverter() } };

        // Written with default options, so property names are PascalCase; the reading options are
        // case-insensitive and use FormDataSubmitConverter.
        var read = JsonSerializer.Deserialize<FormDataSubmit>(JsonSerializer.Serialize(sent), options)!;

        Assert.Equal("req-1", read.RequestId);
        Assert.Equal(sent.FormId, read.FormId);
        Assert.Equal("text", read.FormData["a"]);
        // A string like 1/2 stays a string, while the ISO timestamp below is read as a DateTime.
        Assert.Equal("1/2", read.FormData["f"]);
        Assert.Equal(new DateTime(2024, 5, 1, 10, 30, 0, 123, DateTimeKind.Utc), ((DateTime)read.FormData["d"]).ToUniversalTime());
        // Whole numbers come back as long, not int.
        Assert.Equal(5L, read.FormData["n"]);
        Assert.Equal(true, read.FormData["ok"]);
        // A list of dictionaries comes back as an object array of Dictionary<string, object>
        // entries.
        var entry = Assert.IsType<Dictionary<string, object>>(Assert.IsType<object[]>(read.FormData["m"])[0]);
        Assert.Equal("x", entry["q"]);
        // FormTags, never set on the sent object, is read back empty rather than null.
        Assert.Empty(read.FormTags);
    }
}
