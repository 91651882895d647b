/*
 * Downloads an asset's picture into its Image property and then raises Completed with the same
 * asset. A failed download leaves Image null, because GetImage returns null on any error.
 */
using System;

namespace TrainzDownloaderPro
{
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
			myAsset.Image = FileHelper.GetImage(myAsset.LinkToImage);

			Completed(this, new FetchedPictureEventArgs(myAsset));
		}

		public delegate void CompletedHandler(object sender, FetchedPictureEventArgs e);
	}
}
