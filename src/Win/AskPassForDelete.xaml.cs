/*
 * Guards the deletion of every stored transaction with a password dialog. The entered text is
 * compared with the CurrentPass value under HKCU\SOFTWARE\Password. On a match the user confirms,
 * and OK deletes all TblResult rows in Database11.mdb and closes the window. A mismatch or an
 * empty entry only shows a warning, and a label opens the ShowPassword dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data.OleDb;
using Microsoft.Win32;

namespace DorveTor.Win
{
    /// <summary>
    /// Interaction logic for AskPassForDelete.xaml
    /// </summary>
    public partial class AskPassForDelete : Window
    {
        #region Properties

        /// <summary>
        /// CreateSubKey creates the key if it is absent. With no CurrentPass value the read gives
        /// null, which no non-empty entry equals, so nothing can be deleted until a password is
        /// stored.
        /// </summary>
        RegistryKey passwordKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Password");

        #endregion
        public AskPassForDelete()
        {
            InitializeComponent();
        }
        #region Event

        #region Button
        private void BtnDeleteAllReport_OnClick(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(txtPassRequest.Text))
            {
                FarsiMessageBox.MessageBox.Show("اخطار ", "لطفا کلمه عبور خود را وارد نمایید"
                    , FarsiMessageBox.MessageBox.Buttons.OK, FarsiMessageBox.MessageBox.Icons.Warning);

            }
            else
            {
                string currentpass = (string)passwordKey?.GetValue("CurrentPass");

                // Exact, case-sensitive comparison with the stored password.
                if (txtPassRequest.Text == currentpass)
                {
                   var result= FarsiMessageBox.MessageBox.Show("هشدار ", "آیا از حذف کلیه اطلاعات مطمئن هستید؟ "
                       , FarsiMessageBox.MessageBox.Buttons.OKCancel, FarsiMessageBox.MessageBox.Icons.Question);

                   // Any answer other than OK leaves the data in place and keeps the dialog open.
                   if (result==System.Windows.Forms.DialogResult.OK)
                   {
                       DeleteAllDb();
                       Close();
                   }
                    
                    
                }
                else
                {
                    FarsiMessageBox.MessageBox.Show("اخطار ", "کلمه عبور وارد شده صحیح نمی باشد."
                        , FarsiMessageBox.MessageBox.Buttons.OK, FarsiMessageBox.MessageBox.Icons.Warning);

                }
            }
        }


        public void DeleteAllDb()
        {
            OleDbConnection sql =
                new OleDbConnection(
                    $"Provider=Microsoft.ACE.OLEDB.12.0;Data Source= Provider=Microsoft.ACE.OLEDB.12.0;Data Source={AppDomain.CurrentDomain.BaseDirectory}Database11.mdb;Persist Security Info=False;");

            sql.Open();
            OleDbCommand cmd = new OleDbCommand();

            // Removes every row but keeps the table, so AddTransaction can go on inserting.
            cmd.CommandText = "Delete * From TblResult";
                
            cmd.Connection = sql;
            cmd.ExecuteNonQuery();
            sql.Close();
            
            


        }
        private void BtnCloseAskPassForDeleteWin_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion
        private void LblShowPassWin_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var showpasswin=new ShowPassword();
            showpasswin.ShowDialog();
        }
        #endregion
    }
}
