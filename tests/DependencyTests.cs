using System.Collections;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace TrainzDownloaderPro.Tests
{
	public class DependencyTests
	{
		const string Found = "<PRE>\r\nkuid:45324:1004 { ftp://dlsuser:dlspass@127.0.0.1/trs2004/kuid_45324_1004.zip asset-name \"Station Platform\" }\r\n"
			+ "kuid:45324:1006 { ftp://dlsuser:dlspass@127.0.0.1/trs2004/kuid_45324_1006.zip }\r\n"
			+ "kuid:45324:1004 { ftp://dlsuser:dlspass@127.0.0.1/trs2004/kuid_45324_1004.zip asset-name \"Station Platform\" }\r\n"
			+ "kuid:1:100 { ftp://dlsuser:dlspass@127.0.0.1/trs2004/kuid_1_100.zip asset-name \"Grass Texture\" }\r\n</PRE>";

		[Fact]
		public void EachFtpLineOfASearchBecomesADependencyNamedByItsTagOrFile()
		{
			ArrayList found = ParserHelper.ParseDependencies(Found);
			Assert.Equal(4, found.Count);
			DependencyAsset named = (DependencyAsset)found[0];
			Assert.Equal("Station Platform", named.Asset.Name);
			Assert.Equal("/trs2004/kuid_45324_1004.zip", named.Asset.FTPLocation.FileName);
			Assert.Equal("dlspass", named.Asset.FTPLocation.Password);
			Assert.Equal("kuid_45324_1006.zip", ((DependencyAsset)found[1]).Asset.Name);
			Assert.Empty(ParserHelper.ParseDependencies("<PRE>No assets found.</PRE>"));
		}

		[Fact]
		public void FilteringDropsRepeatedFilesAndPrefersTheInstallOverBuiltIn()
		{
			Ui.Run(delegate
			{
				Ui.Fresh(false);
				File.WriteAllText(Path.Combine(Application.StartupPath, "internalcontent.txt"), "<KUID:45324:1006>\r\n<KUID:1:100>\r\n");
				DependencyChecker checker = new DependencyChecker();
				checker.FilterDependencies(ParserHelper.ParseDependencies(Found));
				ArrayList shown = new ArrayList();
				foreach(DependencyAsset d in checker.Dependencies)
					shown.Add(d.ToString());
				Assert.Equal(new object[] { "To download: Station Platform", "In Trainz install: kuid_45324_1006.zip", "Built-in content: Grass Texture" }, shown.ToArray());

				// A location that names a folder, not a file, has no file to find anywhere.
				checker.FilterDependencies(ParserHelper.ParseDependencies("<PRE>kuid:1:1 { ftp://dlsuser:dlspass@127.0.0.1/trs2004/ asset-name \"Folder\" }</PRE>"));
				Assert.Equal("To download: Folder", ((DependencyAsset)checker.Dependencies[0]).ToString());
			});
		}

		[Fact]
		public void TheQueueTakesEachFileOnceWhetherGivenAsAssetOrDependency()
		{
			Ui.Run(delegate
			{
				Ui.Fresh(false);
				QueueControl queue = new QueueControl();
				queue.Init();
				ArrayList found = ParserHelper.ParseDependencies(Found);
				queue.AddAssets(found);
				queue.AddAssets(new ArrayList { ((DependencyAsset)found[1]).Asset });
				Assert.Equal(3, Ui.Field<ArrayList>(queue, "_queue").Count);
				Assert.Equal(3, FileHelper.LoadQueue().Count);
				queue.Dispose();
			});
		}
	}
}
