/*
 * A dialog for setting or changing a password, kept as plain string values under
 * HKCU\SOFTWARE\Password. On load, if a NewPassword value already exists, the current-password box
 * is made editable with a white background. That editable state is what sends BtnSave_OnClick down
 * the change path; otherwise it takes the first-time path. The change path needs the typed current
 * password to equal the stored CurrentPass and the typed answer to equal the stored Answer before
 * it rewrites all four values. The first-time path writes NewPassword and RepetPassword and fills
 * Answer and CurrentPass only where they are still empty.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using MessageBox = FarsiMessageBox.MessageBox;
using DialogResult = System.Windows.Forms.DialogResult;

namespace DorveTor.Win
{
    /// <summary>
    /// Interaction logic for CheangPssword.xaml
    /// </summary>
    public partial class CheangPssword
    {
        public string CurrentPass { get; set; }
        public CheangPssword()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PreviewKeyDown fires on the window before the focused text box handles the key, so
        /// Escape closes the dialog from any box without saving.
        /// </summary>
        private void CheangPssword_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key==Key.Escape)
            {
                Close();
            }
        }

        private void BtnSave_OnClick(object sender, RoutedEventArgs e)
        {
            // CreateSubKey opens the key for writing and creates it if it is absent, so on a first
            // run the reads below return null rather than throwing.
            RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Password");
            string answer = (string)(regKey?.GetValue("Answer"));
            string currentPass = (string)(regKey?.GetValue("CurrentPass"));

            // New password, repeat and answer are required on both paths. The current-password box
            // is checked only on the change path below, because on the first-time path it is
            // read-only and empty.
            if ((string.IsNullOrEmpty(txtnewpass.Text) || string.IsNullOrEmpty(txtRepatPassword.Text)) || string.IsNullOrEmpty(txtAnswer.Text))
            {
                // Each error writes one of the three labels and blanks the other two, so only one
                // message is visible at a time.
                lbleror.Content = @" پر کردن همه موارد زیر اجبای است ";
                lblerorCurent.Content = "";
                lblrepet.Content = "";
                return;
            }
            else if ((!string.IsNullOrEmpty(txtnewpass.Text) || !string.IsNullOrEmpty(txtRepatPassword.Text)) || !string.IsNullOrEmpty(txtAnswer.Text))
            {
                // The box is editable only when OnLoaded found a stored NewPassword, meaning a
                // password already exists and must be confirmed.
                if (txtCurrendPassword.IsReadOnly == false)
                {
                    if (string.IsNullOrEmpty(txtCurrendPassword.Text))
                    {
                        lbleror.Content = @" پر کردن همه موارد زیر اجبای است ";
                        lblerorCurent.Content = "";
                        lblrepet.Content = "";
                        return;
                    }
                    else
                    {
                        // If CurrentPass was never stored, currentPass is null and any non-empty
                        // text fails this comparison.
                        if (txtCurrendPassword.Text!=currentPass)
                        {
                            lblerorCurent.Content = @"کلمه عبور فعلی اشتباه است ";
                            lbleror.Content = "";
                            lblrepet.Content = "";
                            return;
                        }
                    }

                    if (!string.IsNullOrEmpty(answer))
                    {
                        // The secret answer is checked before the two new entries are compared, so
                        // a wrong answer is reported even when the entries also differ.
                        if (answer == txtAnswer.Text)
                    {
                        //New Password
                        if (txtnewpass.Text == txtRepatPassword.Text)
                        {
                            // All four values are rewritten. CurrentPass takes the new password,
                            // so the next change must be confirmed with it, and Answer gets the
                            // typed text, which already equals the stored one.
                            regKey.SetValue("NewPassword", txtnewpass.Text);
                            regKey.SetValue("RepetPassword", txtRepatPassword.Text);
                            regKey.SetValue("Answer", txtAnswer.Text);
                            regKey.SetValue("CurrentPass", txtnewpass.Text);
                            ClearTextBox();
                            DialogResult dr = MessageBox.Show("پیام ", "کلمه  جدید با موفقیت ثبت گردید ", MessageBox.Buttons.OK, MessageBox.Icons.Information);
                            // The dialog closes only when the message box returns OK.
                            if (dr == System.Windows.Forms.DialogResult.OK)
                            {
                                Close();
                            }
                        }
                        else
                        {
                            lblrepet.Content = @"تکرار کلمه عبور مطابقت ندارد ";
                            lbleror.Content = "";
                            lblerorCurent.Content = "";
                        }
                    }
                    else
                    {
                        MessageBox.Show("هشدار ", "پاسخ محرمانه صحیح  نمیباشد  ", MessageBox.Buttons.OK, MessageBox.Icons.Error);
                    }
                    }
                }
                else if (txtCurrendPassword.IsReadOnly)
                {
                    // First-time path: no current password exists to confirm, so only the two new
                    // entries must match.
                    if (txtnewpass.Text == txtRepatPassword.Text)
                    {
                        if (regKey != null)
                        {
                            regKey.SetValue("NewPassword", txtnewpass.Text);
                            regKey.SetValue("RepetPassword", txtRepatPassword.Text);
                            // An existing answer or current password is kept rather than
                            // overwritten, so this path cannot replace a recovery answer that is
                            // already stored.
                            if (string.IsNullOrEmpty(answer))
                            {
                                regKey.SetValue("Answer", txtAnswer.Text);
                            }
                            if (string.IsNullOrEmpty(currentPass))
                            {
                                regKey.SetValue("CurrentPass", txtnewpass.Text);
                            }

                        }

                        ClearTextBox();
                        MessageBox.Show("پیام ", " کلمه عبور با موفقیت ثبت گردید ", MessageBox.Buttons.OK, MessageBox.Icons.Information);
                        // Unlike the change path, this path closes the dialog whatever the message
                        // box returns.
                        Close();
                    }
                    else
                    {
                        lblrepet.Content = @"تکرار کلمه عبور مطابقت ندارد ";
                        lbleror.Content = "";
                        lblerorCurent.Content = "";
                    }
                }
            }
        }

            /// <summary>
            /// Runs once when the window loads, before the user can press save, so IsReadOnly is
            /// settled before BtnSave_OnClick reads it.
            /// </summary>
            private void CheangPssword_OnLoaded(object sender, RoutedEventArgs e)
        {
            RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Password");
            string newpassword = (string)(regKey?.GetValue("NewPassword"));
            if (!string.IsNullOrEmpty(newpassword))
            {
                txtCurrendPassword.IsEnabled = true;
                txtCurrendPassword.IsReadOnly = false;
                var bc = new System.Windows.Media.BrushConverter();
                var color = (System.Windows.Media.Brush)bc.ConvertFrom("#ffffff");
                txtCurrendPassword.Background = color;
            }
        }

        /// <summary>
        /// Empties all four input boxes and all three error labels. It runs before the success
        /// message so no entered text stays visible.
        /// </summary>
        public void ClearTextBox()
        {
            txtnewpass.Text = "";
            txtCurrendPassword.Text = "";
            txtRepatPassword.Text = "";
            txtAnswer.Text = "";
            lbleror.Content = "";
            lblerorCurent.Content = "";
            lblrepet.Content = "";
        }
    }
}
