/*
 * Event arguments carrying an ArrayList of assets; the constructor keeps the caller's list
 * reference as given.
 */
using System;
using System.Collections;

namespace TrainzDownloaderPro
{
	public class AssetEventArgs : EventArgs
	{
		private ArrayList _assets;

		public AssetEventArgs(ArrayList assets)
		{
			_assets = assets;
		}

		public ArrayList Assets
		{
			get{return _assets;}
		}
	}
}
