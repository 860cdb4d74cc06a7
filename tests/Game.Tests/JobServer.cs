/*
 * Starts the score server as a dotnet child process on a port from PlayerSession.FreePort and
 * waits up to 30 seconds for a first stdout line containing "listening". Only then does it set Url
 * to that port's API base. Dispose kills the whole process tree, and the constructor calls it
 * before throwing when the server does not come up.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Game.Tests
{
	// The Scoreoid replacement as a child process on a free 127.0.0.1 port, killed on Dispose.
	sealed class JobServer : IDisposable
	{
		readonly Process process;
		public readonly string Url;

		public JobServer()
		{
			int port = PlayerSession.FreePort();
			var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
			info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "ScoreoidServer.dll"));
			info.ArgumentList.Add(port.ToString());
			process = Process.Start(info);
			var line = process.StandardOutput.ReadLineAsync();
			if (!line.Wait(30000) || line.Result == null || !line.Result.Contains("listening"))
			{
				Dispose();
				throw new InvalidOperationException("ScoreoidServer did not start");
			}
			// Keeps draining stdout so the child never stalls on a full pipe.
			process.StandardOutput.ReadToEndAsync();
			Url = "http://127.0.0.1:" + port + "/api/";
		}

		public void Dispose()
		{
			try { process.Kill(true); process.WaitForExit(5000); } catch (InvalidOperationException) { }
			process.Dispose();
		}
	}
}
