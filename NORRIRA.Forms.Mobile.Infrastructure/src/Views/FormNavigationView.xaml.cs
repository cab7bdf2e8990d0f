/*
 * Shows a multi-page form inside a navigation control, with a busy indicator until loading
 * finishes. The constructor shows the indicator and sets the view model. Each time the page
 * appears, LoadForm runs on a background task. It builds a fixed three-page Form from the
 * Create…Page helpers and renders each page into a FormsPageControl. On the main thread it then
 * sets the title from the view model's form, adds the page controls only on the first load, and
 * hides the indicator.
 */
using NORRIRA.Forms.Domain.Common.Helpers.ValidationRules;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Mobile.Domain.Entities;
using NORRIRA.Forms.Mobile.Infrastructure.Controls;
using NORRIRA.Forms.Mobile.Infrastructure.ViewModels;
using NORRIRA.Forms.Shared.Enums;
using Page = NORRIRA.Forms.Domain.Entities.Page;

namespace NORRIRA.Forms.Mobile.Infrastructure.Views;

public partial class FormNavigationView : ContentPage
{
	/// <summary>
	/// Set after the first successful load, so page controls go into NavigationControl at most
	/// once.
	/// </summary>
	bool _pagesAdded;

	public FormNavigationView(NavigatorViewModel viewModel)
	{
		InitializeComponent();
		// The indicator stays visible until LoadForm's main-thread callback clears it; if LoadForm
		// returns early, it keeps spinning.
		ActivityIndicator.IsRunning = ActivityIndicator.IsVisible = true;
        BindingContext = viewModel;
	}

	protected override void OnAppearing()
	{
	    base.OnAppearing();
	    // Loading runs off the UI thread and the task is discarded, so OnAppearing returns before
	    // the pages exist.
	    _ = Task.Run(async () => await LoadForm());
	}

    /// <summary>
    /// Throws NullReferenceException if BindingContext is not a NavigatorViewModel. It must be
    /// called before the page appears, or LoadForm finds no form and exits.
    /// </summary>
    public void SetForm(AppForm appForm)
    {
        (BindingContext as NavigatorViewModel)!.Form = appForm;
    }

