/*
 * The entry point that connects the browser window to the download queue. The Workflow constructor
 * builds and initializes the static QueueControl. The browser is created with that queue and then
 * assigned back through the BrowserForm setter, which subscribes to the browser's queue and FTP
 * events and opens the download station home page. Application.Run blocks until the browser
 * closes, and then the queue is told to exit.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace TrainzDownloaderPro
{
	public class Workflow
	{
		private static BrowserForm _mainBrowser;
		private static QueueControl _queueControl;

		[STAThread]
		static void Main() 
		{
			Workflow workflow = new Workflow();			
			// Workflow must be constructed first, because the QueueControl passed here only exists
			// after its Init has run.
			_mainBrowser = new BrowserForm(workflow.QueueControl);			
			workflow.BrowserForm = _mainBrowser;	
			
			Application.Run(_mainBrowser);						
			_queueControl.Exit();
		}

		public Workflow()
		{
			Init();
		}

		public QueueControl QueueControl {
			get {
				return _queueControl;
			}
		}

		public BrowserForm BrowserForm {			
			set {
				_mainBrowser = value;
				ListenToBrowser(_mainBrowser);
				_mainBrowser.SurfToDownloadStationHome();
			}
		}
		
		private void Init() {			
			_queueControl = new QueueControl();		
			_queueControl.Init();
		}

		private void ListenToBrowser(BrowserForm browser) {
			browser.AddAssetToDownloadQueue += new TrainzDownloaderPro.BrowserForm.AddAssetToDownloadQueueHandler(AddAssetToDownloadQueue);
		    browser.RenewFTPDetails += new TrainzDownloaderPro.BrowserForm.RenewFTPDetailsHandler(RenewFTPDetails);			
		}

		private void AddAssetToDownloadQueue(object sender, AssetEventArgs eva) {
			_queueControl.AddAssets(eva.Assets);		
			
		}

		private void RenewFTPDetails(object sender, FTPDetailsEventArgs ftpEventArgs) {
			
			_queueControl.RenewFTPDetails(ftpEventArgs.FTPLocation);
		}
	}
}
