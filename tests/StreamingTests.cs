/*
 * Exercises StreamingPack and StreamingDaemon by advancing the engine in fixed 0.02 s frames. A
 * pack is given a completion callback and, optionally, a progress callback and user data. Files
 * are added to it by name, and it only loads and completes once close has been called and frames
 * run. Loaded files stay registered by name in StreamingDaemon, where later code and other tests
 * look them up, which is why tests in this assembly run one at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

[Collection("Engine")]
public class StreamingTests
{
	/// <summary>
	/// Each call gives loading n frames of 0.02 s; the tests allow 3 to 5 frames.
	/// </summary>
	static void RunFrames(int n)
	{
		for (int i = 0; i < n; i++) Engine.Frame(0.02f);
	}

	[Fact]
	public void NamedPackReportsProgressAndCompletesOnce()
	{
		int loaded = 0;
		object seen = null;
		List<KeyValuePair<float, int>> progress = new List<KeyValuePair<float, int>>();
		// The progress callback gets the fraction done, the count of files still pending and the
		// data. The last argument, "user", comes back unchanged as the completion callback's data.
		StreamingPack pack = new StreamingPack("Stats", d => { loaded++; seen = d; },
			(p, pending, d) => progress.Add(new KeyValuePair<float, int>(p, pending)), "user");
		pack.addPackFile("Props");
		pack.addPackFile("Sounds");
		pack.addPackFile("Effects");
		pack.close();
		// Nothing completes inside close; loading happens only on engine frames.
		Assert.Equal(0, loaded);
		RunFrames(5);

		Assert.Equal(1, loaded);
		Assert.Equal("user", seen);
		// BBDD comes with every pack: four files, each reported once, ending at 1 with none pending.
		Assert.Equal(new[] { 3, 2, 1, 0 }, progress.ConvertAll(p => p.Value).ToArray());
		Assert.Equal(1f, progress[3].Key);
		// The fractions rise with each file that finishes.
		Assert.True(progress[0].Key < progress[1].Key);
		Assert.NotNull(StreamingDaemon.getPackFile("BBDD"));
		Assert.IsType<GameObject>(StreamingDaemon.getPackFile("Props").Load("BalonNormal", typeof(GameObject)));
		Assert.IsType<AudioClip>(StreamingDaemon.getPackFile("Sounds").Load("Swish"));

		// Unloading with true also drops the file from the daemon, so lookup by name then returns
		// null.
		StreamingDaemon.Unload(StreamingDaemon.getPackFile("Effects"), true);
		Assert.Null(StreamingDaemon.getPackFile("Effects"));
	}

	[Fact]
	public void FileCallbackMayAddFilesAfterClose()
	{
		bool rigLoadedFirst = false;
		int loaded = 0;
		// The variable is declared before it is assigned so that the file callback can capture it
		// and add more files to the same pack.
		StreamingPack pack = null;
		pack = new StreamingPack("Needs", d =>
		{
			loaded++;
			// This is true only if completion waits for files added from inside a file callback.
			rigLoadedFirst = StreamingDaemon.getPackFile("AnimsMT") != null;
		});
		// The dependent file's name is "Anims" plus the first two characters of the loaded main
		// asset's name; for example, a name beginning "MT" gives "AnimsMT".
		pack.addPackFile("Players/MT01", b => pack.addPackFile("Anims" + (b as AssetBundle).mainAsset.name.Substring(0, 2)));
		pack.close();
		RunFrames(5);

		Assert.Equal(1, loaded);
		Assert.True(rigLoadedFirst);
		GameObject rig = Object.Instantiate(StreamingDaemon.getPackFile("AnimsMT").mainAsset) as GameObject;
		Assert.NotNull(rig.animation["Tiro"]);
		Assert.NotNull(rig.transform.Find("Bip01/Bip01 Pelvis/Bip01 R Thigh/Bip01 R Calf/Bip01 R Foot"));
		// The instance is destroyed so it does not linger into later tests.
		Object.Destroy(rig);
	}

	[Fact]
	public void MissingPackGivesNullAndStillCompletes()
	{
		bool called = false;
		// Starting with a non-null value proves that the callback really passed null.
		object bundle = "unset";
		int loaded = 0;
		StreamingPack pack = new StreamingPack("Missing", d => loaded++);
		pack.addPackFile("NoSuchPack", b => { called = true; bundle = b; });
		pack.close();
		RunFrames(3);

		Assert.True(called);
		Assert.Null(bundle);
		Assert.Equal(1, loaded);
		// A file that failed to load is never registered with the daemon.
		Assert.Null(StreamingDaemon.getPackFile("NoSuchPack"));
	}

	[Fact]
	public void ShippedCardsParse()
	{
		bool loaded = false;
		// A pack closed with no files added still completes, and it must do so before
		// loadDescriptors reads the card table.
		new StreamingPack("Stats", d => loaded = true).close();
		RunFrames(3);
		Assert.True(loaded);

		cardDescriptor.loadDescriptors();
		Assert.Equal(14, cardDescriptor.descriptors.Count);   // 1..12, 180 and the tattoo removal card 10003
		for (int id = 1; id <= 12; id++) Assert.True(cardDescriptor.getByID(id).HasValue);
		Assert.Equal(2, cardDescriptor.getByID(10003).Value.type);
		cardDescriptor card = cardDescriptor.getByID(9).Value;
		Assert.Equal(2, card.type);
		Assert.Equal(-1, card.power);
		Assert.Equal(250, card.bitoons);
	}
}
