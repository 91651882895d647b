/*
 * Finds the dependencies of a set of assets. It loads one search page in a hidden browser form,
 * parses the returned HTML into DependencyAsset entries and classifies each entry by where it can
 * be found. StartSearching starts the navigation and then blocks in ShowDialog. The
 * DocumentComplete handler parses, filters and raises FoundDependencies, then closes the form,
 * which ends the dialog and lets StartSearching dispose it. FilterDependencies(ArrayList) runs
 * only the deduplication and classification, on a list the caller supplies.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace TrainzDownloaderPro
{
	public class DependencyChecker
	{
		private const string AURAN_TRAINZ_HOME = "http://www.auran.com/trainz/";

		public event FoundDependenciesHandler FoundDependencies;

		private ArrayList _assets;
		private ArrayList _dependencies;

		private HiddenBrowserForm _hiddenForm;

		public DependencyChecker()
		{
		}

		/// <summary>
		/// Only this constructor creates the hidden form and the result list. The parameterless one
		/// leaves both null, so StartSearching needs an instance built here.
		/// </summary>
		public DependencyChecker(ArrayList theAssets)
		{
			_assets = theAssets;
			_hiddenForm = new HiddenBrowserForm(HiddenBrowserForm.Type.DEPENDENCY_CHECK);
			_hiddenForm.DocumentComplete += new HiddenBrowserForm.DocumentCompletedHandler(HiddenForm_DocumentComplete);
			_hiddenForm.OperatorCanceled += new HiddenBrowserForm.OperatorCanceledHandler(HiddenForm_OperatorCanceled);
			_hiddenForm.LabelText = Language.getInstance().GetLang(48);
			_dependencies = new ArrayList();
		}

		public ArrayList Dependencies
		{
			get{return _dependencies;}
		}

		/// <summary>
		/// Navigation is requested before ShowDialog, and ShowDialog returns only after one of the
		/// handlers closes the form.
		/// </summary>
		public void StartSearching()
		{
			GetCurrentAsset();
			_hiddenForm.ShowDialog();
			_hiddenForm.Dispose();
		}

		/// <summary>
		/// With an empty asset list no page is requested, so no parsing or FoundDependencies event
		/// comes from this call.
		/// </summary>
		private void GetCurrentAsset()
		{
			if(_assets.Count > 0)
			{
				string url = AURAN_TRAINZ_HOME + 
					"DLST_Search_Text.php?" +
					"textsearchID=1" +
					"&DependencyLevel=5" +
					"&SearchCriteria=";
				// All KUIDs go into a single query, each followed by "%20".
				foreach(Asset asset in _assets)
				{
					url += asset.Kuid + "%20";
				}
				// Drops the trailing three-character "%20", so assets A and B give
				// "SearchCriteria=A%20B".
				url = url.Substring(0, url.Length - 3);
				
				Console.WriteLine("DependencyChecker GetCurrentAsset surfto " + url);

				_hiddenForm.SurfTo(url);
			}
		}

		/// <summary>
		/// Parsed entries are appended as they come; duplicates are removed later in
		/// FilterDependencies.
		/// </summary>
		private void HiddenForm_DocumentComplete(object sender, DocumentCompletedEventArgs eva)
		{
			Console.WriteLine("DependencyChecker.HiddenForm_DocumentComplete");
			HiddenBrowserForm f = (HiddenBrowserForm)sender;
			ArrayList dependencies = ParserHelper.ParseDependencies(eva.Html);
			foreach(DependencyAsset da in dependencies)
			{
				_dependencies.Add(da);
			}
				
			FinishedChecking();
			f.Close();
		}

		/// <summary>
		/// Cancelling only closes the form. FoundDependencies is not raised and Dependencies keeps
		/// what it already held.
		/// </summary>
		private void HiddenForm_OperatorCanceled(object sender, EventArgs eventArgs)
		{
			Console.WriteLine("HiddenForm_OperatorCanceled => Operator pressed cancel");
			_hiddenForm.Close();
		}

		/// <summary>
		/// Filtering runs before the event, so handlers receive deduplicated, classified entries.
		/// FoundDependencies is invoked directly, so a subscriber must be attached before
		/// searching.
		/// </summary>
		private void FinishedChecking()
		{
			Console.WriteLine("Finished checking");
			this._hiddenForm.Close();
			FilterDependencies();
			FoundDependencies(this, new DependenciesEventArgs(_dependencies));
		}
		
		/// <summary>
		/// The caller's DependencyAsset objects get their Type set in place. Afterwards the held
		/// list is a new deduplicated list containing those same objects.
		/// </summary>
		public void FilterDependencies(ArrayList theDependencies)
		{
			_dependencies = theDependencies;
			FilterDependencies();
		}

		private void FilterDependencies()
		{
			RemoveDuplicateAssets();
			
			// The checks run in this order and the first match wins. An asset that is both
			// installed and in the download folder counts as InTrainzInstall, and only assets
			// found nowhere become MustBeDownloaded.
			foreach(DependencyAsset da in _dependencies)
			{
				if(DependencyAvailableAssets.Instance.IsAvailableAsset(da.Asset))
				{
					da.Type = DependencyAsset.DependencyType.InTrainzInstall;
				}
				else if(DependencyAvailableAssets.Instance.IsInDownloadFolder(da.Asset))
				{
					da.Type = DependencyAsset.DependencyType.InDownloadsFolder;
				}
				else if(DependencyAvailableAssets.Instance.IsInternalAsset(da.Asset))
				{
					da.Type = DependencyAsset.DependencyType.InternalContent;
				}
				else
				{
					da.Type = DependencyAsset.DependencyType.MustBeDownloaded;
				}
			}
		}

		/// <summary>
		/// Keeps the first entry for each FTP file name and drops later ones, preserving the order
		/// of first appearance. Each entry is compared with every entry already kept, so the work
		/// grows with the square of the list length.
		/// </summary>
		private void RemoveDuplicateAssets()
		{
			ArrayList newList = new ArrayList();

			bool ok;

			foreach(DependencyAsset da in _dependencies)
			{
				ok = true;
				foreach(DependencyAsset da2 in newList)
				{
					if(da.Asset.FTPLocation.FileName.Equals(da2.Asset.FTPLocation.FileName))
					{
						ok = false;
						break;
					}
				}

				if(ok)
				{
					newList.Add(da);
				}
			}

			_dependencies = newList;
		}

		public delegate void FoundDependenciesHandler(object sender, DependenciesEventArgs eva);
	}
}
