/*
 * Code-behind for a WPF tab that only loads its XAML layout.
 */
namespace Interface.Views.Tabs
{
    public partial class HouseInformationTab : System.Windows.Controls.UserControl
    {
        public HouseInformationTab() { InitializeComponent(); }
    }
}
