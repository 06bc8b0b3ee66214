/*
 * Reveals the stored password once the user types the secret answer that matches the Answer value
 * under the current user's SOFTWARE\Password registry key.
 */
using Microsoft.Win32;
using System.Windows;
using FarsiMessageBox;

namespace DorveTor.Win
{
    public partial class ShowPassword : Window
    {
        /// <summary>
        /// CreateSubKey opens the key, or creates it if absent, when the window is constructed.
        /// </summary>
        RegistryKey passwordKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Password");

        public ShowPassword()
        {
            InitializeComponent();
        }

        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BtnShowPassword_OnClick(object sender, RoutedEventArgs e)
        {
            // If Answer is absent it reads as null; empty input is rejected first, so any typed
            // text then gets the mismatch warning.
            var answer = (string)passwordKey?.GetValue("Answer");
            var currentPassword = (string)passwordKey?.GetValue("CurrentPass");
            if (string.IsNullOrEmpty(txtAnswer.Text))
            {
                FarsiMessageBox.MessageBox.Show("اخطار ", "لطفا پاسخ محرمانه خود را وارد نمایید", FarsiMessageBox.MessageBox.Buttons.OK, FarsiMessageBox.MessageBox.Icons.Error);
            }
            else if (txtAnswer.Text == answer)
            {
                txtShowPassword.Text = currentPassword;
            }
            else
            {
                FarsiMessageBox.MessageBox.Show("اخطار ", "پاسخ محرمانه وارد شده صحیح نمی باشد.", FarsiMessageBox.MessageBox.Buttons.OK, FarsiMessageBox.MessageBox.Icons.Error);
            }
        }
    }
}
