using Microsoft.Maui.Controls.Shapes;
using NORRIRA.Forms.Domain.Entities;


namespace NORRIRA.Forms.Mobile.Infrastructure.Controls;
/// <summary>
/// Represents a page control that displays a form with a title and content.
/// </summary>
/// <remarks>The <see cref="FormsPageControl"/> class extends <see cref="Grid"/> to provide a structured layout 
/// for forms, including a header for the page title and a content area for child elements.  It supports
/// dynamic title binding and allows adding child controls to the content area.</remarks>
public partial class FormsPageControl : Grid
{
	/// <summary>
	/// Initializes a new instance of the <see cref="FormsPageControl"/> class.
	/// </summary>
	public FormsPageControl()
	{
		InitializeComponent();
		// The header label binds to PageTitle on this control, so the control is its own binding
		// context. Setting another BindingContext on it breaks the title binding.
		BindingContext = this;
	}

	/// <summary>
	/// Gets the title of the page.
	/// </summary>
	public static readonly BindableProperty PageTitleProperty =
		BindableProperty.Create(
			nameof(PageTitle),
			typeof(string),
			typeof(FormsPageControl),
			null,
			BindingMode.TwoWay);

	/// <summary>
	/// Gets or sets the title of the page.
	/// </summary>
	public string PageTitle
	{
		get => (string)GetValue(PageTitleProperty);
		set => SetValue(PageTitleProperty, value);
	}

	/// <summary>
	/// Adds the specified child views to the layout.
	/// </summary>
	/// <remarks>Use this method to dynamically add visual elements to the layout. The method iterates through the
	/// provided array of  <see cref="IView"/> instances and adds each to the layout's children collection. This can
	/// be useful for constructing  dynamic interfaces where the number or type of child views is determined at
	/// runtime.</remarks>
	/// <param name="children">An array of <see cref="IView"/> objects to be added as children. Each element in the array represents a visual
	/// element to be included in the layout.</param>
	public void AddChildren(params IView[] children)
	{
		foreach (var child in children)
		{
			PageContent.Children.Add(child);
		}
	}

	/// <summary>
	/// Handles the addition of a child element, allowing for project-specific logic to be executed.
	/// </summary>
	/// <remarks>Visual elements added directly to this control, other than the header and the content area,
	/// are moved into the content area.</remarks>
	/// <param name="child">The element that has been added as a child.</param>
	protected override void OnChildAdded(Element child)
	{
		base.OnChildAdded(child);

		// Runs for every child the Grid gains, including the header and content area as the XAML
		// loader adds them. Until InitializeComponent has set PageHeader, nothing is moved, so the
		// XAML's own children stay in the Grid.
		if (PageHeader != null && child.Id != PageHeader.Id && child.Id != PageContent.Id)
		{
			if (child is VisualElement visualElement)
			{
				// The element must leave the Grid before joining PageContent, since an element can
				// have only one parent at a time.
				Remove(visualElement);
				PageContent.Children.Add(visualElement);
			}
		}
	}

	public void RenderPage(NORRIRA.Forms.Domain.Entities.Page page)
	{
		PageTitle = page.Title;

		// View items that are neither a Section nor a FormField are skipped. Items are appended
		// after any existing content, so calling this twice lists the page twice.
		foreach (var item in page.ViewItems)
		{
			if (item is Section section)
			{
				var sectionStack = RenderSection(section);
				PageContent.Children.Add(sectionStack);
			}
			else if (item is FormField field)
			{
				var fieldView = RenderField(field);
				PageContent.Children.Add(fieldView);
			}
		}
	}

	private StackLayout RenderSection(Section section)
	{
		var sectionStack = new StackLayout
		{
			Padding = 10,
			BackgroundColor = Colors.LightGray
		};

		sectionStack.Children.Add(new Label
		{
			Text = section.Label,
			FontAttributes = FontAttributes.Bold,
			FontSize = 18,
			Margin = new Thickness(0, 10, 0, 5)
		});

		foreach (var field in section.Fields)
		{
			// A field that is not a FormField becomes null here, and RenderField then fails when
			// it reads its Label.
			var fieldView = RenderField(field as FormField);
			sectionStack.Children.Add(fieldView);
		}

		return sectionStack;
	}

	private View RenderField(FormField field)
	{
		var fieldLayout = new StackLayout
		{
			Padding = 5
		};

		// Label
		var label = new Label
		{
			Text = field.Label,
			FontSize = 14
		};
		fieldLayout.Children.Add(label);
		// Only the field's label is rendered; the block holds no input view.
		return fieldLayout;
	}
}
