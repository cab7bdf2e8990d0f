/*
 * Field kinds are numbered 1 to 19 after None, and every alias below reuses one of those numbers,
 * so Input equals Text.
 */
namespace NORRIRA.Forms.Shared.Enums;

public enum FieldType
{
    None = 0,
    Text,
    TextArea,
    File,
    Number,
    SingleChoice,
    Date,
    MultipleChoice,
    Boolean,
    Gps,
    Time,
    Image,
    MultiImage,
    Segment,
    Dropdown,
    CheckBox,
    Radio,
    Toggle,
    List,
    Section,
    /// <summary>
    /// The aliases add no new values, so ToString on a shared value may return either name.
    /// </summary>
    Input = Text,
    ShortText = Text,
    Integer = Number,
    DateTime = Date,
    FileUpload = File,
    ImageUpload = Image,
    ToggleSwitch = Toggle,
    SegmentControl = Segment,
    Lists = List,
    RadioButton = Radio,
}
