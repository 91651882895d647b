using System;
using System.Drawing;
using System.Net;
using System.IO;

namespace TrainzDownloaderPro
{
	/// <summary>
	/// Downloads an asset's preview image; Completed is raised even when loading fails, with a null
	/// Image.
	/// </summary>
	public class FetchImageThread
	{
		public event CompletedHandler Completed;

		private Asset myAsset;

		public FetchImageThread(Asset theAsset)
		{
			myAsset = theAsset;
		}

		public void StartFetchPicture()
		{
			// Blocks the calling thread for the whole download.
			myAsset.Image = GetImage(myAsset.LinkToImage);

			Completed(this, new FetchedPictureEventArgs(myAsset));
		}

		private Image GetImage(string url)
		{
			Image image = null;
			HttpWebResponse webResp = null;
			try
			{
				HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(url);
				webResp = (HttpWebResponse)webReq.GetResponse();
				Stream s = webResp.GetResponseStream();
				// Image.FromStream reads the stream; the leftover bytes are drained afterwards.
				image = Image.FromStream(s);

				// stream the unrecognized "last 4 chunk bytes"
				byte[] buffer = new byte[100000];
				int nrOfBytes = buffer.Length;
				int offset = 0;
				// Reads at most 100000 leftover bytes into one buffer; anything beyond is left
				// unread.
				while (nrOfBytes > 0)
				{
					int read = s.Read(buffer, offset, nrOfBytes);
					if (read == 0)
						break;
					offset += read;
					nrOfBytes -= read;
				}
				s.Close();
				webResp.Close();
			}
			catch(Exception)
			{
				// A picture that cannot be read still gives its connection back.
				if(webResp != null)
					webResp.Close();
			}
			return image;
		}

		public delegate void CompletedHandler(object sender, FetchedPictureEventArgs e);
	}
}