	private Task LoadForm()
	{
	    // Without a view model form, nothing is built and the indicator is left running.
	    if (BindingContext is not NavigatorViewModel vm || vm.Form == null)
	        return Task.CompletedTask;
		// The pages come from the helpers below; vm.Form supplies only the displayed title
		// (FormName).
		var form = new Form
		{
		    Title = "Form",
		    Description = "Form description"
		};

		// Create pages with fields
		form.AddPage(CreateFirstPage());
		form.AddPage(CreateSecondPage());
		form.AddPage(CreateThirdPage());
		
		List<IView> formPageControls = [];

		// Builds one FormsPageControl per page, in form.Pages order; this is rebuilt on every
		// appearance even when it will not be added.
		foreach (var page in form.Pages)
		{
		    FormsPageControl pageControl = new()
		    {
                PageTitle = page.Title
            };
		    pageControl.RenderPage(page);
            formPageControls.Add(pageControl);
		}

        // NavigationControl and the indicator are UI elements, so they are updated on the main
        // thread.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            NavigationControl.FormTitle = vm.Form.FormName;
            // The page appears again after a pushed or modal page closes; its form pages are added once.
            if (!_pagesAdded)
                NavigationControl.AddChildren(formPageControls.ToArray());
            _pagesAdded = true;
            ActivityIndicator.IsRunning = ActivityIndicator.IsVisible = false;
		});
		return Task.CompletedTask;
	}

	private Page CreateFirstPage()
	{
		var nameField = new FormField
		{
			Id = "name",
			FieldType = FieldType.ShortText,
			Label = "Full Name",
			Placeholder = "Enter your full name",
			Order = 1,
			ValidationsOld =
			[
				new RequiredValidation { ErrorMessage = "Your name is required" },
				new MaxLengthValidation { MaxLength = 100, ErrorMessage = "Name can't exceed 100 characters" }
			]
		};

		var dobField = new FormField
		{
			Id = "dob",
			FieldType = FieldType.DateTime,
			Label = "Date of Birth",
			Placeholder = "Select your date of birth",
			Order = 2,
			ValidationsOld =
			[
				new RequiredValidation { ErrorMessage = "Date of birth is required" }
			]
		};

		// Page Order values run 1, 2, 3, matching the order the pages are added in LoadForm.
		var page1 = new Page
		{
			Id = "page1",
			Title = "Page 1 - Personal Info",
			Description = "Fill out your personal information",
			Order = 1
		};

		page1.AddField(nameField);
		page1.AddField(dobField);
		return page1;
	}

	private Page CreateSecondPage()
	{
		// MimeType limits the upload kind: an image here, a document for the resume.
		var profilePictureField = new FormFileField()
		{
			Id = "profile_picture",
			FieldType = FieldType.FileUpload,
			Label = "Profile Picture",
			Placeholder = "Upload your profile picture",
			Order = 1,
			ValidationsOld =
			[
				new RequiredValidation { ErrorMessage = "Profile picture is required" }
			],
			MimeType = MimeType.Image
		};

		var resumeField = new FormFileField()
		{
			Id = "cv_field",
			FieldType = FieldType.FileUpload,
			Label = "Resume",
			Placeholder = "Upload your resume",
			Order = 2,
			ValidationsOld =
			[
				new RequiredValidation { ErrorMessage = "Resume is required" }
			],
			MimeType = MimeType.Document
		};

		var employmentStatusField = new FormOptionsField
		{
			Id = "employment_status",
			FieldType = FieldType.SingleChoice,
			Label = "Employment Status",
			Placeholder = "Select your employment status",
			Order = 3,
			ValidationsOld = new List<IValidation>
			{
				new RequiredValidation { ErrorMessage = "Please select your employment status" }
			},
			Options = ["Employed", "Unemployed", "Self-employed", "Student"]
		};

		var page2 = new Page
		{
			Id = "page2",
			Title = "Page 2 - Professional Info",
			Description = "Upload your profile picture and provide employment details",
			Order = 2
		};

		page2.AddField(profilePictureField);
		page2.AddField(resumeField);
		page2.AddField(employmentStatusField);
		// The section shares the employment status and resume field objects already added to
		// page2, so the same instances sit in both the page and the section.
		var section1 = new Section
		{
			Id = "section_1",
			Label = "Section 1",
			Order = 3,
			Placeholder = "Section 1 description",
			Fields = []
		};
		section1.AddField(employmentStatusField);
		section1.AddField(resumeField);
		page2.AddSection(section1);
		return page2;
	}

	private Page CreateThirdPage()
	{
		var newsletterField = new FormField
		{
			Id = "newsletter",
			FieldType = FieldType.ToggleSwitch,
			Label = "Subscribe to Newsletter",
			Placeholder = "",
			Order = 1,
			ValidationsOld =
			[
				new RequiredValidation { ErrorMessage = "Please indicate if you want to subscribe to the newsletter" }
			]
		};


		var hobbiesField = new FormOptionsField
		{
			Id = "hobbies",
			FieldType = FieldType.MultipleChoice,
			Label = "Hobbies",
			Placeholder = "Select your hobbies",
			Order = 2,
			Options = ["Reading", "Traveling", "Cooking", "Photography"],
			ValidationsOld =
			[
				new RequiredValidation { ErrorMessage = "Please select at least one hobby" }
			]
		};

		var page3 = new Page
		{
			Id = "page3",
			Title = "Page 3 - Additional Info",
			Description = "Newsletter subscription and hobbies",
			Order = 3
		};

		page3.AddField(newsletterField);
		page3.AddField(hobbiesField);
		return page3;
	}
}
