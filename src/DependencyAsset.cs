/*
 * Pairs an Asset with a status that says where the dependency can be found or whether it still
 * must be downloaded. ToString renders the status as a localized label followed by the asset's own
 * text.
 */
namespace TrainzDownloaderPro
{
	public class DependencyAsset
	{
		public enum DependencyType {InDownloadsFolder, InTrainzInstall, InternalContent, MustBeDownloaded}
		private DependencyType _type;

		public DependencyType Type
		{
			get{return _type;}
			set{_type = value;}
		}

		public Asset Asset
		{
			get{return _asset;}
			set{_asset = value;}
		}

		/// <summary>
		/// Defaults to a new Asset, so an instance made with the parameterless constructor still
		/// has an asset for ToString.
		/// </summary>
		private Asset _asset = new Asset();

		public DependencyAsset()
		{
		}

		public DependencyAsset(Asset theAsset, DependencyType theType)
		{
			_asset = theAsset;
			_type = theType;
		}

		public override string ToString()
		{
			string s = null;
			switch(_type)
			{
				case DependencyType.InTrainzInstall:
					s = Language.getInstance().GetLang(78);
					break;
				case DependencyType.MustBeDownloaded:
					s = Language.getInstance().GetLang(79);
					break;
				case DependencyType.InternalContent:
					s = Language.getInstance().GetLang(100);
					break;
				case DependencyType.InDownloadsFolder:
					s = Language.getInstance().GetLang(77);
					break;
			}
			// Each of the four enum values sets s above. A cast value outside them would leave s
			// null, which concatenation treats as empty, so the result would start with ": ".
			s = s + ": " + _asset.ToString();
			return s;
		}
	}
}
