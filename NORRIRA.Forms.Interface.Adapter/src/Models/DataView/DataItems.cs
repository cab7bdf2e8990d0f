namespace NORRIRA.Forms.Interface.Adapter.Models.DataView
{
	/// <summary>
	/// A submission shown page by page, read-only.
	/// </summary>
	public class FormViewData
	{
		public List<DataPage> Pages { get; set; } = new();
	}

	public class DataPage
	{
		public string Label { get; set; }
		public List<DataItem> Items { get; set; } = new();
	}

	/// <summary>
	/// One entry of a page; <see cref="Type"/> tells which kind it is.
	/// </summary>
	public class DataItem
	{
		public string Label { get; set; }
		public DataItemType Type { get; set; }
	}

	public class FieldDataItem : DataItem
	{
		public object Value { get; set; }
	}

	public class ImageDataItem : DataItem
	{
		public string Alt { get; set; }
		public string Url { get; set; }
		public string Title { get; set; }
	}

	public class SectionDataItem : DataItem
	{
		public List<DataItem> Items { get; set; } = new();
	}

	/// <summary>
	/// One submission as an OData entity: its id and its answers as open properties.
	/// </summary>
	public class DynamicEntity
	{
		// A string, as the metadata says: a submission's id is a document id.
		public string Id { get; set; }
		public Dictionary<string, object?> Properties { get; set; } = new();
	}
}
