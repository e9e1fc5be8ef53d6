using EvneTro.Common.Updates;
using EvneTro.Controls;
using EvneTro.Extensions;
using DralaFen.ViewModels.Carehub;
using DralaFen.ViewModels.Lesson;

namespace EvneTro.Pages.Lesson;

public partial class LessonsPage : MainContentPage
{
	public LessonsPage(ContentBarViewModel contentBarViewModel, LessonsViewModel lessonsViewModel) : base(contentBarViewModel)
	{
		InitializeComponent();
		BindingContext = lessonsViewModel;
	}

  protected override async Task OnAppearAsync()
  {
	  await base.OnAppearAsync();

	  (BindingContext as LessonsViewModel)?.LoadData(NavigationParameter);
  }

  private void ListMenu_OnItemSelected(object sender, SelectionChangedEventArgs e)
  {
	  // A cleared selection can arrive with no items, and then there is no lesson to open.
	  if(e.CurrentSelection.Count <= 0)
		  return;
	  if (e.CurrentSelection[0] is not LessonModel lessonModel)
		  return;

	  // The key comes from nameof, so renaming Uuid on LessonModel also renames the navigation
	  // parameter key.
	  Shell.Current.Navigate($"{nameof(FilePage)}", new Dictionary<string, object>()
	  {
		  { nameof(lessonModel.Uuid), lessonModel.Uuid },
	  });
  }
}
