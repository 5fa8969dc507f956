/*
 * Tab whose layout and bindings live entirely in its markup; only initialization happens here.
 */
using System.Windows.Controls;

namespace Interface.Views.Tabs;

/// <summary>
/// Interaction logic for ActivityDurationsTab.xaml
/// </summary>
public partial class ActivityDurationsTab : UserControl
{
    public ActivityDurationsTab()
    {
        InitializeComponent();
    }
}
