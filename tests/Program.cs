using System;
using System.Runtime.InteropServices;
using Xunit.Runner.InProc.SystemConsole;

namespace TrainzDownloaderPro.Tests
{
	static class Program
	{
		/// <summary>
		/// Runs the tests with xUnit's console runner, then leaves the process at once: Mono 6.8
		/// can abort while the runner's timers are torn down at exit, which would lose the result.
		/// </summary>
		[STAThread]
		static int Main(string[] args)
		{
			int result = ConsoleRunner.Run(args).GetAwaiter().GetResult();
			Console.Out.Flush();
			_exit(result);
			return result;
		}

		[DllImport("libc")]
		static extern void _exit(int status);
	}
}
