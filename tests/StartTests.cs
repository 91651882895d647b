/*
 * Resets saved files, opens the main window and checks on the UI thread that it lists the home
 * page's eight assets in order, links the first to its download page and shows the home address.
 */
using System.Windows.Forms;
using Xunit;

namespace TrainzDownloaderPro.Tests
{
	public class StartTests
	{
		[Fact]
		public void TheMainWindowListsTheHomePageAssets()
		{
			Ui.Run(delegate
			{
				Ui.Fresh(true);
				BrowserForm form = Ui.StartProgram();
				ListBox list = Ui.Field<ListBox>(form, "_assetListBox");
				Assert.Equal(new object[] { "Country Station", "Station Platform", "Platform Lamp", "Park Bench", "Grass Texture", "Whistle Sound", "Horn Sound", "Goods Wagon" }, Ui.Names(list).ToArray());
				Assert.Equal("http://www.auran.com/TRS2004/DLS_downloadasset.php?DownloadID=34959", ((Asset)list.Items[0]).LinkToDLS);
				Assert.Equal(Settings.DOWNLOADSTATION_HOME, Ui.Field<TextBox>(form, "txtAddress").Text);
			});
		}
	}
}
