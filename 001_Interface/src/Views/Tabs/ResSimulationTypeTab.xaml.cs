/*
 * Code-behind for a WPF tab that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Interface.Views.Tabs
{
    public partial class ResSimulationTypeTab : UserControl
    {
        public ResSimulationTypeTab() { InitializeComponent(); }
    }
}
