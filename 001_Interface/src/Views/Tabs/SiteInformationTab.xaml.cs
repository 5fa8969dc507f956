/*
 * Code-behind for a WPF tab that only loads its XAML layout.
 */
namespace Interface.Views.Tabs
{
    public partial class SiteInformationTab : System.Windows.Controls.UserControl
    {
        public SiteInformationTab()
        {
            InitializeComponent();
        }
    }
}
