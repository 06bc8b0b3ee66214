/*
 * Hosts the payment screen that receives sale amounts over UDP and forwards them to a card
 * terminal through PcPosFactory. On load it makes sure the Access database engine and the
 * Database11.mdb results table exist, reads terminal settings from HKCU\SOFTWARE\ValdeTo, and
 * starts a listener thread on port 5858. Each datagram fills the amount and document fields
 * through the dispatcher. A purchase is then sent either by the button or, with auto-send on, by
 * the amount editor's change handler. The synchronous result goes to MainForm, is shown, and is
 * written to TblResult by AddTransaction. The fields price, sanadNumber and KarbarNum are shared
 * between the listener thread and these UI handlers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DorveTor.Win;
using SSP1126.Pc2Pos.Desktop.Tester;
using SSP1126.PcPos;
using SSP1126.PcPos.BaseClasses;
using SSP1126.PcPos.Infrastructure;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Data.OleDb;
using System.Net.NetworkInformation;
using FarsiMessageBox;
using System.Diagnostics;
using Microsoft.Win32;
using System.Linq.Expressions;
using DorveTor.ViewModels;

namespace DorveTor
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        #region Variable
        /// <summary>
        /// Listener thread running StartUDP; its loop never ends, so the process is ended through
        /// Environment.Exit in MainWindow_OnClosed.
        /// </summary>
        Thread thdUDPServer;
        private PosResult posResult = new PosResult();
        /// <summary>
        /// Result of the last synchronous purchase; ShowResultToUser and AddTransaction read its
        /// description and trace number.
        /// </summary>
        private PosResult lastPosResult = new PosResult();

        /// <summary>
        /// Amount from the last datagram. It stays 0 until one arrives and is reset to 0 after each
        /// shown result, and SendToPos and the auto-send check treat 0 as no pending amount.
        /// </summary>
        double price;
        /// <summary>
        /// Amount actually sent in the last purchase, taken from price or from the text box;
        /// AddTransaction stores it.
        /// </summary>
        public double purchasePrice;
        /// <summary>
        /// Document number and, below it, customer number from the datagram; both are written by
        /// AddTransaction.
        /// </summary>
        int sanadNumber;
        int KarbarNum;
        private UdpClient udpClient;
        MainForm MainForm = new MainForm();
        byte[] datagram;
        /// <summary>
        /// Settings key for the terminal IP and the auto-send flag; CreateSubKey opens it and
        /// creates it if it is absent.
        /// </summary>
        RegistryKey connectionKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\ValdeTo");

        private PcPosFactory _PcPosFactory;
        private MediaType _mediaType = MediaType.IpAddress;
        private AccountType _accountType = AccountType.Deposit;
        private ResponseLanguage _responseLanguage = ResponseLanguage.Persian;
        private AsyncType _asyncType = AsyncType.None;
        private ReportAction _reportAction = ReportAction.ResultReport;
        private ReportFilterType _reportFilterType = ReportFilterType.StarterCode;
        private Dictionary<String, String> PrintList = new Dictionary<string, string>();
        private TransactionType _transactionType = TransactionType.Purchase;
        #endregion

        public MainWindow()
        {
            // Single-instance check: more than one process with this name means another copy is
            // running, so a warning is shown and the process exits before any UI is built.
            if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
            {
               FarsiMessageBox.MessageBox.Show("اخطار", "نرم افزار در حالت اجرا می باشد.", FarsiMessageBox.MessageBox.Buttons.OK, FarsiMessageBox.MessageBox.Icons.Warning);
                Environment.Exit(0);
            }
            else
                InitializeComponent();
            DevExpress.Xpf.Core.ThemeManager.ApplicationThemeName = "NewTheme";
            // Ties the factory's card-swipe and result events to MainForm's handlers.
            if (_PcPosFactory == null) _PcPosFactory = new PcPosFactory();
            _PcPosFactory.CardSwiped += MainForm._PosClient_CardSwiped;
            _PcPosFactory.PosResultReceived += MainForm._PosClient_PosResultReceived;

       




        }
        #region Method

        private void RunThread()
        {

            // The listener runs on its own thread because UdpClient.Receive blocks; IpSet runs on
            // the calling thread right after the start.
            thdUDPServer = new Thread(new ThreadStart(StartUDP));
            thdUDPServer.Start();
            IpSet();

        }
        public void StartUDP()
        {
            // A previous client that is still bound is disposed so port 5858 can be bound again.
            if (PublicProperty.udpClient != null)
            {
                if (PublicProperty.udpClient.Client.IsBound)
                {
                    PublicProperty.udpClient.Client.Dispose();
                }
            }

            int myport = 5858;
            // The port counts as taken only when exactly one active UDP listener reports 5858. In
            // that case no new client is created, and the loop uses whatever
            // PublicProperty.udpClient already holds, or is skipped if it is null.
            bool portInUse = (from p in IPGlobalProperties.GetIPGlobalProperties().GetActiveUdpListeners() where p.Port == myport select p).Count() == 1;

            if (!portInUse)
            {
                udpClient = new UdpClient(myport);
                PublicProperty.udpClient = udpClient;
            }

            if (PublicProperty.udpClient != null)

            {
                while (true)
                {
                    try
                    {
                        IPEndPoint remoteEndPoint = new IPEndPoint(IPAddress.Any, 0);
                        // Blocks until a datagram arrives; remoteEndPoint is filled with the
                        // sender but is not used further.
                        datagram = PublicProperty.udpClient.Receive(ref remoteEndPoint);

                        
                        // Fixed layout: a double at offset 0, an Int32 at 8 and an Int32 at 16, so
                        // a datagram needs at least 20 bytes, and bytes 12 to 15 are not read. For
                        // example, 20 bytes holding 150000.0, 37 and 4 give price 150000,
                        // sanadNumber 37 and KarbarNum 4. A shorter datagram makes BitConverter
                        // throw; the empty catch swallows it and the loop waits for the next
                        // datagram.
                        price = BitConverter.ToDouble(datagram, 0);
                        sanadNumber = BitConverter.ToInt32(datagram, 8);
                        KarbarNum = BitConverter.ToInt32(datagram, 16);
                        
                        // The text boxes belong to the UI thread, so they are set through
                        // Dispatcher.Invoke. Setting txtPayment raises
                        // TxtPayment_OnEditValueChanged, which may auto-send.
                        Dispatcher.Invoke(() => { txtPayment.Text =Convert.ToString(price, CultureInfo.InvariantCulture) ;
                            txtSanad.Text = Convert.ToString(sanadNumber,CultureInfo.InvariantCulture); });
                     

                    }
                    catch (Exception)
                    {
                    }
                }
                
            }

        }

        public void IpSet()
        {
            IPHostEntry host;

            string localIP = "";

            host = Dns.GetHostEntry(Dns.GetHostName());

            foreach (IPAddress ip in host.AddressList)

            {

                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    localIP = ip.ToString();

                }
            }


        }
        #endregion

        #region Event

        #region Text Changed
        private void ChkAutoSendToPos_OnChecked(object sender, RoutedEventArgs e)
        {
          

           
            // In auto-send mode the amount can only come from UDP, so manual entry and the send
            // button are disabled and grayed, and the choice is stored as "True" in the settings
            // key.
            if (chkAutoSendToPos.IsChecked == true)
            {
                txtPayment.IsEnabled = false;
                btnSendMoneyToPos.IsEnabled = false;
                var bc = new BrushConverter();
                Brush grayBrush = (Brush)bc.ConvertFromString("#FFE0DEDE");
                txtPayment.Background = grayBrush;
                
                    connectionKey?.SetValue("chkAutoSendToPos", "True");

            }


        }

        private void ChkAutoSendToPos_OnUnchecked(object sender, RoutedEventArgs e)
        {
          
            // Restores manual entry and stores "False", so the next start restores this state.
            if (chkAutoSendToPos.IsChecked == false)
            {
               
          
                txtPayment.IsEnabled = true;
                btnSendMoneyToPos.IsEnabled = true;
                txtPayment.Background=new SolidColorBrush(Colors.White);
                connectionKey?.SetValue("chkAutoSendToPos", "False");

            }


        }

        /// <summary>
        /// Runs the setup in order: database engine, database file, terminal IP check, listener
        /// thread, then the saved auto-send state. The database file must exist before any
        /// purchase, because AddTransaction opens it after every result.
        /// </summary>
        private void MainWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            _accountType = AccountType.Deposit;
            _asyncType = AsyncType.None;
            _responseLanguage = ResponseLanguage.Persian;
            _mediaType = MediaType.IpAddress;

            var str = string.Empty;
            // Installer product entries are scanned for a ProductName containing the Access 2007
            // database engine name; count becomes nonzero on the first match.
            var baseKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Classes\Installer\Products");
            var count = 0;
            if (baseKey != null)
            {
                foreach (var subKeyName in baseKey.GetSubKeyNames())
                {
                    using (var subKey = baseKey.OpenSubKey(subKeyName))
                    {
                        foreach (var valueKey in subKey.GetValueNames())
                        {
                            if (valueKey.ToUpper() == "PRODUCTNAME")
                            {
                                str = subKey.GetValue(valueKey.ToUpper()) as string;
                                if (str.Contains("Microsoft Office Access database engine 2007 (English)"))
                                {
                                    count++;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // With no installer key or no match, the bundled AccessDatabaseEngine.exe runs with
            // /quiet and loading waits for it to finish, because the ACE OLEDB provider is needed
            // below.
            if (baseKey == null || count == 0)
            {
                var installerPath = $"{AppDomain.CurrentDomain.BaseDirectory}AccessDatabaseEngine.exe";
                System.Diagnostics.Process.Start(installerPath, "/quiet")?.WaitForExit();
            }

            var dbPath = $"{AppDomain.CurrentDomain.BaseDirectory}Database11.mdb";
            // The database is created only when it is missing, through the ADOX COM catalog, with
            // TblResult columns that match the insert in AddTransaction; an existing file is left
            // as is.
            if (!System.IO.File.Exists(dbPath))
            {
                dynamic catalog = Activator.CreateInstance(Type.GetTypeFromProgID("ADOX.Catalog"));
                catalog.Create($"Provider=Microsoft.ACE.OLEDB.12.0;Data Source={dbPath};Jet OLEDB:Engine Type=5;");
                catalog.ActiveConnection.Execute(
                    "CREATE TABLE TblResult (Price TEXT(255), SanadNumber LONG, TarakoneshNumber TEXT(255), GetTime TEXT(255), CustomerNumber LONG, Result TEXT(255))");
                catalog.ActiveConnection.Close();
            }

          
            // A local key that shadows the field of the same name and opens the same settings
            // path.
            var connectionKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\ValdeTo");

            string ipAddress = (string)connectionKey?.GetValue("IPAddress");
            // A missing IP only triggers a warning here; SendToPos checks again and stops before
            // contacting the terminal.
            if (string.IsNullOrEmpty(ipAddress))
            {
               FarsiMessageBox.MessageBox.Show("اخطار", "لطفا IP دستگاه را وارد نمایید  "
                    , FarsiMessageBox.MessageBox.Buttons.OK, FarsiMessageBox.MessageBox.Icons.Warning);
            }
            btnShowIP.Content = ShowIP();

            if (_PcPosFactory == null)
            {
                _PcPosFactory = new PcPosFactory();
                _PcPosFactory.CardSwiped += MainForm._PosClient_CardSwiped;
                _PcPosFactory.PosResultReceived += MainForm._PosClient_PosResultReceived;
            }
            RunThread();
            var autoSend=connectionKey?.GetValue("chkAutoSendToPos");
            // A stored "True" or "False" is restored. Assigning a different value to IsChecked
            // raises the Checked or Unchecked handler, which updates the UI and writes the same
            // value back.
            if (!string.IsNullOrEmpty(Convert.ToString(autoSend)))
            {
                chkAutoSendToPos.IsChecked = Convert.ToBoolean(autoSend);
            }
        }


        #region Button
        private void BtnSendMoneyToPos_OnClick(object sender, RoutedEventArgs e)
        {
           



           // An empty amount is refused. Otherwise the old message is cleared, the purchase is
           // sent and the amount is locked again.
           if (!string.IsNullOrEmpty(txtPayment.Text))
            {
                
                ErasePosResult();
                SendToPos();
                
                txtPayment.IsReadOnly = true;
                chkEditPrice.IsChecked = false;
            }
            else
            {
                FarsiMessageBox.MessageBox.Show("اخطار", "مبلغ نمی تواند خالی باشد."
                    , FarsiMessageBox.MessageBox.Buttons.OK, FarsiMessageBox.MessageBox.Icons.Question);

            }

            // Runs in both branches, so edit mode always ends after a click.
            chkEditPrice.IsChecked = false;


        }

        #endregion
        private void SendToPos()
        {
            // Only IP media is handled: the terminal address comes from the settings key and is
            // applied with SetLan before Initialization.
            if (_mediaType == MediaType.IpAddress)
            {
                RegistryKey connectionKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\ValdeTo");

                string ipAddress = (string)connectionKey?.GetValue("IPAddress");
                if (string.IsNullOrEmpty(ipAddress))
                {
                   FarsiMessageBox.MessageBox.Show("هشدار", "لطفا ابتدا IP دستگاه کارتخوان را وارد نمایید "
                        , FarsiMessageBox.MessageBox.Buttons.OK, FarsiMessageBox.MessageBox.Icons.Information);
                    return;
                }
                else
                {
                    _PcPosFactory.SetLan(ipAddress);
                }

            }
            _PcPosFactory.Initialization(_responseLanguage, 0, _asyncType);
            PosResult posResult;
            // The text box amount is used when no UDP amount is pending or the user chose to edit
            // it; otherwise the received price is sent. For example, price 150000 with
            // chkEditPrice unchecked sends "150000" and records 150000 as purchasePrice, while
            // price 0 parses txtPayment instead.
            if (Math.Abs(price) == 0d || chkEditPrice.IsChecked == true)
            {
                purchasePrice = Convert.ToDouble(txtPayment.Text);
                posResult = _PcPosFactory.PcStarterPurchase(purchasePrice.ToString(), string.Empty, string.Empty,
                    string.Empty);
            }
            else
            {
                posResult = _PcPosFactory.PcStarterPurchase(price.ToString(), string.Empty, string.Empty, string.Empty);
                purchasePrice = price;
            }
            // Only with AsyncType.None is the result taken from PcStarterPurchase's return value.
            // It is then passed to MainForm, kept as lastPosResult, and shown and stored.
            if (_asyncType == AsyncType.None && posResult != null)
            {
                MainForm.PurchaseResultReceived(posResult);
                lastPosResult = posResult;

                ShowResultToUser();
                

            }
        }

        public void ShowResultToUser()
        {
            // UI updates happen only when the application's main window is a MainWindow. In either
            // branch price is reset to 0, so a later edit does not send the old amount again;
            // AddTransaction runs regardless.
            if (System.Windows.Application.Current.MainWindow is MainWindow mainWindow)
                if (Dispatcher.CheckAccess())
                    Dispatcher.Invoke(
                        new System.Windows.Forms.MethodInvoker(() =>
                        {
                            txtMessage.Text = lastPosResult.ResponseDescription;
                            price = 0;
                            EraseTextbox();

                        }));
                else
                {
                    txtMessage.Text = lastPosResult.ResponseDescription;
                    price = 0;
                    EraseTextbox();


                }

            AddTransaction();
        }


       

        public  void EraseTextbox()
        {

            txtPayment.Text = "";
                txtSanad.Text = "";
            
        }

        public void ErasePosResult()
        {
            txtMessage.Text = "";
        }

        private void txtPayment_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            txtMessage.Text = "";
            // Typed text that does not match the digit pattern is marked handled, so it never
            // reaches the box. Accepted input resets txtSanad to "0", which separates a hand-typed
            // amount from a UDP document.
            e.Handled = !System.Text.RegularExpressions.Regex.IsMatch(e.Text, "^[0-9]*$+");
            if (System.Text.RegularExpressions.Regex.IsMatch(e.Text, "^[0-9]*$+"))
            {
                txtSanad.Text = "0";
            }
        }


        public void AddTransaction()
        {
            // Writes one TblResult row per purchase result, then clears the amount and document
            // boxes.
            OleDbConnection sql =
                new OleDbConnection(
                    $"Provider=Microsoft.ACE.OLEDB.12.0;Data Source= Provider=Microsoft.ACE.OLEDB.12.0;Data Source={AppDomain.CurrentDomain.BaseDirectory}Database11.mdb;Persist Security Info=False;");

            sql.Open();
            DateTime now = DateTime.Now;


            OleDbCommand cmd = new OleDbCommand();

            // OleDb binds parameters by position, not by name, so the AddWithValue calls below
            // must stay in the order of this VALUES list.
            cmd.CommandText =
                "insert into [TblResult](Price, SanadNumber, TarakoneshNumber, GetTime, CustomerNumber,Result)" +
                "Values(@Price, @SanadNumber, @TarakoneshNumber, @GetTime, @CustomerNumber,@Result)";

            // The stored date uses the Persian calendar as year/month/day, with no zero padding.
            PersianCalendar pc = new System.Globalization.PersianCalendar();
            String convertedYear = pc.GetYear(now).ToString();
            String convertedMonth = pc.GetMonth(now).ToString();
            String convertedDay = pc.GetDayOfMonth(now).ToString();
            string fullDateDate = $"{convertedYear}/{convertedMonth}/{convertedDay}";

            cmd.Parameters.AddWithValue("Price", purchasePrice.ToString());
            cmd.Parameters.AddWithValue("SanadNumber", sanadNumber);
            // A null trace number is stored as 0.
            if (lastPosResult?.TraceNumber != null)
            {
                cmd.Parameters.AddWithValue("TarakoneshNumber", lastPosResult.TraceNumber);
            }
            else
            {
                cmd.Parameters.AddWithValue("TarakoneshNumber", 0);
            }

            cmd.Parameters.AddWithValue("GetTime", fullDateDate);
            cmd.Parameters.AddWithValue("CustomerNumber", KarbarNum);
            // Interpolation turns a null result description into an empty string.
            cmd.Parameters.AddWithValue("Result",$"{lastPosResult?.ResponseDescription}");
                cmd.Connection = sql;
            cmd.ExecuteNonQuery();
            sql.Close();
            EraseTextbox();

        }

        private void TxtPayment_OnEditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            var text = txtPayment.Text;
            // Non-empty text is reformatted with thousands separators and the caret is moved to
            // the end. double.Parse throws on text that is not a number once the commas are
            // removed.
            if (!string.IsNullOrEmpty(txtPayment.Text))
            {
                txtPayment.Text = $"{double.Parse(txtPayment.Text.Replace(",", "")):N0}";
                txtPayment.Select(txtPayment.Text.Length, 0);
            }

            // Auto-send fires only when formatting left the text unchanged. Setting the formatted
            // text raises this handler again: the pass with the raw digits changes the text and
            // skips sending, while the pass with the already formatted value sends once. A zero
            // price, as after a shown result, blocks auto-send.
            if (chkAutoSendToPos.IsChecked == true && Math.Abs(price) != 0d && txtPayment.Text == text)
            {
                SendToPos();
            }

            // A new amount, such as one from UDP, brings a minimized window back; Escape in
            // MainWindow_OnPreviewKeyDown minimizes it.
            if (this.WindowState == WindowState.Minimized)
            {
                this.WindowState = WindowState.Normal;
            }
        }

        #endregion

        /// <summary>
        /// Returns the last IPv4 address of the host, or an empty string when it has none; the
        /// result is shown on btnShowIP.
        /// </summary>
        public string ShowIP()
        {
            IPHostEntry host;

            string localIP = "";
            host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (IPAddress ip in host.AddressList)

            {

                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    localIP = ip.ToString();

                }

            }

            return localIP;
        }

        private void MainWindow_OnClosed(object sender, EventArgs e)
        {
            // Exiting the process also ends the foreground listener thread, which would otherwise
            // keep the process alive.
            Environment.Exit(0);
        }

        private  void MainWindow_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.WindowState = WindowState.Minimized;
            }
        }
        private void BtnReport_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            var reportWindow = new Win.Report();
            reportWindow.ShowDialog();
        }

        private void BarItem_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
           var configWindow=new ConfigPosIp();
            configWindow.ShowDialog();
        }

        private void TxtPayment_OnMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            (sender as DevExpress.Xpf.Editors.TextEdit)?.SelectAll();
        }

        #endregion

        private void chkEditPrice_OnChecked(object sender, RoutedEventArgs e)
        {
            // Edit mode unlocks the amount, and SendToPos then uses the typed value instead of the
            // received price.
            txtPayment.IsReadOnly = false;
            var bc = new BrushConverter();
            Brush whiteBrush = (Brush)bc.ConvertFromString("#ffffff");
           
            txtPayment.Background = whiteBrush;
        }

        private void ChkEditPrice_OnUnchecked(object sender, RoutedEventArgs e)
        {
            txtPayment.IsReadOnly = true;
            var bc = new BrushConverter();
            Brush grayBrush = (Brush)bc.ConvertFromString("#FFE0DEDE");
            txtPayment.Background = grayBrush;
        }

        private void BtnMainWinHelp_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            var mainwinhelp = new MainWinHelp();
            mainwinhelp.ShowDialog();
        }

        private void About_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            var aboutWindow=new winAbout();
            aboutWindow.ShowDialog();
        }
    }
}
