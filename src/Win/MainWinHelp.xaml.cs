using System.Windows;

namespace DorveTor.Win
{
    /// <summary>
    /// Interaction logic for MainWinHelp.xaml
    /// </summary>
    public partial class MainWinHelp
    {
        /// <summary>
        /// Help window; its only behaviour is loading its XAML-defined content.
        /// </summary>
        public MainWinHelp()
        {
            InitializeComponent();
        }
    }
}
