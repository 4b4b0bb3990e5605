/*
 * Each test drives the import through the same Task fields that Main sets: it writes a small RSS
 * file, runs OnStart for a set id, then reads one column of that set's entries joined by "|". All
 * tests share the static ObjectSet.Store, so each uses its own set id (1, 2, 3) to keep its rows
 * apart. Language 0 is the LanguageCode a new ObjectSet starts with.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Renmenex.ContentUpdate
{
	public class RssImportTests
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so each test writes its feeds into its own
		/// temporary folder.
		/// </summary>
		private string folder = Directory.CreateTempSubdirectory().FullName;

		// items: title, description, ...
		private string Feed(string name, params string[] items)
		{
			string file = Path.Combine(folder, name);
			string xml = "";
			for (int i = 0; i < items.Length; i += 2)
				xml += "<item><title>" + items[i] + "</title><description>" + items[i + 1] + "</description></item>";
			// This creates subfolders for names such as "fra/feed.xml", which the last test
			// expects to be imported as language 1.
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, "<rss><channel>" + xml + "</channel></rss>");
			return file;
		}

		private static string Import(string feed, int setId)
		{
			StringWriter output = new StringWriter();
			// WriteMessage prints to Console, so the returned text holds that import's messages.
			// The redirect is not undone afterwards.
			Console.SetOut(output);
			RssImport import = new RssImport();
			import.Task.Value1 = feed;
			import.Task.Value2 = setId.ToString();
			import.OnStart();
			return output.ToString();
		}

		private static string Column(int setId, int language, string column)
		{
			ObjectSet set = new ObjectSet();
			set.Load(setId);
			set.LanguageCode = language;
			List<string> values = new List<string>();
			foreach (Container entry in set.Containers)
				values.Add(entry.Fields[column].Value.ToString());
			return string.Join("|", values);
		}

		[Fact]
		public void ImportMirrorsTheFeedIntoTheList()
		{
			// The escaped markup becomes "<p>text <img src="/a.jpg"></p>" once it is read as
			// InnerText.
			string picture = "&lt;p&gt;text &lt;img src=\"/a.jpg\"&gt;&lt;/p&gt;";
			Import(Feed("feed.xml", "Picture", picture, "It's", "plain"), 1);
			Assert.Equal("Picture|It's", Column(1, 0, "ArtNr"));
			Assert.Equal("text|plain", Column(1, 0, "Text"));
			Assert.Equal("http://images.example/a.jpg|", Column(1, 0, "Bild"));
			// The feed now has one item, so the second entry is expected to be removed.
			Import(Feed("feed.xml", "Picture", picture), 1);
			Assert.Equal("Picture", Column(1, 0, "ArtNr"));
		}

		[Fact]
		public void UnreadableFeedWritesItsMessageAndLeavesTheList()
		{
			Import(Feed("feed.xml", "Kept", "text"), 2);
			string missing = Path.Combine(folder, "missing.xml");
			Assert.Contains(missing, Import(missing, 2));
			Assert.Equal("Kept", Column(2, 0, "ArtNr"));
		}

		[Fact]
		public void ReimportRewritesOnlyOverridableEntriesInTheFeedsLanguage()
		{
			Import(Feed("feed.xml", "Open", "old", "Fixed", "old"), 3);
			string ids = Column(3, 0, "Id");
			ObjectSet set = new ObjectSet();
			set.Load(3);
			// This pins "Fixed" so that the next reimport must keep its old Text.
			set.Containers[1].GetRelationTo(3).Status = RelationStatus.Fixed;
			Import(Feed("feed.xml", "Open", "new", "Fixed", "new"), 3);
			Import(Feed("fra/feed.xml", "Open", "neuf"), 3);
			// Unchanged ids show that entries are updated in place and are not recreated.
			Assert.Equal(ids, Column(3, 0, "Id"));
			Assert.Equal("new|old", Column(3, 0, "Text"));
			Assert.Equal("neuf", Column(3, 1, "Text"));
		}
	}
}
