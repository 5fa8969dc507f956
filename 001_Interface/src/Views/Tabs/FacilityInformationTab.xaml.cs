/*
 * Code-behind for a WPF facility tab whose constructor only loads the XAML layout declared
 * alongside this class.
 */
namespace Interface.Views.Tabs
{
    public partial class FacilityInformationTab : System.Windows.Controls.UserControl
    {
        public FacilityInformationTab()
        {
            InitializeComponent();
        }

        private void TextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {

        }
    }
}
