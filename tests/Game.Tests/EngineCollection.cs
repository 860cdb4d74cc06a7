// The in-process tests share the stand-in engine's static state, so they all run in this one collection.
using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
	[CollectionDefinition("engine")]
	public class EngineCollection : ICollectionFixture<EngineFixture> { }

	public class EngineFixture : IDisposable
	{
		readonly string dir;

		public EngineFixture()
		{
			dir = Path.Combine(Path.GetTempPath(), "game-engine-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
			// The Player's prefabs, "PlatformConfig/PriveLioPlatform" among them (Prefabs is internal to the Player).
			Type.GetType("Prefabs, Player", true).GetMethod("Register").Invoke(null, null);
		}

		public void Dispose() => Directory.Delete(dir, true);
	}
}
