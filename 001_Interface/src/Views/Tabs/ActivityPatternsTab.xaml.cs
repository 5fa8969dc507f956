/*
 * Code-behind for a WPF tab that only loads its XAML layout.
 */
namespace Interface.Views.Tabs
{
    public partial class ActivityPatternsTab : System.Windows.Controls.UserControl
    {
        public ActivityPatternsTab() { InitializeComponent(); }
    }
}
