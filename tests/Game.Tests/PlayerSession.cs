/*
 * Starts Player.dll under dotnet with its working directory and PERSISTENT_DATA_PATH set to one
 * save directory, so several runs can share saved data by passing the same path. The script goes
 * in on standard input, and the output comes back as text. NewSave supplies fresh directories, and
 * FreePort picks a loopback port a test can hand to the child through env.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Game.Tests
{
	// Runs the Player as the user does: a child process fed a command script, its output read back.
	static class PlayerSession
	{
		/// <summary>
		/// Each call makes a new uniquely named directory. Nothing here deletes it.
		/// </summary>
		public static string NewSave()
		{
			string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static string Run(string script, string save = null, string scene = null, IDictionary<string, string> env = null)
		{
			var info = new ProcessStartInfo("dotnet") {
				RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
				WorkingDirectory = save ?? NewSave(),
			};
			info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
			if (scene != null) info.ArgumentList.Add(scene);
			info.Environment["PERSISTENT_DATA_PATH"] = info.WorkingDirectory;
			// These variables are cleared so the test host's environment does not change the run.
			// Entries in env are applied after this, so a test can still set them.
			info.Environment.Remove("SCOREOID_URL");
			info.Environment.Remove("SCOREOID_GAME_ID");
			info.Environment.Remove("USE_TSTORE");
			if (env != null) foreach (var pair in env) info.Environment[pair.Key] = pair.Value;
			using (var process = Process.Start(info))
			{
				// Both streams are read before input is written, so the child cannot stall on a
				// full output pipe while the test waits on it.
				var error = process.StandardError.ReadToEndAsync();
				var output = process.StandardOutput.ReadToEndAsync();
				process.StandardInput.Write(script.Replace("\r", ""));
				process.StandardInput.Close();
				// 180000 ms is three minutes. On timeout the whole process tree is killed, and the
				// output read so far becomes the message.
				if (!process.WaitForExit(180000)) { process.Kill(true); throw new TimeoutException(output.Result); }
				// Error text is appended after all of standard output, not interleaved with it.
				return output.Result + error.Result;
			}
		}

		public static int FreePort()
		{
			// Port 0 lets the system choose a free port. The listener is stopped so the caller can
			// bind the port.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}
}
