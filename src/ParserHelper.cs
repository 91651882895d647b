using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace TrainzDownloaderPro
{
	/// <summary>
	/// Parses the pages of the download station.
	/// </summary>
	public class ParserHelper
	{
		private static string DOWNLOADSTATION_URL = "http://www.auran.com/TRS2004/";
		private static string IMAGE_BASE_URL = "http://www.auran.com";

		/// <summary>
		/// links to DLS start like this:window.open("DLS_downloadasset.php?DownloadID=45502","ViewAsset"
		/// </summary>
		private static string ASSET_LINK_BEGIN = "window.open(";
		private static string ASSET_LINK_END = "\",\"ViewAsset\"";
		private static string ASSET_DESCRIPTION_BEGIN = ",>";
		private static string ASSET_DESCRIPTION_END = "<";

		private static string DESCRIPTION_BEGIN = "Description:</B><BR>";
		private static string DESCRIPTION_END = "</TD>";

		/// <summary>
		/// Occurs after the pack contents have been parsed
		/// </summary>
		public event FoundPackHandler FoundPack;
		/// <summary>
		/// Occurs after the dependencies of an asset or asset pack have been parsed.
		/// </summary>
		public event FoundDependenciesHandler FoundDependencies;
		/// <summary>
		/// Occurs when the FTP Details to the Auran content have been retrieved.
		/// </summary>
		public event FoundFTPDetailsHandler FoundFTPDetails;
		/// <summary>
		/// Occurs after the detailed asset information for an asset has been parsed.
		/// </summary>
		public event FoundAssetDetailsHandler FoundAssetDetails;

		/// <summary>
		/// delegate for pack found event
		/// </summary>
		public delegate void FoundPackHandler(object sender, DependenciesEventArgs eva);
		/// <summary>
		/// delegate for dependencies found event
		/// </summary>
		public delegate void FoundDependenciesHandler(object sender, DependenciesEventArgs eva);
		/// <summary>
		/// delegate for ftp details search
		/// </summary>
		public delegate void FoundFTPDetailsHandler(object sender, FTPDetailsEventArgs eva);
		/// <summary>
		/// delegate for asset information
		/// </summary>
		public delegate void FoundAssetDetailsHandler(object sender, AssetDetailsEventArgs eva);

		/// <summary>
		/// Searches for the string positioned between startOri and stopOri.
		/// Returns empty string if nothing found
		/// </summary>
		/// <param name="sourceOri">the string to search in</param>
		/// <param name="startOri">the search string before the result</param>
		/// <param name="stopOri">the search string after the result</param>
		/// <returns></returns>
		public static string FindStringBetween(string sourceOri, string startOri, string stopOri,  int fromPos)
		{
			// Matching is case-insensitive on lowered copies, but the result is cut from the
			// original so its case is kept; this relies on ToLower keeping string length.
			string source = sourceOri.ToLower();
			string start = startOri.ToLower();
			string stop = stopOri.ToLower();
			
			// search first search string
			string result = "";
			int truncStart = source.IndexOf(start, fromPos);
			if(truncStart>-1)
			{
				truncStart+=start.Length;
				// search second search string; found right at the start, it gives an empty value
				int truncStop = source.IndexOf(stop, truncStart);
				if(truncStop>-1)
				{
					result = sourceOri.Substring(truncStart, truncStop-truncStart);
				}
			}
			
			return result;
		}
		/// <summary>
		/// Retrieves the asset links from a provided HTML. Returns an empty ArrayList if nothing has been found.
		/// </summary>
		/// <param name="html">the html string</param>
		/// <returns>an array list of files</returns>
		public ArrayList GetAssetLinksFromHTML(string html)
		{
			ArrayList result = new ArrayList();
			int pos=0;
			int truncStart=0, truncEnd=0;
			while(pos!=-1)
			{
				// Searching from pos+1 moves past the previous match and also skips a match at
				// index 0.
				pos=html.IndexOf(ASSET_LINK_BEGIN,pos+1);
				if(pos!=-1)
				{
					// link found
					truncStart = pos+ASSET_LINK_BEGIN.Length+1;
					truncEnd = html.IndexOf(ASSET_LINK_END, truncStart);
					if(truncEnd!=-1)
					{
						// we found a link to an asset
						string unParsedLink = html.Substring(truncStart, truncEnd-truncStart);
						if(unParsedLink.StartsWith("DLS"))
						{
							// parse the file name of the asset
							string linkToDLS = DOWNLOADSTATION_URL+unParsedLink;
							string assetName = FindStringBetween(html, ASSET_DESCRIPTION_BEGIN, ASSET_DESCRIPTION_END, truncEnd);
							//BUGFIX: for lengthy descriptions and very cryptic html code...
							if(assetName.Trim().Equals(""))
							{
								// Starting 150 characters before the link reaches back to a name
								// cell placed before it; this index must not be negative or
								// IndexOf throws.
								assetName = FindStringBetween(html, "<TD colSpan=2><B>","</B>",truncStart-150);
							}

							bool addToCache=true;
							// Duplicate DLS links on one page are added only once.
							foreach(Asset theAsset in result)
							{
								if(theAsset.LinkToDLS.Equals(linkToDLS))
								{
									addToCache=false;
									break;
								}
							}
							if(addToCache)
							{
								// try to get the asset from cache
								Asset newAsset= AssetCache.getInstance().GetAssetFromCache(linkToDLS);
								if(newAsset==null)
								{
									newAsset = new Asset();
								}
								newAsset.LinkToDLS=linkToDLS;
								newAsset.Name=assetName;
								result.Add(newAsset);
							}
						}
					}
				}
			}
			// check if we got an empty result list
			// this happens if we retrieve detailed asset data
			if(result.Count==0)
			{
				// Pages with detailed tables have no window.open links, so they are parsed as
				// detail blocks.
				result = getAssetLinksFromHTMLDetailed(html);
			}
			return result;
		}
		/// <summary>
		/// In case of detailed asset information the html table contains the detailed information
		/// for multiple assets. This  method will result an <code>ArrayList</code> of 
		/// <code>Asset</code> objects.
		/// </summary>
		/// <param name="html">the html that contains the detailed asset information</param>
		/// <returns></returns>
		public ArrayList getAssetLinksFromHTMLDetailed(string html)
		{
			// parse the table trainzlist contained in html
			ArrayList htmlChunks = new ArrayList();
			string htmlLinkBegin = "<TABLE height=183 cellSpacing=0 cellPadding=0 width=243 border=0>";
			string htmlLinkEnd = "<IMG height=2 src=\"images/line.gif\" width=\"90%\" border=0>";
			int truncPos = 0, htmlLinkEndPos=0;
			// get all tables
			string chunk;

			// Chunks run from each table start up to the next separator line; the loop ends when
			// either marker is no longer found.
			while(truncPos>-1 && htmlLinkEndPos>-1)
			{
				truncPos = html.IndexOf(htmlLinkBegin, truncPos);
				if(truncPos>-1)
				{
					htmlLinkEndPos = html.IndexOf(htmlLinkEnd, truncPos);
					if(htmlLinkEndPos>-1)
					{
						// ATTENTION: do not halt the parsing in case any occurenge of </table> ist found !!!
						chunk = html.Substring(truncPos, htmlLinkEndPos-truncPos);
						
						htmlChunks.Add(chunk);
						// Moves one past the current start so the same table is not found again.
						truncPos++;
					}
				}
			}
			// fix for assets that don't have a table return
			if(htmlChunks.Count==0)
			{
				// With no table found the whole page is parsed as a single asset.
				htmlChunks.Add(html);
			}
			else if(truncPos > -1)
			{
				// The last table has no separator line, so its chunk runs to the end of the page.
				htmlChunks.Add(html.Substring(truncPos));
			}

			Asset asset;
			ArrayList result = new ArrayList();
			foreach(string htmlChunk in htmlChunks)
			{
				asset = new Asset();
				GetAssetDetailsFromHTML(htmlChunk, asset);
				result.Add(asset);
			}
			return result;
		}
		/// <summary>
		/// searches for the asset description in the given html
		/// </summary>
		/// <param name="html"></param>
		/// <returns></returns>
		public string GetAssetDescription(string html)
		{
			// The description is cut from the raw html.
			string result = FindStringBetween(html, DESCRIPTION_BEGIN, DESCRIPTION_END, 0);
			result = result.Replace("<BR>", System.Environment.NewLine);
			result = result.Replace("<LI>", "\t");
			result = result.Replace("</LI>", "");
			result = StripHTMLEntities(result);
			return result;
		}
		/// <summary>
		/// gets the link to image
		/// </summary>
		/// <param name="html"></param>
		/// <returns></returns>
		private string GetImageLink(string html)
		{
			//src="../images/trs2004/thumb_roadstops.jpg"
			// cut just before the space
			string imageBegin = "src=\"..";
			string imageEnd = "\" ";
			string result = FindStringBetween(html, imageBegin, imageEnd, 0);
			return IMAGE_BASE_URL+result;
		}
		/// <summary>
		/// sets the details of the given Asset based on the given html.
		/// </summary>
		/// <param name="html"></param>
		/// <param name="result"></param>
		public void GetAssetDetailsFromHTML(string html, Asset result)
		{
			// get the pack id from an html like this: href="/TRS2004/DLS_listassetpacks.php?AssetID=56045"
			if(html.IndexOf("DLS_listassetpacks.php?AssetID=")!=-1)
			{
				string packID = ParserHelper.FindStringBetween(html, "DLS_listassetpacks.php?AssetID=", "\"", 0);
				result.PackID = packID;
			}

			// Field labels are read from the tag-free text, where each label and value are
			// followed by CRLF.
			string stripped = StripHTMLTags(html);

			string strippedName = ParserHelper.FindStringBetween(html, "<FONT size=3><B>", "<", 0);
			strippedName = StripHTMLEntities(strippedName);

			string type = ParserHelper.FindStringBetween(stripped, "Type:\r\n", "\r\n", 0);
			// Some pages place a non-breaking space entity after this label, so both forms are
			// tried.
			string downloaded = ParserHelper.FindStringBetween(stripped, "Downloaded:&nbsp;\r\n", "\r\n", 0);
			if(downloaded.Equals(""))
			{
				downloaded = ParserHelper.FindStringBetween(stripped, "Downloaded:\r\n", "\r\n", 0);
			}
			string fileSize = ParserHelper.FindStringBetween(stripped, "File Size:\r\n", "\r\n", 0);
			string fileType = ParserHelper.FindStringBetween(stripped, "File Type:\r\n", "\r\n", 0);
			string createdBy = ParserHelper.FindStringBetween(stripped, "Created by:\r\n", "\r\n", 0);
			string date = ParserHelper.FindStringBetween(stripped, "Date:\r\n", "\r\n", 0);
			string version = ParserHelper.FindStringBetween(stripped, "Version:\r\n", "\r\n", 0);
			//bug auran->authors html is sometimes different
			string kuid = ParserHelper.FindStringBetween(stripped, "KUID:\r\n", "\r\n", 0);
			if(kuid.Equals(""))
			{
				// Pages that show the label as KUID2 are read when KUID is empty.
				kuid = ParserHelper.FindStringBetween(stripped, "KUID2:\r\n", "\r\n", 0);
			}
			string ftpLocation = ParserHelper.FindStringBetween(stripped, "FTP Location: (for FTP users)", " ", 0); // does not have \r\n normally
			
			result.Name = strippedName;
			result.Type = type;
			result.Downloaded = downloaded;
			result.FileSize = fileSize;
			result.FileType = fileType;
			result.CreatedBy = createdBy;
			result.Date = date;
			result.Version = version;
			result.Kuid = kuid;
			
			// create ftp location with details from settings
			FTPLocation location = new FTPLocation();
			// Server, user and password come from settings, not from the page; only the file name
			// is taken from the html.
			location.Server = Settings.getInstance().FTPServer;
			location.User = Settings.getInstance().FTPUser;
			location.Password = Settings.getInstance().FTPPassword;
			location.FileName = ftpLocation;
			result.FTPLocation = location;

			result.LinkToImage = GetImageLink(html);
			result.Description = StripHTMLTags(GetAssetDescription(html));
		}
		/// <summary>
		/// retrieving pack number
		/// </summary>
		public void GetPackNumber(string packID)
		{
			////parse for pack number
			//link= http://www.auran.com/TRS2004/DLS_listassetpacks.php?AssetID=56475
			string link = DOWNLOADSTATION_URL +"DLS_listassetpacks.php?AssetID="+packID;
			HiddenBrowserForm hiddenForm = new HiddenBrowserForm(HiddenBrowserForm.Type.PACK_NUMBER);
			hiddenForm.LabelText = Language.getInstance().GetLang(95);
			hiddenForm.DocumentComplete+=new HiddenBrowserForm.DocumentCompletedHandler(HiddenForm_DocumentComplete);
			Console.WriteLine(link);
			hiddenForm.SurfTo(link);
			// ShowDialog blocks until the completion handler closes the form, which then starts
			// the pack contents request.
			hiddenForm.ShowDialog();
			hiddenForm.Dispose();
		}

		private void GetPackContents(string html)
		{
			// sample: <a alt="GET(Sound Assets V2.0)" target="_blank" href="trainz://install-pack/56475"><img src="images/pack_download_button.gif" border="0"></a>
			string result = ParserHelper.FindStringBetween(html, "trainz://install-pack/", "\"", 0);
			string link = "http://www.auran.com/trainz/DLST_Search_Text.php?textsearchID=5&DependencyLevel=5&SearchCriteria="+result;
			HiddenBrowserForm hiddenForm = new HiddenBrowserForm(HiddenBrowserForm.Type.PACK_CONTENTS);
			hiddenForm.LabelText = Language.getInstance().GetLang(95);
			hiddenForm.DocumentComplete+=new HiddenBrowserForm.DocumentCompletedHandler(HiddenForm_DocumentComplete);
			Console.WriteLine(link);
			hiddenForm.SurfTo(link);
			hiddenForm.ShowDialog();
			hiddenForm.Dispose();
		}
		/// <summary>
		/// looks up the dependencies of an asset-list, resulting ftp locations
		/// </summary>
		public void GetDependencies(ArrayList theAssets, bool showHiddenForm)
		{
			string assetList="";
			foreach(Asset theAsset in theAssets)
			{
				if(!assetList.Equals(""))
				{
					assetList+="%";
				}
				// KUIDs are joined with '%', e.g. "a%b%c", as the search criteria.
				assetList+=theAsset.Kuid;
			}

			string link = "http://www.auran.com/trainz/DLST_Search_Text.php?textsearchID=1&DependencyLevel=5&SearchCriteria="+assetList;
			HiddenBrowserForm f = new HiddenBrowserForm(HiddenBrowserForm.Type.DEPENDENCY_CHECK);
			f.DocumentComplete+=new HiddenBrowserForm.DocumentCompletedHandler(HiddenForm_DocumentComplete);
			f.LabelText = Language.getInstance().GetLang(95);
			Console.WriteLine(link);
			f.SurfTo(link);
			// Without the dialog the form is never shown, so completion depends on navigation
			// running without it.
			if(showHiddenForm)
			{
				f.ShowDialog();
				f.Dispose();
			}
		}
		/// <summary>
		/// Is called, when all html has been retrieved either for an asset or an asset pack.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eva"></param>
		private void HiddenForm_DocumentComplete(object sender, DocumentCompletedEventArgs eva)
		{
			HiddenBrowserForm theForm = ((HiddenBrowserForm)sender);
			// Closing first ends the ShowDialog loop before the follow-up request opens its own
			// dialog.
			theForm.Close();
			switch(eva.BrowserType)
			{
				case HiddenBrowserForm.Type.PACK_NUMBER:
				{
					//parser one level forward, get the dependencies
					GetPackContents(eva.Html);
					break;
				}
				case HiddenBrowserForm.Type.PACK_CONTENTS:
				{
					//look up dependencies of the pack
					ArrayList assets=ParseDependencies(eva.Html);
					// Raises without a null check, so a subscriber must be attached before the
					// request is started.
					FoundPack(this, new DependenciesEventArgs(assets));
					break;
				}
				case HiddenBrowserForm.Type.ASSET:
				{
					//look up dependencies of the asset after getting the asset details from the html
					Asset theAsset = eva.Asset;
					GetAssetDetailsFromHTML(eva.Html, theAsset);
					FoundAssetDetails(this, new AssetDetailsEventArgs(theAsset));

					break;
				}
				case HiddenBrowserForm.Type.DEPENDENCY_CHECK:
				{
					//parser ready, no more details necessary
					Console.WriteLine("Method HiddenForm_DocumentComplete, switch dependency check entered.");
					ArrayList assets=ParseDependencies(eva.Html);
					FoundDependencies(this, new DependenciesEventArgs(assets));
					break;
				}
				case HiddenBrowserForm.Type.FTP_DETAILS:
				{
					// the ftp details have been retrieved.
					break;
				}
				default:
				{
					break;
				}
			}

		}
		/// <summary>
		/// collects a list of Assets and returns it
		/// </summary>
		/// <param name="html"></param>
		/// <returns></returns>
		public static ArrayList ParseDependencies(string html)
		{	
			ArrayList assets = new ArrayList();
			int pos=0;
			int ftpPosBegin=0, ftpPosEnd=0, ftpPosEnd2=0;
			while(pos!=-1 && pos<html.Length)
			{
				// look for the ftp link
				pos=html.IndexOf("ftp://",pos+1);
				if(pos!=-1)
				{
					ftpPosBegin=pos;
					if((ftpPosEnd=html.IndexOf("}", ftpPosBegin))!=-1)
					{
						string temp = html.Substring(ftpPosBegin, ftpPosEnd-ftpPosBegin);
						// look for name tag
						int result = temp.IndexOf("asset-name \"",0);
						string ftpLocation;
						string skuTag;
						if(result!=-1)
						{
							// get nicer description from the tag

							ftpLocation = temp.Substring(0, result);
							result += "asset-name \"".Length;
							ftpPosEnd2 = temp.IndexOf("\"", result);
							skuTag = temp.Substring(result, ftpPosEnd2-result);
						}
						else
						{
							// get name from location
							ftpLocation = temp.Trim();
							// Without a name tag the file name part of the location is used as the
							// name.
							skuTag = StripFileFromFTPLocation(ftpLocation);
						}
						DependencyAsset asset = new DependencyAsset();
						FTPLocation location = new FTPLocation(ftpLocation);
						asset.Asset.FTPLocation=location;
						asset.Asset.Name=skuTag;
						assets.Add(asset);
					}
				}
			}
			return assets;
		}
		/// <summary>
		/// strips the html tags <>
		/// </summary>
		/// <param name="html"></param>
		/// <returns></returns>
		private string StripHTMLTags(string html) 
		{ 
			// define the regular expression to use 
			Regex regex = new Regex("<[^>]*>"); 
			String result = regex.Replace(html, ""); 
			return result;
		} 
		/// <summary>
		/// strips the html entities
		/// </summary>
		/// <param name="html"></param>
		/// <returns></returns>
		private string StripHTMLEntities(string html) 
		{ 
			return html.Replace("&amp;","&").Replace("&copy;","©").Replace("&lt;","<").Replace("&gt;",">");
		}
		/// <summary>
		/// searches backwards in a given string, returns the position or -1 if nothing has been found.
		/// </summary>
		/// <param name="search"></param>
		/// <param name="startPos"></param>
		/// <returns></returns>
		public static int SearchStringBackward(string source, char search, int startPos)
		{
			char[] characters = source.ToCharArray();
			int result=-1;

			int pos = startPos;
			bool found = false;
			for(;pos>-1 && !found ;pos--)
			{
				if(characters[pos]==search)
				{
					found=true;
					break;
				}
			}
			if(found)
			{
				result = pos;
			}
			return result;
		}
		/// <summary>
		/// retrieves the asset details of a given asset that has only a link to the dls site set.
		/// </summary>
		/// <param name="theAssetWithoutDetails"></param>
		public void GetAssetDetails(Asset theAssetWithoutDetails)
		{
			HiddenBrowserForm hiddenForm = new HiddenBrowserForm(HiddenBrowserForm.Type.ASSET);
			hiddenForm.Asset = theAssetWithoutDetails;
			hiddenForm.DocumentComplete+=new HiddenBrowserForm.DocumentCompletedHandler(HiddenForm_DocumentComplete);
			string message = Language.getInstance().GetLang(50);
			string assetName = theAssetWithoutDetails.Name;
			if(!assetName.Equals(""))
			{
				message += " "+assetName;
			}
			hiddenForm.LabelText = message;
			hiddenForm.SurfTo(theAssetWithoutDetails.LinkToDLS);
			hiddenForm.ShowDialog();
			hiddenForm.Dispose();
		}
		/// <summary>
		/// A nasty FTP Location may have the filename here.
		/// </summary>
		/// <param name="ftpLocation"></param>
		/// <returns></returns>
		public static string StripFileFromFTPLocation(string ftpLocation)
		{
			string result = "";
			// search backwards for last /
			char[] characters = ftpLocation.ToCharArray();
			int pos = ftpLocation.Length-1;
			for(;pos>0 && characters[pos]!='/';pos--);
			// fix for missing file names in the last part, that is just a "/"
			if(pos>1)
			{
				result = ftpLocation.Substring(pos+1);
			}
			return result;

		}
		/// <summary>
		/// Parses the folder name from the file name in the asset. This folder may differ from the filename and the SKU name
		/// </summary>
		/// <param name="theAsset"></param>
		/// <returns></returns>
		public static string GetFolderName(Asset theAsset)
		{
			string result = StripFileFromFTPLocation(theAsset.FTPLocation.FileName).Trim();
			// cut the .zip extension; a name too short to have one stays as it is
			if(result.Length >= 4)
			{
				result = result.Substring(0, result.Length-4);
			}
			return result;
		}
		/// <summary>
		/// gets ftp server details from auran pages
		/// </summary>
		public void GetFTPDetails()
		{
			HiddenBrowserForm hiddenForm = new HiddenBrowserForm(HiddenBrowserForm.Type.FTP_DETAILS);
			hiddenForm.LabelText = Language.getInstance().GetLang(49);
			hiddenForm.DocumentComplete+=new HiddenBrowserForm.DocumentCompletedHandler(HiddenForm_GetFTPDetailsComplete);
			
			// A fixed download page is loaded only to read the FTP login shown on it.
			hiddenForm.SurfTo("http://www.auran.com/TRS2004/DLS_downloadasset.php?DownloadID=34959");
			hiddenForm.ShowDialog();
			hiddenForm.Dispose();
		}
		/// <summary>
		/// Callback method when the FTP Details page has been loaded.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eva"></param>
		private void HiddenForm_GetFTPDetailsComplete(object sender, DocumentCompletedEventArgs eva)
		{
			HiddenBrowserForm theForm = ((HiddenBrowserForm)sender);
			theForm.Close();

			// A missing label yields an empty string, so the event may carry empty server, user or
			// password.
			string server = FindStringBetween(eva.Html, "FTP Host Address:</b>", "<br>", 0).Trim();
			string user = FindStringBetween(eva.Html, "FTP site Username:</b>", "<br>", 0).Trim();
			string password = FindStringBetween(eva.Html, "FTP site Password:</b>", "<br>", 0).Trim();

			FTPLocation location = new FTPLocation();
			location.Server = server;
			location.User = user;
			location.Password = password;

			// Raises without a null check, so a subscriber must be attached before GetFTPDetails
			// is called.
			FoundFTPDetails(this, new FTPDetailsEventArgs(location));

		}
	}
}
