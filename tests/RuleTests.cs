using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace TrainzDownloaderPro.Tests
{
	public class RuleTests
	{
		[Fact]
		public void ALogLineGivesTheKuidAndTypeOfAMissingAsset()
		{
			ProblemAsset missing = new ProblemAsset("session_run &#60;missing and required consist asset (&#60;kuid:400044:1020&#62;) was not found&#62;");
			Assert.True(missing.isMissing);
			Assert.Equal("400044:1020", missing.Kuid);
			Assert.Equal("consist", missing.Type);
			Assert.Equal("session_run missing and required consist asset (kuid:400044:1020) was not found", missing.Problem);
			ProblemAsset faulty = new ProblemAsset("map_country &#60;faulty texture in asset (&#60;kuid:45324:1006&#62;)&#62;");
			Assert.False(faulty.isMissing);
			Assert.Equal("45324:1006", faulty.Kuid);
			Assert.Null(new ProblemAsset("missing texture").Kuid);

			Ui.Fresh(true);
			Assert.Equal(2, FileHelper.AnalyzeLogFile().Count);
			Settings.getInstance().TrainzFolder = Path.GetTempPath();
			Assert.Empty(FileHelper.AnalyzeLogFile());
		}

		[Fact]
		public void ALanguageFileKeepsCommasSkipsBadLinesAndFallsBackToEnglish()
		{
			string file = Path.Combine(Application.StartupPath, "Probe.lng");
			File.WriteAllText(file, "/ a comment\r\n12,Size, in KB\r\n,no number\r\nx,not a number\r\n500,out of range\r\n\r\n13,Downloads\r\n");
			try
			{
				Ui.Fresh(true).LanguageFileName = "Probe";
				Language words = Language.getInstance();
				Assert.Equal("Size, in KB", words.GetLang(12));
				Assert.Equal("Downloads", words.GetLang(13));
				Assert.Equal("File size:", words.GetLang(11));
				Assert.Equal("Language? nr= 27", words.GetLang(27));
				ArrayList names = Language.GetAvailableLanguages();
				names.Sort();
				Assert.Equal(new object[] { "English", "Probe" }, names.ToArray());
			}
			finally
			{
				File.Delete(file);
				Ui.Fresh(true);
			}
		}

		[Fact]
		public void TheCacheKeysByLinkOrKuidMovesAReviewedAssetLastAndKeeps301()
		{
			Ui.Fresh(true);
			AssetCache cache = AssetCache.getInstance();
			Asset noLink = new Asset();
			noLink.Kuid = "kuid:1:100";
			cache.AddAssetToCache(noLink);
			Assert.Equal("kuid:1:100", noLink.LinkToDLS);
			Assert.Same(noLink, cache.GetAssetFromCache("kuid:1:100"));
			for(int i = 0; i < 301; i++)
			{
				Asset a = new Asset();
				a.LinkToDLS = "link" + i;
				cache.AddAssetToCache(a);
				if(i == 0)
					cache.AddAssetToCache(noLink);
			}
			ArrayList saved = FileHelper.LoadAssetCache();
			Assert.Equal(301, saved.Count);
			Assert.Null(cache.GetAssetFromCache("link0"));
			Assert.Same(noLink, cache.GetAssetFromCache("kuid:1:100"));
			Assert.Equal("link300", ((Asset)saved[300]).LinkToDLS);
		}

		[Fact]
		public void SavedSettingsAreLoadedAgainOnTheNextStart()
		{
			Settings settings = Ui.Fresh(false);
			settings.FTPServer = "127.0.0.1";
			settings.FTPUser = "dlsuser";
			settings.FTPPassword = "dlspass";
			settings.DoubleClick = true;
			settings.CheckForDependencies = false;
			settings.LanguageFileName = "English";
			settings.Save();
			FieldInfo instance = typeof(Settings).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
			instance.SetValue(null, null);
			Settings loaded = Settings.getInstance();
			Assert.NotSame(settings, loaded);
			Assert.Equal(new object[] { "127.0.0.1", "dlsuser", "dlspass", true, false, Ui.GameFolder, Ui.Downloads, "English" },
				new object[] { loaded.FTPServer, loaded.FTPUser, loaded.FTPPassword, loaded.DoubleClick, loaded.CheckForDependencies, loaded.TrainzFolder, loaded.DownloadFolder, loaded.LanguageFileName });
			File.Delete(Path.Combine(Application.StartupPath, "settings.bin"));
			instance.SetValue(null, null);
			Assert.True(Settings.getInstance().CheckForDependencies);
			Assert.Equal("", Settings.getInstance().FTPUser);
		}
	}
}
