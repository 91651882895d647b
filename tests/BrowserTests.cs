using System.Collections;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace TrainzDownloaderPro.Tests
{
	public class BrowserTests
	{
		const string Search = "http://www.auran.com/TRS2004/DLS.php?textsearchID=1&SearchCriteria=45324:1003%2045324:3001";

		[Fact]
		public void AFirstStartFetchesAndSavesTheFtpLogin()
		{
			Ui.Run(delegate
			{
				Ui.Fresh(false);
				Ui.StartProgram();
				Ui.WaitFor(delegate { return Settings.getInstance().FTPUser != ""; });
				Settings saved = FileHelper.LoadSettings();
				Assert.Equal("127.0.0.1", saved.FTPServer);
				Assert.Equal("dlsuser", saved.FTPUser);
				Assert.Equal("dlspass", saved.FTPPassword);
			});
		}

		[Fact]
		public void TheAddressBoxTheToolbarAndTheAssetListFollowEachOther()
		{
			Ui.Run(delegate
			{
				Ui.Fresh(true);
				BrowserForm form = Ui.StartProgram();
				ListBox list = Ui.Field<ListBox>(form, "_assetListBox");
				TextBox address = Ui.Field<TextBox>(form, "txtAddress");

				address.Text = Search;
				Ui.Load(form, delegate { Ui.Call(form, "txtAddress_KeyPress", address, new KeyPressEventArgs('\r')); });
				Assert.Equal(new object[] { "Country Station", "Goods Wagon" }, Ui.Names(list).ToArray());
				Assert.Equal("kuid:45324:3001", ((Asset)list.Items[1]).Kuid);
				Assert.Equal("/trs2004/kuid_45324_3001.zip", ((Asset)list.Items[1]).FTPLocation.FileName);

				Ui.Load(form, delegate { Ui.Toolbar(form, "browserToolBar", "cmdBack"); });
				Assert.Equal(8, list.Items.Count);
				Assert.Equal(Settings.DOWNLOADSTATION_HOME, address.Text);
				Ui.Load(form, delegate { Ui.Toolbar(form, "browserToolBar", "cmdForward"); });
				Assert.Equal(Search, address.Text);
				Assert.Equal(2, list.Items.Count);

				address.Text = "http://www.auran.com/TRS2004/DLS.php?SearchCriteria=kuid:45324:2001";
				Ui.Load(form, delegate { Ui.Toolbar(form, "goToolBar", "cmdGo"); });
				Assert.Equal(new object[] { "Whistle Sound" }, Ui.Names(list).ToArray());
				list.Items.Clear();
				Ui.Load(form, delegate { Ui.Toolbar(form, "browserToolBar", "cmdRefresh"); });
				Assert.Equal(new object[] { "Whistle Sound" }, Ui.Names(list).ToArray());

				Ui.Load(form, delegate { Ui.Toolbar(form, "browserToolBar", "cmdHome"); });
				Assert.Equal(8, list.Items.Count);
				Assert.Equal(Settings.DOWNLOADSTATION_HOME, address.Text);

				form.SurfTo(Search);
				Ui.Toolbar(form, "browserToolBar", "cmdStop");
				Ui.Pump(500);
				Assert.Equal(8, list.Items.Count);
			});
		}

		[Fact]
		public void SelectingAnAssetShowsAndCachesItsDetails()
		{
			Ui.Run(delegate
			{
				Ui.Fresh(true);
				BrowserForm form = Ui.StartProgram();
				AssetControl details = Ui.Field<AssetControl>(form, "_assetControl");
				bool offThread = false;
				details.Invalidated += delegate { offThread |= details.InvokeRequired; };
				Asset asset = Ui.Select(form, "Whistle Sound");
				Ui.WaitFor(delegate { return Ui.Field<PictureBox>(details, "image").Image != null; });

				Assert.Same(asset, details.Asset);
				ArrayList shown = new ArrayList();
				foreach(Label l in Ui.Field<Label[]>(details, "_des"))
					shown.Add(l.Text);
				Assert.Equal(new object[] { "1 KB", "CDP", "430", "soundsmith", "2005-05-02", "2.0", "kuid:45324:2001" }, shown.ToArray());
				Assert.Equal("Whistle Sound", Ui.Field<Label>(details, "txtName").Text);
				Assert.Equal("A steam whistle.", Ui.Field<TextBox>(details, "txtDescription").Text);
				Assert.Equal("Sound", asset.Type);
				Assert.Equal("http://www.auran.com/images/trs2004/thumb_34970.jpg", asset.LinkToImage);
				Assert.True(Ui.Field<Button>(form, "GetPackButton").Enabled);
				Assert.True(Ui.Field<Button>(form, "AddToQueueButton").Enabled);

				Asset other = Ui.Select(form, "Country Station");
				Assert.False(Ui.Field<Button>(form, "GetPackButton").Enabled);
				Assert.Equal("kuid:45324:1003", details.Asset.Kuid);
				Ui.WaitFor(delegate { return other.Image != null; });
				Ui.Pump(200);
				Assert.False(offThread);
				ArrayList cached = new ArrayList();
				foreach(Asset a in FileHelper.LoadAssetCache())
					cached.Add(a.LinkToDLS);
				Assert.Equal(new object[] { asset.LinkToDLS, other.LinkToDLS }, cached.ToArray());
			});
		}

		[Fact]
		public void WithDoubleClickChosenOnlyADoubleClickFetchesTheDetails()
		{
			Ui.Run(delegate
			{
				Ui.Fresh(true).DoubleClick = true;
				BrowserForm form = Ui.StartProgram();
				Asset asset = Ui.Select(form, "Horn Sound");
				Ui.Pump(300);
				Assert.Null(asset.FTPLocation);
				Assert.Equal("", asset.Kuid);
				Assert.False(File.Exists(Path.Combine(Application.StartupPath, "assetcache.bin")));

				Ui.Call(form, "_assetListBox_DoubleClick", Ui.Field<ListBox>(form, "_assetListBox"), System.EventArgs.Empty);
				Assert.Equal("kuid:45324:2002", Ui.Field<AssetControl>(form, "_assetControl").Asset.Kuid);
				Assert.Equal("/trs2004/kuid_45324_2002.zip", asset.FTPLocation.FileName);
				// Its page shows no version: the field stays empty.
				Assert.Equal("", asset.Version);
				Ui.WaitFor(delegate { return asset.Image != null; });

				Ui.Field<ListBox>(form, "_assetListBox").ClearSelected();
				Ui.Call(form, "_assetListBox_DoubleClick", Ui.Field<ListBox>(form, "_assetListBox"), System.EventArgs.Empty);
				Assert.Null(Ui.Field<AssetControl>(form, "_assetControl").Asset);
			});
		}
	}
}
