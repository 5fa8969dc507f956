// Stand-in for the FeserWard.Controls Intellibox search box (not served by the package registry
// here): a plain search box with only the members the program uses. The text typed into the box is
// searched through the data provider and the results are listed below it; picking a row sets
// SelectedItem.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace FeserWard.Controls
{
    /// <summary>
    /// Supplies the results of a search.
    /// </summary>
    public interface IIntelliboxResultsProvider
    {
        /// <summary>
        /// Returns at most maxResults items matching searchTerm; extraInfo is passed on from the
        /// control's ExtraInfo.
        /// </summary>
        IEnumerable DoSearch(string searchTerm, int maxResults, object extraInfo);
    }

    /// <summary>
    /// Gives the background brush of a result row from the row's item.
    /// </summary>
    public abstract class IntelliboxRowColorizer : IValueConverter
    {
        /// <summary>
        /// The brush of the row that shows item.
        /// </summary>
        protected abstract Brush GetRowBrush(object item);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => GetRowBrush(value);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// A text box whose text is searched through DataProvider, with the results in a list below it.
    /// </summary>
    public class Intellibox : UserControl
    {
        public static readonly DependencyProperty DataProviderProperty = DependencyProperty.Register(nameof(DataProvider), typeof(IIntelliboxResultsProvider), typeof(Intellibox));
        public static readonly DependencyProperty ExtraInfoProperty = DependencyProperty.Register(nameof(ExtraInfo), typeof(object), typeof(Intellibox), new PropertyMetadata(null, (d, e) => ((Intellibox)d).Search()));
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(Intellibox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MaxResultsProperty = DependencyProperty.Register(nameof(MaxResults), typeof(int), typeof(Intellibox), new PropertyMetadata(100));
        public static readonly DependencyProperty DisplayMemberPathProperty = DependencyProperty.Register(nameof(DisplayMemberPath), typeof(string), typeof(Intellibox), new PropertyMetadata(null, (d, e) => ((Intellibox)d)._results.DisplayMemberPath = (string)e.NewValue));
        public static readonly DependencyProperty RowColorizerProperty = DependencyProperty.Register(nameof(RowColorizer), typeof(IntelliboxRowColorizer), typeof(Intellibox), new PropertyMetadata(null, (d, e) => ((Intellibox)d).SetRowStyle()));
        public static readonly DependencyProperty NoResultsTextProperty = DependencyProperty.Register(nameof(NoResultsText), typeof(string), typeof(Intellibox), new PropertyMetadata(null, (d, e) => ((Intellibox)d)._noResults.Text = (string)e.NewValue));

        private readonly TextBox _searchBox = new TextBox();
        private readonly ListBox _results = new ListBox { MaxHeight = 200, Visibility = Visibility.Collapsed };
        private readonly TextBlock _noResults = new TextBlock { Visibility = Visibility.Collapsed };

        public IIntelliboxResultsProvider DataProvider { get => (IIntelliboxResultsProvider)GetValue(DataProviderProperty); set => SetValue(DataProviderProperty, value); }
        public object ExtraInfo { get => GetValue(ExtraInfoProperty); set => SetValue(ExtraInfoProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public int MaxResults { get => (int)GetValue(MaxResultsProperty); set => SetValue(MaxResultsProperty, value); }
        public string DisplayMemberPath { get => (string)GetValue(DisplayMemberPathProperty); set => SetValue(DisplayMemberPathProperty, value); }
        public IntelliboxRowColorizer RowColorizer { get => (IntelliboxRowColorizer)GetValue(RowColorizerProperty); set => SetValue(RowColorizerProperty, value); }
        public string NoResultsText { get => (string)GetValue(NoResultsTextProperty); set => SetValue(NoResultsTextProperty, value); }

        public Intellibox()
        {
            var panel = new StackPanel();
            panel.Children.Add(_searchBox);
            panel.Children.Add(_noResults);
            panel.Children.Add(_results);
            Content = panel;
            _searchBox.TextChanged += (s, e) => Search();
            _results.SelectionChanged += (s, e) =>
            {
                if (_results.SelectedItem != null)
                {
                    SelectedItem = _results.SelectedItem;
                    _results.Visibility = Visibility.Collapsed;
                }
            };
        }

        private void Search()
        {
            if (DataProvider == null || string.IsNullOrEmpty(_searchBox.Text))
            {
                _results.ItemsSource = null;
                _results.Visibility = Visibility.Collapsed;
                _noResults.Visibility = Visibility.Collapsed;
                return;
            }
            var found = DataProvider.DoSearch(_searchBox.Text, MaxResults, ExtraInfo)?.Cast<object>().Take(MaxResults).ToList();
            _results.ItemsSource = found;
            _results.Visibility = found?.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            _noResults.Visibility = found?.Count > 0 ? Visibility.Collapsed : Visibility.Visible;
        }

        private void SetRowStyle()
        {
            var style = new Style(typeof(ListBoxItem));
            if (RowColorizer != null)
            {
                style.Setters.Add(new Setter(BackgroundProperty, new Binding { Converter = RowColorizer }));
            }
            _results.ItemContainerStyle = style;
        }
    }
}
