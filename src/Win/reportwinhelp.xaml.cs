using DevExpress.Xpf.Core;
using System.Windows;

namespace DorveTor.Win
{
    /// <summary>
    /// Interaction logic for ReportWinHelp.xaml
    /// </summary>
    public partial class ReportWinHelp : Window
    {
        public ReportWinHelp()
        {
            // Loads ReportWinHelp.xaml; skipping it leaves LayoutRoot null and the window empty.
            InitializeComponent();
        }
    }
}
