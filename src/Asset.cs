using System;
using System.Drawing;

namespace TrainzDownloaderPro
{
    /// <summary>
    ///     Stores information about an asset
    /// </summary>
    [Serializable()]
    public class Asset
    {
        /// <summary>

/// constructor makes an empty asset
/// </summary>

    public Asset()
        {
        }

        #region Member Variables

        /// <summary>
        /// Every string field starts as "" rather than null, so callers can compare with Equals
        /// without a null check.
        /// </summary>
        private string _linkToDLS = "";
        /// <summary>

/// for use in cacheing this asset
/// </summary>

    public string LinkToDLS
        {
            // The cache uses this value as the asset's key; AddAssetToCache fills it with the Kuid
            // when it is empty.
            get { return _linkToDLS; }
            set { _linkToDLS = value; }
        }
        private string _name = "";
        /// <summary>
        ///     the name of the asset
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _type = "";
        /// <summary>
        ///     type full
        /// </summary>
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Kept as text as received, not as a number, so it is shown without parsing.
        /// </summary>
        private string _downloaded = "";
        /// <summary>
        ///     total downloads so far
        /// </summary>
        public string Downloaded
        {
            get { return _downloaded; }
            set { _downloaded = value; }
        }

        /// <summary>
        /// Stored as a string; nothing here converts it or checks that it is numeric.
        /// </summary>
        private string _fileSize = "";
        /// <summary>
        ///     size of the asset in bytes
        /// </summary>
        public string FileSize
        {
            get { return _fileSize; }
            set { _fileSize = value; }
        }

        private string _fileType = "";
        /// <summary>
        ///     filetype short(CDP, TGP)
        /// </summary>

    public string FileType
        {
            get { return _fileType; }
            set { _fileType = value; }
        }
        private string _createdBy = "";
        /// <summary>

/// author or creator of the asset
/// </summary>

    public string CreatedBy
        {
            get { return _createdBy; }
            set { _createdBy = value; }
        }
        private string _date = "";
        /// <summary>

/// the date the asset was uploaded
/// </summary>

    public string Date
        {
            get { return _date; }
            set { _date = value; }
        }

        private string _version = "";
        /// <summary>
        ///     version number
        /// </summary>
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        private string _kuid = "";
        /// <summary>
        ///     kuid of this asset
        /// </summary>
        public string Kuid
        {
            get { return _kuid; }
            set { _kuid = value; }
        }

        private string _description = "";
        /// <summary>
        ///     more info about this asset
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// The screenshot itself; it is null until an image has been set, and the control shows an
        /// empty picture box then.
        /// </summary>
        private Image _image = null;
        /// <summary>
        ///     screenshot of asset if it has
        /// </summary>
        public Image Image
        {
            get { return _image; }
            set { _image = value; }
        }

        /// <summary>
        /// Source address of the screenshot, kept separately from the loaded Image.
        /// </summary>
        private string _linkToImage = "";
        /// <summary>
        ///     link to the screenshot on the servers
        /// </summary>
        public string LinkToImage
        {
            get { return _linkToImage; }
            set { _linkToImage = value; }
        }

        /// <summary>
        /// Expected format x/x/x/x/, including the trailing slash.
        /// </summary>
        private string _packID = "";
        /// <summary>

/// ID of the asset in database, format: x/x/x/x/
/// </summary>

    public string PackID
        {
            get { return _packID; }
            set { _packID = value; }
        }

        /// <summary>
        /// Null until a location is assigned.
        /// </summary>
        private FTPLocation _ftpLocation = null;
        /// <summary>
        ///     ftp location of the asset
        /// </summary>
        public FTPLocation FTPLocation
        {
            get { return _ftpLocation; }
            set { _ftpLocation = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Lists and combo boxes that hold assets display them by Name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        #endregion
    }

}
