using System.Windows;

namespace DorveTor.Win
{
    /// <summary>
    /// Interaction logic for ConfigIpHelp.xaml
    /// </summary>
    public partial class ConfigIpHelp  
    {
        /// <summary>
        /// Help window; its only behaviour is loading its XAML-defined content.
        /// </summary>
        public ConfigIpHelp()
        {
            InitializeComponent();
        }
    }
}
