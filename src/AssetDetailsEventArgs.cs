using System;

namespace TrainzDownloaderPro
{
	/// <summary>
	/// Event class for sending the details of an asset.
	/// </summary>
	public class AssetDetailsEventArgs : System.EventArgs
	{
		private Asset _asset;

		/// <summary>
		/// returns the asset with its details
		/// </summary>
		public Asset Asset
		{
			// Read-only; this is the same object that was filled in, not a copy.
			get{return _asset;}
		}

		/// <summary>
		/// constructs the new event object.
		/// </summary>
		/// <param name="theAsset"></param>
		public AssetDetailsEventArgs(Asset theAsset)
		{
			_asset = theAsset;
		}
	}
}
