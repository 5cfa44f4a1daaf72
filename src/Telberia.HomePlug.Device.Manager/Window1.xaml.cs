/*
 * Runs the main window that manages the adapter reached through a chosen network card. A
 * background thread keeps polling the adapter's MAC and firmware version. Handlers drive firmware
 * upgrade, factory reset, network pairing, push-button simulation, remote-device listing and QoS
 * priorities through the shared static Proxy. Each device action follows the same order: wait for
 * the remote-device worker to go idle, pause the poll thread through a handshake on the static
 * reset events, check that an adapter answers, run its commands between Proxy.openHP and
 * Proxy.Close, then set PollCont to resume polling. QoS values travel between the device PIB, the
 * bound Data object and the VLAN and TOS collections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Automation.Peers;
using System.Windows.Threading;
using System.Threading;
using Telberia.HomePlug.Library;

namespace Telberia.HomePlug.Device.Manager
{	
	/// <summary>
	/// Interface logic for Window1.xaml
	/// </summary>
	public partial class Window1 : Window
	{
		#region Definitions
		/// <summary>
		/// Signals the poll thread to run. As a manual-reset event it stays set, so the thread
		/// keeps calling ThreadDoWork until PauseThread resets it.
		/// </summary>
		static ManualResetEvent PollCont = new ManualResetEvent( false ) ;
		/// <summary>
		/// Set by PauseThread to ask the poll thread to stop. The poll thread resets it and answers
		/// through PollPaused.
		/// </summary>
		static ManualResetEvent PollPause = new ManualResetEvent( false );
		/// <summary>
		/// Set by the poll thread once it is idle in its wait. PauseThread waits on it and then
		/// resets it for the next pause.
		/// </summary>
		static ManualResetEvent PollPaused = new ManualResetEvent( false );
		/// <summary>
		/// Set only when the window closes. It is first in every wait array, so WaitAny returns it
		/// even while PollCont is also set.
		/// </summary>
		static ManualResetEvent StopThread = new ManualResetEvent( false ) ;
	    #endregion

		#region Class Member variables
		/// <summary>
		/// Null until the QoS tab is first opened; QosShowSubCanvas uses that to do its one-time
		/// first read.
		/// </summary>
		Canvas currentQoSSubCanvas;

		/// <summary>
		/// Selects the NVAK-based flash paths and hides the pairing controls.
		/// </summary>
		private static bool enableconfigsecurity;
		private static string NVAK;

		public Window1()
		{
			this.InitializeComponent();

			// Insert code required on object creation below this point.
			
			NIC = new NICDataDotNet();
			NICArray = new NICArrayDotNet();
			
			Proxy = new ProxyDataController();
			
			data = new Data();
			// Bindings in the window resolve against this Data object, which the poll thread and
			// the handlers update.
			this.DataContext = data;
			
			// The collections are field initializers, so they already exist here even though they
			// are declared below the constructor.
			ListViewVLAN.ItemsSource = VLANGroupColl;
            ListViewTOS.ItemsSource = TOSGroupColl;

			// The comparison is case-sensitive, so a value of "True" leaves config security off.
			enableconfigsecurity = ConfigurationManager.AppSettings.Get("enableconfigsec") == "true";
			NVAK = ConfigurationManager.AppSettings.Get("nvak");

			string culture = ConfigurationManager.AppSettings.Get("culture");

			if(enableconfigsecurity)
			{
				// With config security on, the group for changing the network name and the
				// push-button simulation controls are hidden.
				groupBoxChangePNN.Visibility = System.Windows.Visibility.Hidden;
				borderSimulatePushButton.Visibility = System.Windows.Visibility.Hidden;
				gridSimulatePushButton.Visibility = System.Windows.Visibility.Hidden;
			}


            // The message resources and the localized WPF UI both use the culture named in the
            // culture setting.
            Culture.Message.Culture = new System.Globalization.CultureInfo(culture); 
			Infralution.Localization.Wpf.CultureManager.UICulture = new System.Globalization.CultureInfo(culture);
			
		}
		public ObservableCollection<PriorityGroup> PriorityGroupColl = new ObservableCollection<PriorityGroup>();
        /// <summary>
        /// Once QoSRead or a preset has filled them, each holds eight entries with No 0 to 7.
        /// WritePIB refuses to write with fewer.
        /// </summary>
        public ObservableCollection<VLANGroup> VLANGroupColl = new ObservableCollection<VLANGroup>();
        public ObservableCollection<TOSGroup> TOSGroupColl = new ObservableCollection<TOSGroup>();
		#endregion

		#region Helper Functions
		/// <summary>
		/// The poll thread, the background workers and the UI handlers all use these same statics.
		/// That is why every handler pauses polling before using the device.
		/// </summary>
		private static NICDataDotNet NIC;
		private static NICArrayDotNet NICArray;
		private static ProxyDataController Proxy;
		private static Data data;
        /// <summary>
        /// Carries the two chosen file paths into the firmware worker as its RunWorkerAsync
        /// argument.
        /// </summary>
        private class FwUpgradeData
        {
            public string PIB;
            public string NVM;
        }

		#region UI event handlers
		/// <summary>
		/// Runs on the poll thread after a MAC was found. It stores the version in data only when
		/// both openHP and HPGetHFID succeed, and it closes the proxy either way.
		/// </summary>
		private static void get_fw_version()
		{
			if (Proxy.openHP(NIC))
			{
				string strver = null;
				if (Proxy.HPGetHFID(ref strver))
				{
					data.FWVersion = strver;
				}
			}
			Proxy.Close();
		}


		#region Fw upgrade tab Control event handlers
		// Event Handlers for Fw upgrade tab Control

		// Method 	: 	canvasFwUpgrade_Click
		// Purpose	:	Handles the showing of the Fw upgrade tab.
		// Parameters:	-
		// Output	: 	void
		private void canvasFwUpgrade_Click()
		{
			// Runs on entering the tab and after an upgrade ends, so the progress bar shows only
			// while the worker runs.
			progressBarFw.Visibility = Visibility.Hidden;
		}

		// Method 	: 	buttonFwUpgrade_Click
		// Purpose	:	Handles the event when the 
		//				"Upgrade now" button of Fw upgrade tab is clicked.
		// Parameters:	-
		// Output	: 	void
		private void buttonFwUpgrade_Click(object sender, RoutedEventArgs e)
		{
			// From the pause onward, every exit path must set PollCont again, or polling stays
			// stopped.
			CheckRemoteDeviceBusy();
			if (!PauseThreadNIsDeviceConnected()) return;
			
			MessageBoxResult doFW=System.Windows.MessageBox.Show(  Culture.Message.DoUWantPerformFirmwareUpgrade, Culture.Message.FirmwareUpgrade,MessageBoxButton.YesNo  );
			if (doFW != MessageBoxResult.Yes)
			{
				PollCont.Set();
				return;
			}
		    
			Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog() ;
			// The same dialog is reused below for the NVM file after its extension and filter are
			// changed.
			dlg.DefaultExt = ".pib" ;
			dlg.Filter = Culture.Message.PIBFiles; 
			
			bool? DialogResult = dlg.ShowDialog( this );
			// ShowDialog returns false or null on cancel, and each early exit resumes polling.
			if( DialogResult == false || DialogResult == null )
			{	// user cancelled dialog
				PollCont.Set();
				return;
			}
            string pibPath = dlg.FileName;

			// Both files are checked before anything is written, so a bad NVM file aborts with the
			// device untouched.
			if( !Proxy.HPCheckPIBFile( pibPath ) )
			{	// not valid file, hpck fail
				System.Windows.MessageBox.Show(Culture.Message.NotValidPIBFile);
				PollCont.Set();
				return;
			}


			dlg.DefaultExt = ".nvm";
			dlg.Filter = Culture.Message.NVMFiles;

			DialogResult = dlg.ShowDialog( this );

			if( DialogResult == false || DialogResult == null)
			{	// user cancelled dialog
				PollCont.Set();
				return;
			}
			string nvmPath = dlg.FileName;

			if( !Proxy.HPCheckNVMFile( nvmPath ) )
			{	// not valid file, hpck fail
				System.Windows.MessageBox.Show(Culture.Message.NotValidNVMFile);
				PollCont.Set();
				return;
			}

			// Navigation and both action buttons stay disabled until the worker completes. Polling
			// also stays paused until then, because only the completion handler sets PollCont.
			DisableEnableButtonWhenLongProcess(true);
			buttonFwUpgrade.IsEnabled = false;

            FwUpgradeData fw = new FwUpgradeData();
            fw.PIB = pibPath;
            fw.NVM = nvmPath;
			BackgroundWorker bg = new BackgroundWorker();
			bg.DoWork += new DoWorkEventHandler( BGWorker_FWUpgrade_DoWork );
			bg.RunWorkerCompleted += new RunWorkerCompletedEventHandler( BGWorker_FWUpgrade_RunWorkerCompleted );
			progressBarFw.Visibility = Visibility.Visible;
			bg.RunWorkerAsync(fw);

		} // buttonFwUpgrade_Click 
		/// <summary>
		/// Runs on a worker thread and stops at the first failing step: write PIB, write NVM, flash
		/// (with NVAK under config security, otherwise plain), then wait for the reboot. Each
		/// failing step shows its own message.
		/// </summary>
		static private void BGWorker_FWUpgrade_DoWork( object sender, DoWorkEventArgs e )
		{
            FwUpgradeData fw = e.Argument as FwUpgradeData;
			// Only the flash call changes status. If an earlier step fails, status stays 0, so the
			// completion handler adds no second error.
			int status = 0;
			
			if (Proxy.openHP(NIC)) 
			{
				if( !Proxy.HPWritePIB(fw.PIB) )
				{
					System.Windows.MessageBox.Show(Culture.Message.WritePIBError);
				}
				else if( !Proxy.HPWriteNVM(fw.NVM, enableconfigsecurity) )
				{
					System.Windows.MessageBox.Show(Culture.Message.WriteNVMError);
				}
                else if (enableconfigsecurity && !Proxy.HPFlashPIBConfigSecurity(NVAK, ref status)) // ref status
                {
                    System.Windows.MessageBox.Show(Culture.Message.FlashPIBError);
                }
                else if (!enableconfigsecurity && !Proxy.HPFlashNVM(ref status)) // ref status
				{
					System.Windows.MessageBox.Show(Culture.Message.FlashPIBError);
				}
				else if (!Proxy.HPWaitForReboot()) // 60 seconds after this method call
				{
					System.Windows.MessageBox.Show(Culture.Message.WaitForRebootError);
				} 
			}
			// The proxy is closed whether or not openHP succeeded.
			e.Result = status;
			Proxy.Close(); 
		}
		/// <summary>
		/// Runs on the UI thread after the worker. Any nonzero flash status adds the general
		/// upgrade error; for example, status 3 shows it and 0 does not.
		/// </summary>
		private void BGWorker_FWUpgrade_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e )
		{
			int iStatus = (int)e.Result;
			if (iStatus != 0)
			{
				System.Windows.MessageBox.Show(Culture.Message.FirmwareUpgradeError);	
			}
			DisableEnableButtonWhenLongProcess(false);
			canvasFwUpgrade_Click();
			// Resumes the polling that buttonFwUpgrade_Click paused.
			PollCont.Set();
		}
		// Method 	: 	buttonFactoryReset_Click
		// Purpose	:	Handles the event when the 
		//				"Factory Reset" button of Fw upgrade tab is clicked.
		// Parameters:	-
		// Output	: 	void
		private void buttonFactoryReset_Click(object sender, RoutedEventArgs e)
		{
			// Uses the same guard as the upgrade: wait for the device-list worker, pause polling
			// and require a connected adapter. Every exit below resumes polling.
			CheckRemoteDeviceBusy();
			if (!PauseThreadNIsDeviceConnected()) return;
			MessageBoxResult doresult = System.Windows.MessageBox.Show(Culture.Message.DoUWantFactoryReset, Culture.Message.FactoryReset, MessageBoxButton.YesNo);
			if (doresult!=MessageBoxResult.Yes)
			{
				PollCont.Set();
				return;
			}

			// Reset and reboot wait run synchronously on the UI thread, so the window blocks until
			// both return.
			if (Proxy.openHP(NIC)) 
			{				
				if( !Proxy.HPFactoryReset() )
				{
					System.Windows.MessageBox.Show(Culture.Message.FactoryResetError);
				}
				else if( !Proxy.HPWaitForReboot() ) // 60 seconds after this method call
				{
					System.Windows.MessageBox.Show(Culture.Message.WaitForRebootError);
				} 
			}
			Proxy.Close(); 
			PollCont.Set();
		}

		/// <summary>
		/// Called with true before the firmware worker and with false after it, so no tab switch or
		/// second device action can start in between.
		/// </summary>
		private void DisableEnableButtonWhenLongProcess(bool disable)
		{
			buttonFactoryReset.IsEnabled = !disable;
			buttonFwUpgrade.IsEnabled = !disable;

			mainbuttonHome.IsEnabled = !disable;
			mainButtonFwUpgrade.IsEnabled = !disable;
			mainbuttonPNN.IsEnabled = !disable;
			mainbuttonQoS.IsEnabled = !disable; 
			mainbuttonDevices.IsEnabled = !disable; 
		}
		// EO buttonFactoryReset_Click
		#endregion

		#region QoS tab Control event handlers
        // Event Handlers for QoS tab Control
        private void OnKeyDownHandler_canvasQoS(object sender, KeyEventArgs e)
        {
            // Modifiers must equal Control exactly, so Ctrl+Shift+Y does nothing.
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.Y)
            {
                QoSShowQoSOptionCanvas();
                return;
            }
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.U)
            {
                QoSShowSelectModeCanvas();
                return;
            }
        }
        /// <summary>
        /// Only the first visit to the QoS tab forces the mode-select sub canvas and a fresh read.
        /// Later visits keep whichever sub canvas was shown last.
        /// </summary>
        private void QosShowSubCanvas()
        {
            if (currentQoSSubCanvas == null)
            {
                QoSShowSelectModeCanvas();
                bNeedRefreshQoSOptions = true;
                QoSRead();
            }
        }
        private void QoSShowSelectModeCanvas()
        {
            canvasQoSOption.Visibility = Visibility.Hidden;
            canvasSelectQosMode.Visibility = Visibility.Visible;
            currentQoSSubCanvas = canvasSelectQosMode;
        }
        private void QoSShowQoSOptionCanvas()
        {
            canvasQoSOption.Visibility = Visibility.Visible;
            canvasSelectQosMode.Visibility = Visibility.Hidden;
            currentQoSSubCanvas = canvasQoSOption;
            // QoSRead reads only when bNeedRefreshQoSOptions is set, so showing the options again
            // after an apply rereads the device.
            QoSRead();
        }
		#endregion

		private void get_All_NIC()
		{
			// If getAllNIC reports failure, the combo box keeps its previous entries.
			NICArray = Proxy.getAllNIC();
			if (NICArray.success)
			{
				comboBoxNetworkCard.Items.Clear();
				for (int i = 0; i < NICArray.nicCount; i++)
				{
					comboBoxNetworkCard.Items.Add(NICArray.NIC[i].description);
				}
				// Selecting the first card raises SelectionChanged, which copies the index into
				// SelectedIndex for the poll thread.
				comboBoxNetworkCard.SelectedIndex = 0;
			}
		}
		/// <summary>
		/// Written by the UI on selection change and read by get_Device_MAC, including on the poll
		/// thread. A value of -1 means no card is selected.
		/// </summary>
		static int SelectedIndex;

		/// <summary>
		/// Picks the selected card as NIC, reads the adapter MAC and publishes it to data. A failed
		/// open or read leaves mac null, which is stored as the zero address and returns false, so
		/// only a real MAC counts as connected.
		/// </summary>
		private static bool get_Device_MAC()
		{
			if (SelectedIndex == -1) return false;
			NIC = NICArray.NIC[SelectedIndex];

			string mac = null;
			if (Proxy.openHP(NIC)) 
				Proxy.getDeviceMAC(ref mac);
			Proxy.Close();

			if (mac == null) mac = "00:00:00:00:00:00";
			data.MAC = mac;

			if (mac != "00:00:00:00:00:00") 
				return true;
			else return false;
		}
		
		private void comboBoxNetworkCard_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			SelectedIndex = comboBoxNetworkCard.SelectedIndex;
		}
		
	    private void AutoClickButton(Button button)
		{
			// Invokes the button through its UI Automation peer, which raises Click as if the user
			// had pressed it.
			ButtonAutomationPeer peer = new ButtonAutomationPeer(button);
			System.Windows.Automation.Provider.IInvokeProvider invokeProv = peer.GetPattern(PatternInterface.Invoke) as System.Windows.Automation.Provider.IInvokeProvider;
			invokeProv.Invoke();
		}
		#endregion
		/// <summary>
		/// Order matters here. currentCanvas must be set before any ShowCanvas call, because
		/// ShowCanvas hides it first. The card list must also be filled before the poll thread
		/// starts reading SelectedIndex.
		/// </summary>
		private void Window_Loaded( object sender, RoutedEventArgs e )
		{
            Canvas[] currentSubCanvas = new Canvas[] {
                canvasPNN, canvasFwUpgrade, canvasDevices, canvasQoS 
            };
            foreach (Canvas canvas in currentSubCanvas)
            {
                canvas.Visibility = Visibility.Hidden;
            }

			currentCanvas = canvasHome;
			
            get_All_NIC(); 
            AutoClickButton( mainbuttonHome );
			
			CreateDataPollThread();
		} 
		#region mainbutton eventhandler
		private Canvas currentCanvas;
		/// <summary>
		/// Hides the current canvas and shows the one for the button name. An unmatched name leaves
		/// the old canvas hidden and currentCanvas unchanged. Entering the devices tab starts the
		/// remote-device loop, which keeps polling paused until the tab is left.
		/// </summary>
		private void ShowCanvas(string buttonName)
        {
            currentCanvas.Visibility = Visibility.Hidden;
			switch (buttonName)
			{
				case "mainbuttonPNN":
                    canvasPNN.Visibility = Visibility.Visible;
                    currentCanvas = canvasPNN;
					break;
				case "mainbuttonHome":
                    canvasHome.Visibility = Visibility.Visible;
                    currentCanvas = canvasHome;
					break;
				case "mainbuttonDevices":
                    canvasDevices.Visibility = Visibility.Visible;
                    currentCanvas = canvasDevices;
					canvasDevices_Click();
					break;
				case "mainButtonFwUpgrade":
                    canvasFwUpgrade.Visibility = Visibility.Visible;
                    currentCanvas = canvasFwUpgrade;
					canvasFwUpgrade_Click();
					break;
				case "mainbuttonQoS":
                    canvasQoS.Visibility = Visibility.Visible;
                    currentCanvas = canvasQoS;
                    QosShowSubCanvas();
					break;
            }
				
		}
        private void MainButton_Click(object sender, RoutedEventArgs e)
        {
            Button mainButton = (Button)sender;
			ShowCanvas(mainButton.Name);
        }
        /// <summary>
        /// Maps the hyperlink's URI text to a main button, presses that button through automation,
        /// marks the event handled and then shows the same canvas directly.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
			Button button = null;
			switch(e.Uri.OriginalString)
			{
				case "mainbuttonPNN":
					button = mainbuttonPNN;
					break;
				case "mainbuttonDevices":
					button = mainbuttonDevices;
					break;
				case "mainButtonFwUpgrade":
					button = mainButtonFwUpgrade;
					break;
				case "mainbuttonQoS":
					button = mainbuttonQoS;
					break;
			}
			AutoClickButton(button);

			e.Handled = true;
			ShowCanvas(e.Uri.OriginalString);
        } 
		#endregion
		#region PNN
		/// <summary>
		/// Accepts 8 to 64 characters with no space character. For example, a 7-character key or
		/// "home net key" is rejected with a message. Tabs and other whitespace are not checked.
		/// </summary>
		private bool checkValidNetworkKey()
		{	
			string pwd = textBoxNetworkName.Text;
			if( pwd.Length < 8 )
			{	//don't do any command for Remote pwd less then 8... won't worth it. 
				System.Windows.MessageBox.Show(Culture.Message.InvalidPassword8CharactersOrMore);
				return false;
			}

			if( pwd.Length > 64 )
			{	//don't do any command for Remote pwd more than 64... won't worth it. 
				System.Windows.MessageBox.Show(Culture.Message.InvalidPasswordLessThan65Characters);
				return false;
			}

			for( int i=0; i<pwd.Length; i++)
			{	// don't allow any space in it 
				if(  pwd[i] == ' ' )
				{	
					System.Windows.MessageBox.Show(Culture.Message.InvalidPasswordSpaceNotAllowed);
					return false;
				}
			}
			return true;
		}

		private void buttonApplyPNN_Click(object sender, RoutedEventArgs e)
		{
			// The key is validated before any device access, so an invalid key never pauses
			// polling.
			if (!checkValidNetworkKey()) return;
			CheckRemoteDeviceBusy();
			
			if(!PauseThreadNIsDeviceConnected()) return;
			
            // If the open fails, polling resumes after a short delay and no message is shown.
            if (!Proxy.openHP(NIC))
            {
                Thread.Sleep(100);
                PollCont.Set();
                return;
            }

			bool success; 

			// Remote pairing sends the key together with the remote device's password. Local
			// pairing either sets the key directly or, under config security, writes it into the
			// PIB and then flashes with NVAK.
			if(checkBoxChangeRemotePNN.IsChecked==true)
			{
				HPAVKeyRemote remoteKey = new HPAVKeyRemote();
				remoteKey.network_key = textBoxNetworkName.Text;
				remoteKey.remote_device_password = textBoxRemotePassword.Text;
				success = Proxy.HPRemotePairing(remoteKey); 
			}
			else
			{
                HPAVKeyLocal localKey = new HPAVKeyLocal();
                localKey.network_key = textBoxNetworkName.Text;

                if (enableconfigsecurity)
                {
                    int status = 0;
                    success = Proxy.HPLocalPairingNMKPIB(localKey.network_key);
                    if (success)
                    {
                        success = Proxy.HPFlashPIBConfigSecurity(NVAK, ref status);  // ref status
                    }
                }
                else
                {
                    success = Proxy.HPLocalPairing(localKey);
                }


			}


			Proxy.Close();
			if (!success)
			{
				if(checkBoxChangeRemotePNN.IsChecked==true )
					System.Windows.MessageBox.Show(Culture.Message.RemotePairingFail);
				else
					System.Windows.MessageBox.Show(Culture.Message.LocalPairingFail);
			}
			else
			{	//don't do any success typed return ... won't worth it. 
				System.Windows.MessageBox.Show(Culture.Message.SettingsApplied);
			}
			PollCont.Set();
		}

		private void buttonSimulatePushButton_Click(object sender, RoutedEventArgs e)
		{
			CheckRemoteDeviceBusy();
			// Index 0 shows its own connect-error message instead of the generic not-connected
			// prompt. The other indexes use the standard pause-and-check.
			if(comboBoxPushButton.SelectedIndex==0)
			{
				PauseThread();
				Thread.Sleep(30);
				if (!IsDeviceConnected(false))
				{
					System.Windows.MessageBox.Show(Culture.Message.SimpleConnectError);
					Thread.Sleep(100);
					PollCont.Set();
					return; 
				}
			}
			else
			{
				if(!PauseThreadNIsDeviceConnected()) return;
			}

			
			// Filled by HPPushButton; the initial 10 remains if the call does not set it.
			int AVLNStatus = 10; // 10 == unknown error 
			bool success =false;
			 			
			if (Proxy.openHP(NIC))
			{ 
				success = Proxy.HPPushButton( comboBoxPushButton.SelectedIndex,ref AVLNStatus);
			}
			// Also reached when openHP fails, because success stays false in that case.
			if (!success)
			{
				System.Windows.MessageBox.Show(Culture.Message.PushbuttonError);
			}
			// Selection 1 is followed by a reboot wait, and selection 2 reports the AVLN status
			// value below.
			if(success && comboBoxPushButton.SelectedIndex==1)
			{
				if( !Proxy.HPWaitForReboot() )
				{
					System.Windows.MessageBox.Show(Culture.Message.WaitForRebootError);
				}
			}
			Proxy.Close();  

			if (success && comboBoxPushButton.SelectedIndex == 2)
			{
				System.Windows.MessageBox.Show( string.Format( "{0} {1}", Culture.Message.AVLNStatus, AVLNStatus)); 
				// 0 = success, -1 = timeout, -2 = not connected, 10 = unknown Error
			}
			PollCont.Set();	
			// EO method  buttonSimulatePushButton_Click
		}
		#endregion
		#region CheckDeviceConnectedOrNot  
		/// <summary>
		/// Returns what get_Device_MAC found. As a side effect, it also refreshes NIC and data.MAC.
		/// </summary>
		private bool IsDeviceConnected(bool bPrompt)
		{
			bool bConnected = true;
			if (!get_Device_MAC())
			{
				bConnected = false;
			}
			
			if (!bConnected)
			{
				if(bPrompt)
				{
					System.Windows.MessageBox.Show(Culture.Message.DeviceNotConnected);
				}
			}
			return bConnected;
		}

		/// <summary>
		/// Pauses polling and checks the adapter. When it returns false, polling has already
		/// resumed. When it returns true, the caller owns the paused state and must set PollCont
		/// when done.
		/// </summary>
		private bool PauseThreadNIsDeviceConnected()
		{
			PauseThread();
			Thread.Sleep(30);
			if (!IsDeviceConnected(true))
			{ 
				Thread.Sleep(100);
				PollCont.Set();
				return false;
			}
			return true;
		}

		private void CreateDataPollThread() 			//create poll thread to update device MAC and firmware version
		{ 
			// PollCont is set right after the start, so polling begins immediately.
			thPollData = new Thread(ThreadProc);
			thPollData.Start();
			PollCont.Set();
		}

		private void Window_Closed( object sender, EventArgs e )
		{
			// StopThread takes priority over the still-set PollCont in WaitAny, so the thread
			// exits after any ThreadDoWork in progress and Join returns.
			StopThread.Set();
			thPollData.Join();
		}

		/// <summary>
		/// Loops on WaitAny: stop returns, pause acknowledges through PollPaused, and continue runs
		/// one poll. Because PollCont stays set, polls repeat back to back, each followed by a 30
		/// ms sleep.
		/// </summary>
		private static void ThreadProc()
		{
			WaitHandle[] handles = new WaitHandle[]
			{
				StopThread,    
					PollPause,
					PollCont,
			};
			Thread.Sleep(100);

			while (true)
			{
				int i = WaitHandle.WaitAny(handles);
				switch (i)
				{
					case 0:
						// Stop Thread event
						return;
					case 2:
						// Continue event
						ThreadDoWork();
						break;
					case 1:
						// Pause event
						PollPause.Reset();
						PollPaused.Set();
						break;
				}
			}
		}

		/// <summary>
		/// One poll refreshes the MAC and, only if an adapter answered, the firmware version.
		/// </summary>
		private static void ThreadDoWork()
		{
			if (!get_Device_MAC())
			{
				Thread.Sleep(30);
				return;
			}
			get_fw_version();
			Thread.Sleep(30);
		}

		private Thread thPollData;

		/// <summary>
		/// Blocks the calling UI thread until the poll thread acknowledges from its wait, so no
		/// poll is running when this returns. PollCont is reset first so the thread cannot start
		/// another poll in between.
		/// </summary>
		private void PauseThread()
		{
			PollCont.Reset();
			PollPause.Set();
			WaitHandle[] handles = new WaitHandle[]
			{
				StopThread,    
					PollPaused,
			};
			int i = WaitHandle.WaitAny(handles);
			switch (i)
			{
				// If StopThread is set, this returns without any pause acknowledgement.
				case 0:
					// Stop Thread event
					return;
				case 1:
					//normal event
					PollPaused.Reset(); 
					break;

			}
		}
		#endregion

		private BackgroundWorker bgWorkerShowRemoteDevices;

		#region Show Remote Device
		/// <summary>
		/// Creates the worker once and reuses it for every refresh.
		/// </summary>
		private void CreateThread_RemoteDevices() 			//create worker to update remote device list
		{ 
			if (bgWorkerShowRemoteDevices == null)
			{
				bgWorkerShowRemoteDevices = new BackgroundWorker();
				bgWorkerShowRemoteDevices.DoWork += new DoWorkEventHandler(BGWorker_ShowRemoteDevices_DoWork);
				bgWorkerShowRemoteDevices.RunWorkerCompleted += new RunWorkerCompletedEventHandler( BGWorker_ShowRemoteDevices_RunWorkerCompleted );
			}

			bgWorkerShowRemoteDevices.RunWorkerAsync();
		}

		/// <summary>
		/// Runs on a worker thread. A failed open, or a response without success, yields an empty
		/// list, which the UI shows as no devices.
		/// </summary>
		static private void BGWorker_ShowRemoteDevices_DoWork( object sender, DoWorkEventArgs e )
		{
			NetworkGUINet info=null;
			if (Proxy.openHP(NIC)) 
				info = Proxy.HPRemoteDeviceInfoCheckDeviceConnected();
			Proxy.Close();

			List<StationGUINet> devices = new List<StationGUINet>();
			if (info != null && info.success)
			{
				for (int i = 0; i < info.stationCount; i++)
				{
					devices.Add(info.stations[i]); // data result format may change!
				}
			}
			e.Result = devices;
		}

		public delegate void showRemoteDevicesDelegate();
	
		/// <summary>
		/// Shows the list, then either resumes polling if the devices tab was left or starts the
		/// next refresh. The list therefore keeps updating, and the poll thread stays paused, while
		/// the tab is visible.
		/// </summary>
		private void BGWorker_ShowRemoteDevices_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e )
		{
			List<StationGUINet> devices = e.Result as List<StationGUINet>;
			listviewRemoteDevices.ItemsSource = devices;
			if (currentCanvas != canvasDevices)
			{
				PollCont.Set();
				return;
			}
			Thread.Sleep(30);
			CreateThread_RemoteDevices();

		}

		/// <summary>
		/// Returns at once if a refresh is already running. Otherwise it pauses the poll thread,
		/// and the refresh loop resumes it when the tab is left.
		/// </summary>
		private void canvasDevices_Click()
		{
			if (bgWorkerShowRemoteDevices != null && bgWorkerShowRemoteDevices.IsBusy) 
				return;

			PauseThread();
			CreateThread_RemoteDevices();
		}

		/// <summary>
		/// Pushes a nested dispatcher frame that ends when a Background-priority callback runs.
		/// Queued higher-priority work, such as a worker completion handler, gets to execute before
		/// that.
		/// </summary>
		public static void DoEvents()
		{
			DispatcherFrame frame = new DispatcherFrame();
			DispatcherOperation oper = Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, exitFrameCallback, frame);
			Dispatcher.PushFrame(frame);
			if (oper.Status != DispatcherOperationStatus.Completed) oper.Abort();
		}
		static DispatcherOperationCallback exitFrameCallback = new DispatcherOperationCallback(ExitFrame);
		static object ExitFrame(object state)
		{
			DispatcherFrame frame = state as DispatcherFrame;
			frame.Continue = false;
			return null;
		}
		/// <summary>
		/// Pumps the dispatcher until the device-list worker stops. The completion handler restarts
		/// the worker only while the devices tab is shown, so calling this from another tab ends
		/// the loop. Callers run this before pausing polling and opening the Proxy themselves.
		/// </summary>
		private void CheckRemoteDeviceBusy()
		{
			while (bgWorkerShowRemoteDevices != null && bgWorkerShowRemoteDevices.IsBusy)
			{
				Thread.Sleep(30);
				DoEvents(); 
			}
		}
		#endregion
		#region QoS
		/// <summary>
		/// Maps 0 to 3 onto CAP0 to CAP3. Any other value falls back to CAP0; for example, 5
		/// becomes CAP0.
		/// </summary>
		enumCAP IntToEnum(int iData)
		{
			enumCAP CAP = enumCAP.CAP0; 
			switch (iData)
			{
				case 0:   
					CAP = enumCAP.CAP0; 
					break;
				case 1:
					CAP = enumCAP.CAP1; 
					break;
				case 2:
					CAP = enumCAP.CAP2; 
					break;
				case 3:
					CAP = enumCAP.CAP3; 
					break;
			}
			return CAP;
		}
		/// <summary>
		/// Casts back for writing, so CAP2 becomes 2.
		/// </summary>
		int EnumToInt(enumCAP CAP)
		{  
			return (int)CAP;
		}
		#endregion
		#region pib

		/// <summary>
		/// Reads the QoS settings only when bNeedRefreshQoSOptions is set. The flag is cleared only
		/// after the connection check passes, so a failed check retries on the next call. A failed
		/// read leaves the previous values in place.
		/// </summary>
		private void QoSRead()
		{	
			if (bNeedRefreshQoSOptions)
			{
				CheckRemoteDeviceBusy();
                if (!PauseThreadNIsDeviceConnected()) return;
				bNeedRefreshQoSOptions = false;
				QOSGUIDotNet qosData = new QOSGUIDotNet(); 
				bool success = false;
				if (Proxy.openHP(NIC))
				{
					success = Proxy.HPReadPIB(qosData);
				}
				Proxy.Close();
				// Polling resumes before the UI is filled, because the proxy is already closed.
				PollCont.Set();

				if (success)
				{
					VLANGroupColl.Clear();
					TOSGroupColl.Clear();
					data.EnableTOSOver = qosData.EnableTOSOver;
					data.EnableVLANOver = qosData.EnableVLANOver;
					data.UniCastPriority = IntToEnum(qosData.UniCastPriority);
					data.McastPriority = IntToEnum(qosData.McastPriority);
					data.IGMPPriority = IntToEnum(qosData.IGMPPriority);
					data.AVStreamPriority = IntToEnum(qosData.AVStreamPriority);
					data.CA0 = qosData.PriorityTTL[0];
					data.CA1 = qosData.PriorityTTL[1];
					data.CA2 = qosData.PriorityTTL[2];
					data.CA3 = qosData.PriorityTTL[3];
                    
					// Rebuilds exactly eight VLAN entries and eight TOS entries, with No running
					// from 0 to 7.
					for (int i = 0; i < 8; i++)
					{
                        VLANGroupColl.Add(new VLANGroup() { No = i, CAP = IntToEnum(qosData.VLANPriority[i]) });
                        TOSGroupColl.Add(new TOSGroup() { No = i, CAP = IntToEnum(qosData.TOS[i]) });
					}
				}
			}
		}


		/// <summary>
		/// Copies data and the collections into a QOSGUIDotNet and writes it. On success the proxy
		/// is left open for FlashPIB, which must follow. On failure the proxy is closed here.
		/// </summary>
		private bool WritePIB()
		{
			QOSGUIDotNet qosData = new QOSGUIDotNet();

			qosData.UniCastPriority = EnumToInt(data.UniCastPriority);
			qosData.McastPriority = EnumToInt(data.McastPriority);
			qosData.IGMPPriority = EnumToInt(data.IGMPPriority);
			qosData.AVStreamPriority = EnumToInt(data.AVStreamPriority);
			qosData.EnableTOSOver = data.EnableTOSOver;
			qosData.EnableVLANOver = data.EnableVLANOver;
			qosData.PriorityTTL[0] = data.CA0;
			qosData.PriorityTTL[1] = data.CA1;
			qosData.PriorityTTL[2] = data.CA2;
			qosData.PriorityTTL[3] = data.CA3;
            int i;
            if (VLANGroupColl.Count < 8 || TOSGroupColl.Count < 8)
            {	// the QoS settings were never read
                System.Windows.MessageBox.Show(Culture.Message.WritePIBError);
                return false;
            }
            for (i = 0; i < 8; i++)
            {
                qosData.VLANPriority[i] = EnumToInt(VLANGroupColl[i].CAP);
                qosData.TOS[i] = EnumToInt(TOSGroupColl[i].CAP);
            }
            
			bool bSuccess = false;
			if (Proxy.openHP(NIC))
			{
				bSuccess = Proxy.HPWritePIB(qosData, enableconfigsecurity);
			}
			if (!bSuccess)
			{
				System.Windows.MessageBox.Show(Culture.Message.WritePIBError);
				Proxy.Close();
			}
			return bSuccess;
		}

		/// <summary>
		/// Uses the proxy left open by WritePIB. It flashes with NVAK under config security and
		/// plainly otherwise, waits for the reboot, and closes the proxy in every case.
		/// </summary>
		private bool FlashPIB()
		{
			bool success;
			int status = 0;
            if (enableconfigsecurity)
            {
			    success = Proxy.HPFlashPIBConfigSecurity(NVAK, ref status);
            }
            else
            {
                success = Proxy.HPFlashPIB(ref status);
            }
			if (success)
			{
				success = Proxy.HPWaitForReboot(); // 60 seconds after this method call
			}
			Proxy.Close();
			if (!success)
			{
				System.Windows.MessageBox.Show(Culture.Message.FlashPIBError);
			}
			return success;
		}
		#endregion
		#region QoS Events
		/// <summary>
		/// Checks the TTL boxes before pausing polling. After the apply, the refresh flag makes the
		/// next QoSRead reread the device.
		/// </summary>
		private void buttonQoSApply_Click(object sender, RoutedEventArgs e)
		{
			if (!VerifyTTLData()) return;
			if (!PauseThreadNIsDeviceConnected()) return;
			if (!WritePIB())
			{
				PollCont.Set();
				return;
			}
			if (FlashPIB())
				System.Windows.MessageBox.Show(Culture.Message.SettingsApplied);
			PollCont.Set();
			bNeedRefreshQoSOptions = true;
			// EO method buttonQoSApply_Click
		}

		bool bNeedRefreshQoSOptions;

		/// <summary>
		/// Each of the four boxes must parse as an integer from 10 to 65000 inclusive. For example,
		/// 9, 65001 and a blank box all fail, and the first failing box receives focus.
		/// </summary>
		bool VerifyTTLData()
		{
            TextBox[] boxes = new TextBox[]{
                textBoxCA0, textBoxCA1, textBoxCA2, textBoxCA3
            };
			foreach (TextBox box in boxes)
			{
				int i;
				if (!int.TryParse(box.Text, out i) || i < 10 || i > 65000)
				{
					string sError = string.Format("{0} {1}", Culture.Message.PleaseEnter10To65000For, box.Name);
					System.Windows.MessageBox.Show(sError);
					box.Focus();
					return false;
				}
			}
			return true;
		}
		#endregion

		/// <summary>
		/// Replaces both collections with a preset of eight priorities, identical for VLAN and TOS.
		/// For example, the AV preset gives entry 0 CAP2, entries 1 and 2 CAP0 and entry 7 CAP3.
		/// Nothing reaches the device until Apply, and an unmatched button name leaves both
		/// collections empty, which WritePIB refuses.
		/// </summary>
		private void buttonQoSSelectMode_Click(object sender, RoutedEventArgs e)
		{
            Button button = (Button)sender;
            VLANGroupColl.Clear();
            TOSGroupColl.Clear();
            
			switch (button.Name)
			{
                case "buttonQoSOnlineGaming":

                    int[] onlineGamingPriority = new int[]{
                     0,0,0,0,0,0,0,0
                    };
                    for (int i = 0; i < 8; i++)
                    {
                        VLANGroupColl.Add(new VLANGroup() { No = i, CAP = IntToEnum(onlineGamingPriority[i]) });
                        TOSGroupColl.Add(new TOSGroup() { No = i, CAP = IntToEnum(onlineGamingPriority[i]) });
                    }


                    break;
                case "buttonQoSAV":
                    int[] AVPriority = new int[]{
                     2,0,0,1,2,2,3,3
                    };

                    for (int i = 0; i < 8; i++)
                    {
                        VLANGroupColl.Add(new VLANGroup() { No = i, CAP = IntToEnum(AVPriority[i]) });
                        TOSGroupColl.Add(new TOSGroup() { No = i, CAP = IntToEnum(AVPriority[i]) });
                    }

                    break;

				case "buttonQoSVOIP":
                    int[] VOIPPriority = new int[]{
                     3,0,0,1,2,2,3,3
                    };

                    for (int i = 0; i < 8; i++)
                    {
                        VLANGroupColl.Add(new VLANGroup() { No = i, CAP = IntToEnum(VOIPPriority[i]) });
                        TOSGroupColl.Add(new TOSGroup() { No = i, CAP = IntToEnum(VOIPPriority[i]) });
                    }
                    break;
            }
        }

		#endregion
    }
}
