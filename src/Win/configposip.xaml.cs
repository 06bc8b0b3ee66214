/*
 * A window for entering the card reader's network address, saving it and testing the connection.
 * When the window loads, it sets the transaction settings (Persian responses, synchronous calls,
 * LAN media) and fills the text box from the current user's registry. The test button stores the
 * address in the registry and in PublicProperty.PosIpNumber, then starts PosAccessListControl on a
 * background task. That method configures the factory and calls ConnectionTest;
 * GetEchoTestResultReceived then shows the outcome through the Dispatcher. The factory's swipe and
 * result events are wired in the constructor to handlers of a MainForm instance that this window
 * creates.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DorveTor.ViewModels;

using Microsoft.Win32;
using SSP1126.Pc2Pos.Desktop.Tester;
using SSP1126.PcPos.Infrastructure;


namespace DorveTor.Win
{
    /// <summary>
    /// Interaction logic for configposip.xaml
    /// </summary>
    public partial class ConfigPosIp : Window
    {
        public ConfigPosIp()
        {
            InitializeComponent();
            DevExpress.Xpf.Core.ThemeManager.ApplicationThemeName = "NewTheme";
            // The field has no initializer, so a new factory is created every time this window is
            // constructed.
            if (_PcPosFactory == null)
                _PcPosFactory = new SSP1126.PcPos.BaseClasses.PcPosFactory();

            //رخداد های مربوط به پوز
            _PcPosFactory.CardSwiped += MainForm._PosClient_CardSwiped;
            _PcPosFactory.PosResultReceived += MainForm._PosClient_PosResultReceived;
        }

        #region private [Field]

        /// <summary>
        /// Created together with this window; its handlers receive the factory's card-swipe and
        /// result events.
        /// </summary>
        private readonly MainForm MainForm = new MainForm();

        private SSP1126.PcPos.BaseClasses.PcPosFactory _PcPosFactory;

        //تنظیمات اصلی در مقادیر زیر قرار می گیرد
        private MediaType _mediaType;
        private AccountType _accountType;
        private ResponseLanguage _responseLanguage;
        private AsyncType _asyncType;
        private ReportAction _reportAction;
        private ReportFilterType _reportFilterType;

        private System.Collections.Generic.Dictionary<string, string> PrintList;

        private TransactionType _transactionType;

        #endregion

        #region [ Method ]

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BtnConnectionTest_OnClick(object sender, RoutedEventArgs e)
        {
            // An empty box stops the click before anything is written to the registry or the test
            // starts.
            if (string.IsNullOrEmpty(txtPosIP.Text))
            {
                FarsiMessageBox.MessageBox.Show("هشدار", "لطفا IP دستگاه کارت خوان را وارد نمایید.", FarsiMessageBox.MessageBox.Buttons.OK, FarsiMessageBox.MessageBox.Icons.Warning);
                return;
            }
            // CreateSubKey opens the program's key or creates it, under the current user only; this
            // window reads it when it loads, and the main window reads the address there for a purchase.
            var regKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\ValdeTo");

            if (!string.IsNullOrEmpty(txtPosIP.Text))
            {
                regKey?.SetValue("IPAddress", txtPosIP.Text.Trim());
            }
            // TransactionMediaInitialization reads the address from here, not from the text box.
            PublicProperty.PosIpNumber = txtPosIP.Text.Trim();

            txtresult.Text = "لطفا تا برقرای ارتباط منتظر بمانید ...";
            // The test runs off the UI thread, so every UI update after it must go through the
            // Dispatcher.
            Task task = new Task(PosAccessListControl);
            task.Start();
        }

        private void ConfigPosIp_OnLoaded(object sender, RoutedEventArgs e)
        {
            _accountType = AccountType.CurrentAccount; //قبض هیچ حساب خاصی را نکرده است
            _asyncType = AsyncType.Synchronization; // نوع فراخوانی همزمان می باشد و منتظر اجرای دستور می مانیم
            _responseLanguage = ResponseLanguage.Persian; // زبان فارسی برای پیغام برگشتی پوز  
            _mediaType = MediaType.Lan;
            var regKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\ValdeTo");

            // A missing value comes back as null, which leaves the box empty, and a null key is
            // skipped by the null-conditional call.
            txtPosIP.Text = (string)regKey?.GetValue("IPAddress");
        }


        /// <summary>
        /// Returns true when it stopped because no LAN address was set, and false after the factory
        /// is initialized; the caller aborts on true.
        /// </summary>
        private bool TransactionMediaInitialization()
        {
            //در صورتی که پوز از طریق کابل شبکه تنظیم شده باشد لازم است آدرس شبکه نیز در شی بالا، قرار داده شود
            if (_mediaType == MediaType.Lan)
            {
                if (string.IsNullOrEmpty(PublicProperty.PosIpNumber))
                {
                    FarsiMessageBox.MessageBox.Show("هشدار", "مقدار آدرس دستگاه کارت خوان نمی تواند خالی باشد",
                        FarsiMessageBox.MessageBox.Buttons.OK, FarsiMessageBox.MessageBox.Icons.Warning);
                    return true;
                }

                _PcPosFactory.SetLan(PublicProperty.PosIpNumber);
            }
            // Uses the language, call type and media values set in ConfigPosIp_OnLoaded, so the
            // window must have loaded before a test.
            _PcPosFactory.Initialization(_responseLanguage, Timeout: 0, Async: _asyncType);

            return false;
        }

        public void PosAccessListControl()
        {
            if (TransactionMediaInitialization()) return;
            var response = _PcPosFactory.ConnectionTest();
            // A result is handled only for synchronous calls, and a null response is ignored.
            if (response != null && _asyncType == AsyncType.Synchronization)
            {
                GetEchoTestResultReceived(response);
            }
        }

        private void GetEchoTestResultReceived(PosResult posResult)
        {
            if (posResult == null) return;
            // Only response code "00" counts as success; any other code shows the failure message
            // in red.
            if (posResult.ResponseCode == "00")
            {
                    if (this.Dispatcher.CheckAccess())
                        this.Dispatcher.Invoke((System.Windows.Forms.MethodInvoker)delegate
                        {
                            txtresult.Text = "ارتباط با موفقیت انجام شد. ...";
                            txtresult.Foreground = Brushes.Green;
                            // The continuation is scheduled on the current synchronization
                            // context, which inside Invoke is the UI thread's, so Close runs there
                            // four seconds later.
                            Task.Delay(4000).ContinueWith(t => Close(), TaskScheduler.FromCurrentSynchronizationContext());
                        });
                    else
                    {
                        this.Dispatcher.Invoke((System.Windows.Forms.MethodInvoker)delegate
                        {
                            txtresult.Text = "ارتباط با موفقیت انجام شد. ...";
                            txtresult.Foreground = Brushes.Green;
                            Task.Delay(4000).ContinueWith(t => Close(), TaskScheduler.FromCurrentSynchronizationContext());
                        });
                    }

            }
            else
            {
                if (this.Dispatcher.CheckAccess())
                    this.Dispatcher.Invoke((System.Windows.Forms.MethodInvoker)delegate
                    {
                        txtresult.Text = "لطفا ارتباط خود با دستگاه را بررسی بفرمایید .";
                        txtresult.Foreground = Brushes.Red;
                        // This pause runs inside the UI delegate, while in the other branch the
                        // background thread pauses instead.
                        System.Threading.Thread.Sleep(2000);
                    });
                else
                {
                    this.Dispatcher.Invoke((System.Windows.Forms.MethodInvoker)delegate
                    {
                        txtresult.Text = "لطفا ارتباط خود با دستگاه را بررسی بفرمایید .";
                        txtresult.Foreground = Brushes.Red;
                    });
                    System.Threading.Thread.Sleep(2000);
                }
            }
        }

        private void UIElement_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Text that is not only digits, hyphens and dots is rejected by marking the event
            // handled: "192.168" passes, while "a" is blocked.
            e.Handled = !System.Text.RegularExpressions.Regex.IsMatch(e.Text, @"^[0-9\-.]*$");
        }

        private void ConfigPosIp_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the window, the same as the cancel button.
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        private void BtnConfigIpHelp_OnClick(object sender, RoutedEventArgs e)
        {
            // Shown modally, so this window waits until the help window closes.
            ConfigIpHelp configIpHelp = new ConfigIpHelp();
            configIpHelp.ShowDialog();
        }

        #endregion
    }
}
