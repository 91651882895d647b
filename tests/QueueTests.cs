using System.Collections;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace TrainzDownloaderPro.Tests
{
	public class QueueTests
	{
		static ArrayList Sorted(params string[] items)
		{
			ArrayList list = new ArrayList(items);
			list.Sort();
			return list;
		}

		[Fact]
		public void TheDependencyCheckShowsEachStatusAndQueuesOnlyWhatMustBeDownloaded()
		{
			Ui.Run(delegate
			{
				Ui.Fresh(true);
				File.WriteAllText(Path.Combine(Application.StartupPath, "internalcontent.txt"), "<KUID:1:100> Grass Texture\r\n");
				Directory.CreateDirectory(Ui.Downloaded("older"));
				File.Copy(Ui.Package("kuid_45324_1005.zip"), Ui.Downloaded(Path.Combine("older", "kuid_45324_1005.zip")));
				BrowserForm form = Ui.StartProgram();
				ArrayList shown = new ArrayList();
				Ui.WhenShown("DependenciesForm", delegate (Form f)
				{
					shown.AddRange(Ui.Names(Ui.Field<ListBox>(f, "assetListBox")));
					Ui.ClickButton(f, "_cancelButton");
				});
				Ui.AddToQueue(form, "Country Station");
				Assert.True(Ui.Answered);
				shown.Sort();
				Assert.Equal(Sorted("To download: Country Station", "To download: Station Platform", "In downloads folder: Platform Lamp",
					"In Trainz install: Park Bench", "Built-in content: Grass Texture").ToArray(), shown.ToArray());
				Assert.Empty(Ui.Queue(form));

				Ui.WhenShown("DependenciesForm", delegate (Form f) { Ui.ClickButton(f, "AddToQueueButton"); });
				Ui.AddToQueue(form, "Country Station");
				Assert.Equal(new object[] { "Country Station", "Station Platform" }, Ui.Names(Ui.Field<ListBox>(Ui.Field<QueueControl>(form, "_queueControl"), "assetListBox")).ToArray());
				Assert.Equal("dlsuser", ((Asset)Ui.Queue(form)[1]).FTPLocation.User);
				Assert.Equal(2, FileHelper.LoadQueue().Count);
			});
		}

		[Fact]
		public void WithoutTheCheckTheSelectedAssetsJoinTheQueue()
		{
			Ui.Run(delegate
			{
				Ui.Fresh(true).CheckForDependencies = false;
				BrowserForm form = Ui.StartProgram();
				Ui.Select(form, "Platform Lamp");
				ListBox list = Ui.Field<ListBox>(form, "_assetListBox");
				list.SetSelected(Ui.Names(list).IndexOf("Goods Wagon"), true);
				Ui.ClickButton(form, "AddToQueueButton");
				ArrayList queue = Ui.Queue(form);
				Assert.Equal(new object[] { "Platform Lamp", "Goods Wagon" }, new object[] { ((Asset)queue[0]).Name, ((Asset)queue[1]).Name });
				Assert.Equal("/trs2004/kuid_45324_3001.zip", ((Asset)queue[1]).FTPLocation.FileName);
			});
		}

		[Fact]
		public void GetPackShowsThePackContentsFilteredAndQueuesThem()
		{
			Ui.Run(delegate
			{
				Ui.Fresh(true);
				File.Copy(Ui.Package("kuid_45324_2002.zip"), Ui.Downloaded("kuid_45324_2002.zip"));
				BrowserForm form = Ui.StartProgram();
				ArrayList shown = new ArrayList();
				Ui.WhenShown("DependenciesForm", delegate (Form f)
				{
					shown.AddRange(Ui.Names(Ui.Field<ListBox>(f, "assetListBox")));
					Assert.Equal("Pack contents", f.Text);
					Ui.ClickButton(f, "AddToQueueButton");
				});
				Ui.Select(form, "Horn Sound");
				Ui.ClickButton(form, "GetPackButton");
				Assert.True(Ui.Answered);
				Assert.Equal(Sorted("In downloads folder: Horn Sound", "To download: Whistle Sound").ToArray(), shown.ToArray());
				Assert.Equal("Whistle Sound", ((Asset)Ui.Queue(form)[0]).Name);
				Assert.Single(Ui.Queue(form));
			});
		}

		[Fact]
		public void TheQueueFetchesItsHeadByFtpIntoTheDownloadsFolderAndGoesOn()
		{
			Ui.Run(delegate
			{
				Ui.Fresh(true).CheckForDependencies = false;
				BrowserForm form = Ui.StartProgram();
				QueueControl queue = Ui.Field<QueueControl>(form, "_queueControl");
				ArrayList status = ArrayList.Synchronized(new ArrayList());
				Thread ui = Thread.CurrentThread;
				bool offThread = false;
				Ui.Field<Label>(queue, "lblStatus").TextChanged += delegate (object s, System.EventArgs e) { status.Add(((Label)s).Text); offThread |= Thread.CurrentThread != ui; };
				Ui.Field<Button>(queue, "RemoveAllButton").EnabledChanged += delegate { offThread |= Thread.CurrentThread != ui; };
				Ui.Toolbar(form, "browserToolBar", "cmdToggleDownloadQueue");
				Assert.True(queue.Visible);
				Ui.AddToQueue(form, "Country Station");
				Ui.AddToQueue(form, "Goods Wagon");
				Ui.WaitFor(delegate { return Ui.Queue(form).Count == 0 && File.Exists(Ui.Downloaded("kuid_45324_3001.zip")); }, 40);

				Assert.Equal(File.ReadAllBytes(Ui.Package("kuid_45324_1003.zip")), File.ReadAllBytes(Ui.Downloaded("kuid_45324_1003.zip")));
				Assert.Equal(File.ReadAllBytes(Ui.Package("kuid_45324_3001.zip")), File.ReadAllBytes(Ui.Downloaded("kuid_45324_3001.zip")));
				Assert.Equal("3", Ui.Field<Label>(queue, "lblFileSizeKb").Text);
				Assert.Equal("3", Ui.Field<Label>(queue, "lblProgressKB").Text);
				Assert.Contains("Logged in to 127.0.0.1", status.ToArray());
				Assert.Contains("Downloading /trs2004/kuid_45324_1003.zip from 127.0.0.1", status.ToArray());
				Assert.Contains("Downloading /trs2004/kuid_45324_3001.zip from 127.0.0.1", status.ToArray());
				Assert.Empty(FileHelper.LoadQueue());
				Assert.False(offThread);
			});
		}

		/// <summary>The program with the dependency check off and a password the FTP server refuses.</summary>
		static BrowserForm StartWithARefusedLogin()
		{
			Settings settings = Ui.Fresh(true);
			settings.CheckForDependencies = false;
			settings.FTPPassword = "wrong";
			return Ui.StartProgram();
		}

		[Fact]
		public void RemoveAsksBeforeDroppingTheAssetBeingDownloadedAndRemoveAllKeepsIt()
		{
			Ui.Run(delegate
			{
				BrowserForm form = StartWithARefusedLogin();
				QueueControl queue = Ui.Field<QueueControl>(form, "_queueControl");
				// The next try may start in the same pump as a failure is shown, so every status is watched.
				bool failed = false;
				Ui.Field<Label>(queue, "lblStatus").TextChanged += delegate (object s, System.EventArgs e) { failed |= ((Label)s).Text.StartsWith("Download failed:"); };
				Ui.Toolbar(form, "browserToolBar", "cmdToggleDownloadQueue");
				Ui.AddToQueue(form, "Platform Lamp");
				Ui.AddToQueue(form, "Park Bench");
				Ui.AddToQueue(form, "Horn Sound");
				Ui.WaitFor(delegate { return Ui.Field<Asset>(queue, "_currentDownloading") != null; });
				Ui.WaitFor(delegate { return failed; });

				ListBox list = Ui.Field<ListBox>(queue, "assetListBox");
				list.SetSelected(0, true);
				ArrayList asked = new ArrayList();
				Ui.AnswerMessage("No", asked);
				Ui.ClickButton(queue, "RemoveButton");
				Assert.Equal(new object[] { Language.getInstance().GetLang(24) }, asked.ToArray());
				Assert.Equal(3, Ui.Queue(form).Count);

				list.SetSelected(0, true);
				Ui.AnswerMessage("Yes", asked);
				Ui.ClickButton(queue, "RemoveButton");
				Assert.Equal(new object[] { "Park Bench", "Horn Sound" }, Ui.Names(list).ToArray());

				Ui.WaitFor(delegate { return Ui.Field<Asset>(queue, "_currentDownloading") == Ui.Queue(form)[0]; });
				Ui.ClickButton(queue, "RemoveAllButton");
				Assert.Equal(new object[] { "Park Bench" }, Ui.Names(list).ToArray());
				Assert.Single(FileHelper.LoadQueue());
			});
		}

		[Fact]
		public void TheQueueSurvivesARestartAndANewLoginReachesEveryQueuedAsset()
		{
			Ui.Run(delegate
			{
				BrowserForm form = StartWithARefusedLogin();
				Ui.AddToQueue(form, "Platform Lamp");
				Ui.AddToQueue(form, "Whistle Sound");
				form.Close();

				form = Ui.StartProgram();
				// The queue stays hidden: its controls are still changed on the UI thread only.
				Thread ui = Thread.CurrentThread;
				bool offThread = false;
				Ui.Field<Label>(Ui.Field<QueueControl>(form, "_queueControl"), "lblStatus").TextChanged += delegate { offThread |= Thread.CurrentThread != ui; };
				Assert.Equal(new object[] { "Platform Lamp", "Whistle Sound" }, Ui.Names(Ui.Field<ListBox>(Ui.Field<QueueControl>(form, "_queueControl"), "assetListBox")).ToArray());
				Ui.WhenShown("SettingsForm", delegate (Form f)
				{
					Ui.ClickButton(f, "ChangePlanetAuranPassword");
					Ui.ClickButton(f, "cmdOk");
				});
				Ui.Field<MenuItem>(form, "mnuSettings").PerformClick();
				Assert.Equal("dlspass", Settings.getInstance().FTPPassword);
				foreach(Asset a in Ui.Queue(form))
					Assert.Equal("dlspass", a.FTPLocation.Password);
				Ui.WaitFor(delegate { return Ui.Queue(form).Count == 0 && File.Exists(Ui.Downloaded("kuid_45324_2001.zip")); }, 40);
				Assert.True(File.Exists(Ui.Downloaded("kuid_45324_1005.zip")));
				Assert.False(offThread);
			});
		}
	}
}
