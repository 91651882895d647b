/*
 * Drives the program's tools on one UI thread. Each test first resets saved files and singletons
 * through Ui.Fresh, and four of the five tests build the main window with Ui.StartProgram. Dialogs
 * are answered by handlers queued with Ui.WhenShown before the click that opens them, and message
 * box texts are gathered into lists for later checks. Shell scripts written into the downloads
 * folder or a temporary bin folder append to files each time they run, so assertions read those
 * files. The last test instead calls Workflow.Main on its own STA thread and ends it through File
 * > Exit.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace TrainzDownloaderPro.Tests
{
	public class ToolsTests
	{
		/// <summary>
		/// Waits for chmod to finish so the script can run as soon as this returns; it needs a
		/// chmod command on PATH.
		/// </summary>
		static void Executable(string path, string script)
		{
			File.WriteAllText(path, script);
			Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
		}

		/// <summary>
		/// The batch dialog's handler is queued before Install All is clicked, so the 50 ms answer
		/// timer finds it once the dialog shows; inside it, the message box handler is queued
		/// before InstallButton is clicked for the same reason. WaitFor then pumps messages until
		/// both handlers have run, which is when Ui.Answered turns true.
		/// </summary>
		static void BatchInstall(QueueControl queue, string option, ArrayList messages)
		{
			Ui.WhenShown("BatchInstallForm", delegate (Form f)
			{
				Ui.Field<RadioButton>(f, option).Checked = true;
				Ui.AnswerMessage("OK", messages);
				Ui.ClickButton(f, "InstallButton");
			});
			Ui.ClickButton(queue, "InstallAllButton");
			Ui.WaitFor(delegate { return Ui.Answered; });
		}

		[Fact]
		public void BatchInstallOpensEachNewPackageOnceAndAllOnRequest()
		{
			Ui.Run(delegate
			{
				Ui.Fresh(true);
				// The record sits in the downloads folder, which Ui.Fresh empties, so each run
				// starts with no lines.
				string record = Ui.Downloaded("installed.log");
				// Stand-ins for installable packages: each records its own install.
				foreach(string name in new string[] { "kuid_45324_1003.cdp", "kuid_45324_3001.cdp" })
					Executable(Ui.Downloaded(name), "#!/bin/sh\necho \"$0\" >> \"" + record + "\"\n");
				BrowserForm form = Ui.StartProgram();
				QueueControl queue = Ui.Field<QueueControl>(form, "_queueControl");
				Ui.Toolbar(form, "browserToolBar", "cmdToggleDownloadQueue");
				ArrayList messages = new ArrayList();

				// The first uninstalled-only run executes both packages once, giving two record
				// lines and two entries in the installed list.
				BatchInstall(queue, "rbUninstalled", messages);
				Assert.Equal(2, File.ReadAllLines(record).Length);
				Assert.Equal(2, FileHelper.LoadInstalledCDPs().Count);
				BatchInstall(queue, "rbUninstalled", messages);
				// A second uninstalled-only run finds both listed and executes nothing, so the
				// record stays at two lines; its message is GetLang(43) instead of an install
				// count.
				Assert.Equal(2, File.ReadAllLines(record).Length);
				BatchInstall(queue, "rbAll", messages);
				Assert.Equal(new object[] { "Installed 2 files.", Language.getInstance().GetLang(43), "Installed 2 files." }, messages.ToArray());
				ArrayList installed = new ArrayList(File.ReadAllLines(record));
				// Sorting removes any dependence on the order the packages were run: with rbAll
				// each path appears twice, while the installed list stays at two entries instead
				// of four.
				installed.Sort();
				Assert.Equal(new object[] { Ui.Downloaded("kuid_45324_1003.cdp"), Ui.Downloaded("kuid_45324_1003.cdp"), Ui.Downloaded("kuid_45324_3001.cdp"), Ui.Downloaded("kuid_45324_3001.cdp") }, installed.ToArray());
				Assert.Equal(2, FileHelper.LoadInstalledCDPs().Count);
			});
		}

		[Fact]
		public void TheLogAnalysisListsTheMissingAssetsAndSearchesTheSiteForThem()
		{
			Ui.Run(delegate
			{
				Ui.Fresh(true);
				BrowserForm form = Ui.StartProgram();
				MenuItem analyze = Ui.Field<MenuItem>(form, "mnuAnalyzeLog");
				TextBox address = Ui.Field<TextBox>(form, "txtAddress");
				// The first analysis is cancelled. After pumping 300 ms, the address must still be
				// home and all eight assets listed, so cancel must start no search.
				Ui.WhenShown("ProblemAssetsForm", delegate (Form f) { Ui.ClickButton(f, "_cancelButton"); });
				analyze.PerformClick();
				Ui.Pump(300);
				Assert.Equal(Settings.DOWNLOADSTATION_HOME, address.Text);
				Assert.Equal(8, Ui.Field<ListBox>(form, "_assetListBox").Items.Count);

				ArrayList missing = new ArrayList();
				string example = null;
				// The nested handler is queued while this one runs, before cmdInfo opens the
				// example dialog; the timer can still answer it because each handler is posted,
				// not run inside the tick.
				Ui.WhenShown("ProblemAssetsForm", delegate (Form f)
				{
					missing.AddRange(Ui.Names(Ui.Field<ListBox>(f, "assetListBox")));
					Ui.WhenShown("ProblemAssetsTOExample", delegate (Form e)
					{
						example = e.Text;
						Ui.ClickButton(e, "cmdOk");
					});
					Ui.ClickButton(f, "cmdInfo");
					Ui.ClickButton(f, "OkButton");
				});
				// The second analysis is confirmed with OkButton, and Ui.Load waits for
				// DocumentComplete because the search loads a new page into the main window.
				Ui.Load(form, delegate { analyze.PerformClick(); });
				Assert.Equal(new object[] { "consist  kuid:45324:3001", "scenery  kuid:45324:1003" }, missing.ToArray());
				Assert.Equal("Example", example);
				// The two missing kuids keep their inner colons and are joined by an encoded space
				// in the search address.
				Assert.EndsWith("&SearchCriteria=45324:3001%2045324:1003", address.Text);
				Assert.Equal(new object[] { "Country Station", "Goods Wagon" }, Ui.Names(Ui.Field<ListBox>(form, "_assetListBox")).ToArray());
			});
		}

		[Fact]
		public void SettingsLoadEveryControlSaveOnOkKeepAllOnCancelAndSwitchTheLanguage()
		{
			// A second language file beside the exe gives the combo box a Deutsch entry. It holds
			// only ids 1, 73 and 74, and the check on id 2 expects Help.
			string other = Path.Combine(Application.StartupPath, "Deutsch.lng");
			File.WriteAllText(other, "1,Einstellungen\r\n73,Sprache\r\n74,Die neue Sprache ist geladen.\r\n");
			try
			{
				Ui.Run(delegate
				{
					Settings settings = Ui.Fresh(true);
					BrowserForm form = Ui.StartProgram();
					MenuItem menu = Ui.Field<MenuItem>(form, "mnuSettings");
					ArrayList languages = new ArrayList();
					Ui.WhenShown("SettingsForm", delegate (Form f)
					{
						Assert.Equal(Ui.GameFolder, Ui.Field<Label>(f, "txtTrainzFolder").Text);
						Assert.Equal(Ui.Downloads, Ui.Field<Label>(f, "txtDownloadsFolder").Text);
						Assert.True(Ui.Field<CheckBox>(f, "chkDependencies").Checked);
						Assert.True(Ui.Field<RadioButton>(f, "rbSingleClick").Checked);
						ComboBox language = Ui.Field<ComboBox>(f, "cmbLanguage");
						Assert.Equal("English", language.Text);
						languages.AddRange(language.Items);
						Ui.Field<RadioButton>(f, "rbDoubleClick").Checked = true;
						Ui.Field<CheckBox>(f, "chkDependencies").Checked = false;
						language.Text = "Deutsch";
						// Cancelling after changing every control must leave both the live
						// settings object and the saved file unchanged.
						Ui.ClickButton(f, "cmdCancel");
					});
					menu.PerformClick();
					languages.Sort();
					Assert.Equal(new object[] { "Deutsch", "English" }, languages.ToArray());
					Assert.False(settings.DoubleClick);
					Assert.True(settings.CheckForDependencies);
					Assert.Equal("English", FileHelper.LoadSettings().LanguageFileName);

					ArrayList told = new ArrayList();
					Ui.WhenShown("SettingsForm", delegate (Form f)
					{
						Ui.Field<RadioButton>(f, "rbDoubleClick").Checked = true;
						Ui.Field<CheckBox>(f, "chkDependencies").Checked = false;
						// The folder label is written directly, bypassing any folder picker.
						Ui.Field<Label>(f, "txtDownloadsFolder").Text = Path.GetTempPath();
						Ui.Field<ComboBox>(f, "cmbLanguage").Text = "Deutsch";
						Ui.AnswerMessage("OK", told);
						Ui.ClickButton(f, "cmdOk");
					});
					menu.PerformClick();
					Settings saved = FileHelper.LoadSettings();
					Assert.True(saved.DoubleClick);
					Assert.False(saved.CheckForDependencies);
					Assert.Equal(Path.GetTempPath(), saved.DownloadFolder);
					Assert.Equal("Deutsch", saved.LanguageFileName);
					// OK with a new language shows one message, taken from id 74 of the newly
					// loaded file, and switches id 1 to its text.
					Assert.Equal(new object[] { "Die neue Sprache ist geladen." }, told.ToArray());
					Assert.Equal("Einstellungen", Language.getInstance().GetLang(1));
					Assert.Equal("Help", Language.getInstance().GetLang(2));

					string page = null;
					Ui.WhenShown("SettingsForm", delegate (Form f)
					{
						// On the third opening, the game folder group is disabled. The search
						// settings browser is awaited until it has a document, whose HTML must
						// list display as Detailed.
						Assert.False(Ui.Field<GroupBox>(f, "trainzFolderGroupBox").Enabled);
						Ui.WhenShown("PlanetAuranSearchSettingsForm", delegate (Form p)
						{
							AxSHDocVw.AxWebBrowser browser = Ui.Field<AxSHDocVw.AxWebBrowser>(p, "_browser");
							Ui.WaitFor(delegate { return browser.Document != null; });
							page = ((mshtml.HTMLDocument)browser.Document).documentElement.outerHTML;
							p.Close();
						});
						Ui.ClickButton(f, "ChangeSearchSettingsButton");
						Ui.ClickButton(f, "cmdCancel");
					});
					menu.PerformClick();
					Assert.Contains("<TD>display</TD><TD>Detailed</TD>", page);
				});
			}
			finally
			{
				// Runs even when an assertion fails, removing the language file and saving fresh
				// settings so later tests start without Deutsch.
				File.Delete(other);
				Ui.Fresh(true);
			}
		}

		[Fact]
		public void AboutShowsTheVersionAndHandsTheLinkToTheDesktopsOpener()
		{
			// A stand-in for the desktop's opener that records what it is given.
			string bin = Path.Combine(Path.GetTempPath(), "tdp-tests-bin");
			Directory.CreateDirectory(bin);
			string opened = Path.Combine(bin, "opened");
			File.Delete(opened);
			Executable(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" > \"" + opened + "\"\n");
			string path = Environment.GetEnvironmentVariable("PATH");
			// Prepending the folder makes this script the first xdg-open found; the finally block
			// restores PATH even if the test fails.
			Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
			try
			{
				Ui.Run(delegate
				{
					Ui.Fresh(true);
					BrowserForm form = Ui.StartProgram();
					string version = null;
					Ui.WhenShown("AboutForm", delegate (Form a)
					{
						version = Ui.Field<Label>(a, "lblVersion").Text;
						LinkLabel link = Ui.Field<LinkLabel>(a, "linkLabelObneLia");
						// The handler is called by reflection with the label's first link, as a
						// click would raise it.
						Ui.Call(a, "linkLabelObneLia_LinkClicked", link, new LinkLabelLinkClickedEventArgs(link.Links[0]));
						Ui.ClickButton(a, "cmdOk");
					});
					Ui.Field<MenuItem>(form, "mnuAbout").PerformClick();
					Assert.Equal("Version: 1.0 build 0.0", version);
					// The opener runs as a separate process, so the test waits until the file has
					// content; echo adds the trailing newline that is compared.
					Ui.WaitFor(delegate { return File.Exists(opened) && File.ReadAllText(opened).Length > 0; });
					Assert.Equal("http://www.obnelia.example/trainz\n", File.ReadAllText(opened));
				});
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", path);
			}
		}

		[Fact]
		public void ExitEndsTheProgramStartedByItsMain()
		{
			// Ui.Run here only resets files and singletons on the shared UI thread; Main then runs
			// on a separate STA thread with its own message loop.
			Ui.Run(delegate { Ui.Fresh(true); });
			Thread main = new Thread(delegate () { typeof(Workflow).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null); });
			main.SetApartmentState(ApartmentState.STA);
			main.Start();
			FieldInfo started = typeof(Workflow).GetField("_mainBrowser", BindingFlags.NonPublic | BindingFlags.Static);
			BrowserForm form = null;
			// Polls every 50 ms, up to 400 times (about 20 s), until Main has stored its window,
			// created its handle and listed assets.
			for(int i = 0; i < 400 && (form == null || !form.IsHandleCreated || Ui.Field<ListBox>(form, "_assetListBox").Items.Count == 0); i++)
			{
				Thread.Sleep(50);
				form = (BrowserForm)started.GetValue(null);
			}
			// Exit is clicked through Invoke because the form belongs to Main's thread. Join
			// succeeding within 20 s shows Main returned.
			form.Invoke((MethodInvoker)delegate { Ui.Field<MenuItem>(form, "mnuExit").PerformClick(); });
			Assert.True(main.Join(TimeSpan.FromSeconds(20)));
			Assert.True(form.IsDisposed);
		}
	}
}
