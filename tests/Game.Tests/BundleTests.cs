using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class BundleTests
{
	/// <summary>
	/// Records each download start as "name current/total" and each error with " update" appended
	/// when needUpdate is set, so tests can compare whole sequences as strings.
	/// </summary>
	class Listener : AssetBundleDownloadListener
	{
		public readonly List<string> started = new List<string>();
		public readonly List<string> errors = new List<string>();

		public void OnStartDownload(string fileName, int current, int total) { started.Add(fileName + " " + current + "/" + total); }
		public void OnProgressDownload(float progress) { }
		public void OnError(string message, bool needUpdate) { errors.Add(message + (needUpdate ? " update" : "")); }
	}

	/// <summary>
	/// Builds an in-memory zip from alternating entry-name and text arguments, so an odd count
	/// makes nameAndText[i + 1] throw. The archive is opened with leaveOpen true: disposing it
	/// writes the central directory while the MemoryStream stays readable for ToArray.
	/// </summary>
	static byte[] Zip(params string[] nameAndText)
	{
		var stream = new MemoryStream();
		using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
		{
			for (int i = 0; i < nameAndText.Length; i += 2)
			{
				using (var writer = new StreamWriter(zip.CreateEntry(nameAndText[i]).Open()))
				{
					writer.Write(nameAndText[i + 1]);
				}
			}
		}
		return stream.ToArray();
	}

	// Server folder with index.txt and the given bundles; returns its file:// address.
	static string Server(string index, Dictionary<string, byte[]> bundles)
	{
		// A GUID-named folder keeps repeated runs from sharing files. The folder is not deleted
		// here.
		string dir = Path.Combine(Path.GetTempPath(), "bundles_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "index.txt"), index);
		foreach (var bundle in bundles)
		{
			File.WriteAllBytes(Path.Combine(dir, bundle.Key), bundle.Value);
		}
		// The trailing slash makes the URI a directory, so relative names such as "nowhere/" can
		// be appended to it.
		return new Uri(dir + "/").AbsoluteUri;
	}

	static void RunUntil(Func<bool> done)
	{
		// Runs at most 1000 frames with a 5 ms sleep each, about five seconds plus step time. On
		// timeout it returns silently, so callers assert on the condition themselves.
		for (int i = 0; i < 1000 && !done(); i++)
		{
			EngineHost.Step();
			Thread.Sleep(5);
		}
	}

	[Fact]
	public void DownloadsIndexedBundlesDecryptsThemAndLooksAssetsUp()
	{
		EngineHost.Reset();
		var listener = new Listener();
		AssetBundleDownloader.progressListener = listener;
		// Props holds a mainAsset.txt whose text is the encrypted bytes of a whole inner zip.
		// Props/box must therefore come out of that inner archive after decryption with
		// CIPHER_KEY. Extra is a plain zip by contrast.
		string encrypted = AES256Cipher.AES_encrypt_byte(Zip("Props/box.txt", "a box"), AssetBundleManager.CIPHER_KEY);
		// The blank line in the index is not counted as a bundle, so the two bundles report totals
		// of 2.
		string address = Server("Props.unity3d,2015-04-01 10:20:30\n\nExtra.unity3d,2015-04-02 08:00:00\n", new Dictionary<string, byte[]> {
			{ "Props.unity3d", Zip("mainAsset.txt", encrypted) },
			{ "Extra.unity3d", Zip("Extra/note.txt", "plain") },
		});

		bool finished = false;
		AssetBundleManager.Instance.DownLoadAllAssetBundles(() => finished = true, address);
		RunUntil(() => finished);
		AssetBundleDownloader.progressListener = null;

		Assert.True(finished);
		Assert.Empty(listener.errors);
		Assert.Equal(new[] { "Props.unity3d 1/2", "Extra.unity3d 2/2" }, listener.started);
		var manager = AssetBundleManager.Instance;
		Assert.Equal("a box", manager.GetAssetBundleData<TextAsset>("Props/box", false, ".txt").text);
		Assert.Equal("plain", manager.GetAssetBundleData<TextAsset>("Extra/note", false, ".txt").text);
		// No bundle is named Csv: the table comes from Resources.
		Assert.NotNull(manager.GetAssetBundleData<TextAsset>("Csv/quest", false, ".txt"));
		// A name with no entry in any loaded bundle surfaces as a NullReferenceException rather
		// than a null result.
		Assert.Throws<NullReferenceException>(() => manager.GetAssetBundleData<TextAsset>("Props/ball", false, ".txt"));
	}

	[Fact]
	public void HostStartWaitsForTheDownloadThenLoadsTheLobby()
	{
		EngineHost.Reset();
		var levels = new List<string>();
		EngineHost.LevelLoaded += levels.Add;
		Program.StartFirstScene(Server("Extra.unity3d,2015-04-02 08:00:00\n", new Dictionary<string, byte[]> { { "Extra.unity3d", Zip("Extra/note.txt", "plain") } }));
		EngineHost.LevelLoaded -= levels.Add;
		AssetBundleDownloader.progressListener = null;
		Assert.Equal(new[] { "Lobby" }, levels);
	}

	[Fact]
	public void MissingBundleOrIndexReportsAConnectionErrorAndNeverFinishes()
	{
		EngineHost.Reset();
		var listener = new Listener();
		AssetBundleDownloader.progressListener = listener;
		string address = Server("Gone.unity3d,2015-04-01 10:20:30\n", new Dictionary<string, byte[]>());

		bool finished = false;
		AssetBundleManager.Instance.DownLoadAllAssetBundles(() => finished = true, address);
		// The index lists Gone but no such file exists, so its start event comes before the
		// connection error.
		RunUntil(() => listener.errors.Count > 0);
		Assert.Equal(new[] { "Gone.unity3d 1/1" }, listener.started);

		// The second run points at a folder that does not exist, so the index itself cannot be
		// read.
		AssetBundleManager.Instance.DownLoadAllAssetBundles(() => finished = true, address + "nowhere/");
		RunUntil(() => listener.errors.Count > 1);
		AssetBundleDownloader.progressListener = null;

		// Neither failure calls the completion callback, and the failed bundle is not registered.
		Assert.False(finished);
		Assert.Equal(new[] { "ERROR_SERVER_CONNECTION_ERROR", "ERROR_SERVER_CONNECTION_ERROR" }, listener.errors);
		Assert.False(AssetBundleManager.Instance.IsAssetBundleExist("Gone"));
	}
}
