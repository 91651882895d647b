using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace TrainzDownloaderPro.Tests
{
	public class FtpTests
	{
		static FTPClient Client(string server, string password)
		{
			Ui.Fresh(true);
			FTPLocation location = new FTPLocation();
			location.Server = server;
			location.User = "dlsuser";
			location.Password = password;
			FTPClient client = new FTPClient(location);
			client.AddToLog += delegate { };
			client.Progress += delegate { };
			client.FoundFileSize += delegate { };
			return client;
		}

		[Fact]
		public void AnFtpAddressGivesItsLoginServerAndFile()
		{
			FTPLocation location = new FTPLocation("ftp://dlsuser:dlspass@127.0.0.1/trs2004/kuid_1_100.zip ");
			Assert.Equal("dlsuser", location.User);
			Assert.Equal("dlspass", location.Password);
			Assert.Equal("127.0.0.1", location.Server);
			Assert.Equal("/trs2004/kuid_1_100.zip", location.FileName);
			Assert.Equal("/trs2004/kuid_1_100.zip", new FTPLocation(location).FileName);
			Assert.ThrowsAny<System.Exception>(delegate { new FTPLocation("http://www.auran.com/kuid_1_100.zip"); });
		}

		[Fact]
		public void AMultiLineGreetingIsReadWholeAndARefusedLoginThrows()
		{
			// A peer that greets over several lines and refuses the password, on another loopback
			// address, since the client always dials port 21.
			TcpListener peer = new TcpListener(IPAddress.Parse("127.0.0.2"), 21);
			peer.Start();
			Thread thread = new Thread(delegate ()
			{
				using(TcpClient c = peer.AcceptTcpClient())
				using(StreamReader reader = new StreamReader(c.GetStream(), Encoding.ASCII))
				{
					Stream s = c.GetStream();
					Send(s, "220-Welcome to the download station\r\n220-Anonymous logins are refused\r\n220 Ready\r\n");
					reader.ReadLine();
					Send(s, "331 Password required for dlsuser\r\n");
					reader.ReadLine();
					Send(s, "530-Login incorrect.\r\n530 Check your password\r\n");
					reader.ReadLine();
				}
			});
			thread.Start();
			try
			{
				FtpException e = Assert.Throws<FtpException>(delegate { Client("127.0.0.2", "wrong").Login(); });
				Assert.StartsWith("Check your password", e.Message);
			}
			finally
			{
				peer.Stop();
			}
		}

		[Fact]
		public void AFileSentWholeBeforeItsOpeningReplyIsReadArrivesWhole()
		{
			// A peer that sends the file at once and then its opening and completion replies together.
			TcpListener peer = new TcpListener(IPAddress.Parse("127.0.0.2"), 21);
			TcpListener data = new TcpListener(IPAddress.Parse("127.0.0.2"), 0);
			peer.Start();
			data.Start();
			int port = ((IPEndPoint)data.LocalEndpoint).Port;
			Thread thread = new Thread(delegate ()
			{
				using(TcpClient c = peer.AcceptTcpClient())
				using(StreamReader reader = new StreamReader(c.GetStream(), Encoding.ASCII))
				{
					Stream s = c.GetStream();
					Send(s, "220 Ready\r\n");
					for(string line = reader.ReadLine(); line != null && !line.StartsWith("QUIT"); line = reader.ReadLine())
					{
						if(line.StartsWith("RETR"))
						{
							using(TcpClient d = data.AcceptTcpClient())
								Send(d.GetStream(), "hello");
							Send(s, "150 Opening data connection\r\n226 Transfer complete\r\n");
						}
						else if(line.StartsWith("PASV"))
							Send(s, "227 Entering passive mode (127,0,0,2," + (port >> 8) + "," + (port & 255) + ")\r\n");
						else if(line.StartsWith("USER"))
							Send(s, "331 Password required\r\n");
						else if(line.StartsWith("PASS"))
							Send(s, "230 Logged in\r\n");
						else if(line.StartsWith("TYPE"))
							Send(s, "200 Type set\r\n");
						else if(line.StartsWith("SIZE"))
							Send(s, "213 5\r\n");
					}
					Send(s, "221 Bye\r\n");
				}
			});
			thread.Start();
			try
			{
				FTPClient client = Client("127.0.0.2", "dlspass");
				string target = Path.GetTempFileName();
				client.Download("/trs2004/small.zip", target);
				client.Close();
				Assert.Equal("hello", File.ReadAllText(target));
				File.Delete(target);
			}
			finally
			{
				peer.Stop();
				data.Stop();
			}
		}

		static void Send(Stream s, string text)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(text);
			s.Write(bytes, 0, bytes.Length);
		}

		[Fact]
		public void AMissingFileThrowsAndAPresentOneArrivesWhole()
		{
			FTPClient client = Client("127.0.0.1", "dlspass");
			string refused = Path.GetTempFileName();
			FtpException e = Assert.Throws<FtpException>(delegate { client.Download("/trs2004/kuid_9_9.zip", refused); });
			Assert.Contains("No such file", e.Message);
			// The refused download has let go of its file.
			File.Open(refused, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
			File.Delete(refused);

			// A longer file of an earlier download is replaced whole.
			string target = Path.GetTempFileName();
			File.WriteAllBytes(target, new byte[10000]);
			client.Download("/trs2004/kuid_45324_3001.zip", target);
			client.Close();
			Assert.Equal(File.ReadAllBytes(Ui.Package("kuid_45324_3001.zip")), File.ReadAllBytes(target));
			File.Delete(target);
		}
	}
}
