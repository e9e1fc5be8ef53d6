/*
 * Draws a lesson progress bar as a three-column grid whose first two star-sized columns split the
 * width by the percentage, and shows the number as text. Setting ProgressPercentage runs the
 * change callback, which rewrites the label and rebuilds the columns.
 */
using EvneTro.Controls;

namespace EvneTro.Pages.Lesson {
	
	public partial class LessonProgressBar : ContentView {
		/// <summary>
		/// Starts as null. Setting it back to null leaves the label text and columns unchanged,
		/// because the callback acts only on int values.
		/// </summary>
		public static readonly BindableProperty ProgressPercentageProperty = BindableProperty.Create(
			nameof(ProgressPercentage),
			typeof(int?),
			typeof(LessonProgressBar),
			null,
            BindingMode.TwoWay,
			propertyChanged: ProgressPercentagePropertyChanged
		);

		public int? ProgressPercentage {
			get => (int?)GetValue(ProgressPercentageProperty);
			set => SetValue(ProgressPercentageProperty, value);
        }
		
		public LessonProgressBar() {
			InitializeComponent();
			// Until a value is set, the first column gets 0 stars and the second gets 100.
			GridContainer.ColumnDefinitions = GenerateColumnDefinitions(0);
		}

		static void ProgressPercentagePropertyChanged(BindableObject bindable, object oldvalue, object newvalue) {
			if (bindable is LessonProgressBar lessonProgressBar && newvalue is int value) {
				lessonProgressBar.ProgressLabel.Text = $"{value}%";
				lessonProgressBar.GridContainer.ColumnDefinitions = GenerateColumnDefinitions(value);
			}
        }

        /// <summary>
        /// For example, 30 gives star widths 30 and 70, so the first column takes 30% of the star
        /// space. The third column sizes to its content.
        /// </summary>
        private static ColumnDefinitionCollection GenerateColumnDefinitions(int percentage) {
            ColumnDefinitionCollection columnDefinitions = new ColumnDefinitionCollection();
            columnDefinitions.Add(new ColumnDefinition { Width = new GridLength(percentage, GridUnitType.Star) });
            columnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100 - percentage, GridUnitType.Star) });
            columnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            return columnDefinitions;
        }
    }
}
