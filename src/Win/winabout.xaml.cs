using DevExpress.Xpf.Core;
using System.Windows;

namespace DorveTor.Win
{
    /// <summary>
    /// Interaction logic for winAbout.xaml
    /// </summary>
    public partial class winAbout : Window
    {
        public winAbout()
        {
            // Loads winAbout.xaml; skipping it leaves the window with no content.
            InitializeComponent();
        }
    }
}
