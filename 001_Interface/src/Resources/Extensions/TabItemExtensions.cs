/*
 * The icon a settings tab shows in its header. The settings view models expose one IconType per
 * tab; the views bind it to the IconType attached property of the TabItem and pick the picture
 * from it. The two settings screens name the same icons differently, so those names share a value.
 */
using System.Windows;
using System.Windows.Controls;

namespace Resources.Extensions
{
    public static class TabItemExtensions
    {
        public enum IconType
        {
            None,
            Checkmark,
            Complete = Checkmark,
            Error,
            Alert = Error
        }

        public static readonly DependencyProperty IconTypeProperty =
            DependencyProperty.RegisterAttached("IconType", typeof(IconType), typeof(TabItemExtensions), new PropertyMetadata(IconType.None));

        public static IconType GetIconType(TabItem tabItem)
        {
            return (IconType)tabItem.GetValue(IconTypeProperty);
        }

        public static void SetIconType(TabItem tabItem, IconType value)
        {
            tabItem.SetValue(IconTypeProperty, value);
        }
    }
}
