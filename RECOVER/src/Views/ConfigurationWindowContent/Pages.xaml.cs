using System.Windows;
using System.Windows.Controls;

namespace RECOVER.Views.ConfigurationWindowContent
{
    /// <summary> Code of the page templates </summary>
    public partial class Pages : ResourceDictionary
    {
        public Pages()
        {
            InitializeComponent();
        }

        /// <summary> A combining check box writes its place of the bool array it shows </summary>
        private void CombiningCheckBox_Click(object sender, RoutedEventArgs e)
        {
            var checkBox = (CheckBox)sender;
            var owner = FindItemsControl(checkBox);
            if (owner?.ItemsSource is bool[] flags)
            {
                var index = owner.ItemContainerGenerator.IndexFromContainer(owner.ContainerFromElement(checkBox));
                if (index >= 0) flags[index] = checkBox.IsChecked == true;
            }
        }

        private static ItemsControl FindItemsControl(DependencyObject element)
        {
            while (element != null && !(element is ItemsControl)) element = System.Windows.Media.VisualTreeHelper.GetParent(element);
            return element as ItemsControl;
        }
    }
}
