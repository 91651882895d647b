/*
 * Event arguments carrying the asset whose picture was fetched, with Image already set.
 */
using System;

namespace TrainzDownloaderPro
{
	public class FetchedPictureEventArgs : EventArgs
	{
		private Asset myAsset;

		public FetchedPictureEventArgs(Asset theAsset)
		{
			myAsset = theAsset;
		}

		public Asset Asset
		{
			get{return myAsset;}
		}
	}
}
