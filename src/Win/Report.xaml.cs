/*
 * Shows the rows of TblResult from Database11.mdb in the application's base directory, read
 * through the ACE OLE DB provider. It also enables btnDelete and btnForgetPassword when all four
 * password values under HKCU\SOFTWARE\Password are set. That check runs on load and again after
 * the password dialog closes. Delete opens AskPassForDelete modally and then reloads the grid. The
 * other menu items open help or ShowPassword dialogs, or close the window.
 */
using System;
using System.Data.OleDb;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;

namespace DorveTor.Win
{
    /// <summary>
    /// Interaction logic for Report.xaml
    /// </summary>
    public partial class Report 
    {
        public Report()
        {
            InitializeComponent();
        }

        public void LoadTransactions()
        {
            OleDbConnection cn = new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0;Data Source= Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "Database11.mdb;Persist Security Info=False;");
            cn.Open();

            OleDbCommand cmd = new OleDbCommand
            {
                CommandText =
                    "SELECT CustomerNumber , SanadNumber, Price, GetTime,  TarakoneshNumber, Result FROM TblResult",
                Connection = cn
            };
            // The open data reader itself is bound as the grid's items source, and the grid
            // enumerates its records.
            OleDbDataReader dr = cmd.ExecuteReader();
            DataGrid.ItemsSource = dr;
            // Headers are set by position, so they follow the SELECT list order: CustomerNumber,
            // SanadNumber, Price, GetTime, TarakoneshNumber, Result. They are set only when rows
            // came back.
            if (dr != null && dr.HasRows)
            {
                DataGrid.Columns[0].Header = @" شماره کاربر  ";
                DataGrid.Columns[1].Header = @"شماره سند ";
                DataGrid.Columns[2].Header = @"قیمت";
                DataGrid.Columns[3].Header = @"تاریخ دریافت";
                DataGrid.Columns[4].Header = @"شماره پگیری ";
                DataGrid.Columns[5].Header = @"نتیجه  ";
            }
        }

        private void Report_OnLoaded(object sender, RoutedEventArgs e)
        {
            RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Password");
            string answer = (string)(regKey?.GetValue("Answer"));
            string currentPass = (string)(regKey?.GetValue("CurrentPass"));
            string newPass = (string)(regKey?.GetValue("NewPassword"));
            string repet = (string)(regKey?.GetValue("RepetPassword"));
            // Answer must be non-blank, and the other three non-empty. The buttons are only ever
            // enabled here, never disabled.
            if (!string.IsNullOrWhiteSpace(answer) && (!string.IsNullOrEmpty(currentPass) && (!string.IsNullOrEmpty(newPass)) && (!string.IsNullOrEmpty(repet))))
            {
                btnDelete.IsEnabled = true;
                btnForgetPassword.IsEnabled = true;
            }
            // Button state is set before the data load, so it holds even if the load throws.
            LoadTransactions();  
        }

        private void Report_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key==Key.Escape)
            {
                Close();
            }
        }

        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BtnPassword_OnItemClick(object sender, RoutedEventArgs e)
        {
            CheangPssword changPssword = new CheangPssword();
            changPssword.ShowDialog();


            // The key is read again after the modal password dialog closes, so a password saved
            // there enables the buttons without reopening this window.
            RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Password");
            string answer = (string)(regKey?.GetValue("Answer"));
            string currentPass = (string)(regKey?.GetValue("CurrentPass"));
            string newPass = (string)(regKey?.GetValue("NewPassword"));
            string repet = (string)(regKey?.GetValue("RepetPassword"));

            if ((!string.IsNullOrWhiteSpace(answer) && (!string.IsNullOrEmpty(currentPass) && (!string.IsNullOrEmpty(newPass)) && (!string.IsNullOrEmpty(repet)))))
            {
                btnDelete.IsEnabled = true;
                btnForgetPassword.IsEnabled = true;
            }
        }

        private void BtnDelete_OnItemClick(object sender, RoutedEventArgs e)
        {
            AskPassForDelete askPassForDelete = new AskPassForDelete();
            askPassForDelete.ShowDialog();

            // The grid is detached from the previous reader before LoadTransactions binds a fresh
            // one, so it shows any change made while the dialog was open.
            DataGrid.ItemsSource = null;

            LoadTransactions();
        }

        private void BtnReportHelp_OnItemClick(object sender, RoutedEventArgs e)
        {
            ReportWinHelp reportWinHelp = new ReportWinHelp();
            reportWinHelp.ShowDialog();
        }

        private void BtnForgetPassword_OnItemClick(object sender, RoutedEventArgs e)
        {
            ShowPassword showPassword=new ShowPassword();
            showPassword.ShowDialog();
        }
    }
}
