using System;
using System.Collections;

namespace TrainzDownloaderPro
{
    /// <summary>
    ///     contains a cache of assets
    /// </summary>
    public class AssetCache
    {
        /// <summary>
        /// Lazily created single instance; the first call loads the cache from disk through
        /// FileHelper.
        /// </summary>
        public static AssetCache getInstance()
        {
            if (_instance == null)
            {
                _instance = new AssetCache();
            }
            return _instance;
        }

        private AssetCache()
        {
            _assetCache = FileHelper.LoadAssetCache();
        }

        private static AssetCache _instance = null;
        private ArrayList _assetCache;

        /// <summary>

/// add an asset to the cache, the dls link (or the kuid if it has none) is used as identifier
/// </summary>

    public void AddAssetToCache(Asset asset)
        {
            // An asset with no DLS link is keyed by its Kuid instead, and this changes the asset
            // passed in.
            if (asset.LinkToDLS.Equals(""))
            {
                asset.LinkToDLS = asset.Kuid;
            }
            Asset cached = GetAssetFromCache(asset.LinkToDLS);

            if (cached == null)
            {
                // Oldest entries sit at index 0; once the count passes 300 one is dropped before
                // adding, so the list tops out at 301.
                if (_assetCache.Count > 300)
                {
                    _assetCache.RemoveAt(0);
                }
                _assetCache.Add(asset);
            }
            else
            {
                // A re-viewed asset is moved to the end, making it the newest, and the fresh copy
                // replaces the old one.
                _assetCache.Remove(cached);
                _assetCache.Add(asset);
            }
            // Every add rewrites the whole cache to disk.
            FileHelper.SaveAssetCache(_assetCache);
        }


        /// <summary>

/// get an asset from the cache, if the dls is found the asset will be returned,
/// otherwise null will be returned
/// </summary>
        /// <param name="linkToDLS">dls to look for</param>
        /// <returns>an asset or null if notfound</returns>
        public Asset GetAssetFromCache(string linkToDLS)
        {
            Asset asset = null;

            // Any failure while enumerating is treated as not found and yields null.
            try
            {
                foreach (Asset searchAsset in _assetCache)
                {
                    // Entries with a null link are skipped; the first match wins.
                    if (searchAsset.LinkToDLS != null && searchAsset.LinkToDLS.Equals(linkToDLS))
                    {
                        asset = searchAsset;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                asset = null;
            }

            return asset;
        }
    }

}
