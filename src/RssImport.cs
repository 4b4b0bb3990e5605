/*
 * Syncs a stored set of entries with an RSS feed: it loads the set whose id is in Task.Value2 and
 * reads the feed at Task.Value1. For each item it looks up the entry whose ArtNr equals the item
 * title, creating one if none exists. New entries, and entries whose parent relation is
 * Overridable, get the item's text and image URL. Finally it reloads the set and deletes every
 * entry no item matched.
 */
using System;

using System.Web;
using System.Collections;



namespace Renmenex.ContentUpdate 
{
	public class RssImport: ProcessBase 
	{
		

		private ObjectSet  blogList;
		private ObjectSet  blogEntryList;
		public string teststring="";

		public override void OnStart()
			
		{

			try
			{

				int myLanguage = 0;
				blogEntryList = new ObjectSet();
				blogEntryList.Load(int.Parse(Task.Value2));

				
				// Language 1 is chosen only when "/fra/" appears after the first character of the
				// feed URL.
				if (Task.Value1.IndexOf("/fra/") > 0)
					myLanguage = 1;

				blogEntryList.LanguageCode = myLanguage;




				Rss.RssFeed rFeed = Rss.RssFeed.Read(Task.Value1);
	
				ArrayList feedEntryIds = new ArrayList();


				WriteMessage("End Feed read");
				bool FirstTimeContent=false;

				foreach (Rss.RssChannel rChannel in rFeed.Channels)
				{

					WriteMessage("Start Channel");
					
				
					foreach (Rss.RssItem rItem in rChannel.Items)
					{
		
						WriteMessage("Start Item");
					
						blogEntryList.ShowAll = true;

						
						 // Doubling single quotes keeps a title's quotes inside the filter
						 // literal; a null title filters on an empty ArtNr.
						 blogEntryList.Filter = "ArtNr = '" + (rItem.Title ?? "").Replace("'", "''") + "'";
						

					    string tmpText = rItem.Description;
					    tmpText = tmpText.Replace("<p>","");
						tmpText = tmpText.Replace("</p>","");

						string imageUrl = "";
						int srcPos = tmpText.IndexOf("src=");
						if (srcPos >= 0)
						{
							// Skips `src=` and the opening quote, so `src="/a.jpg"` gives /a.jpg;
							// if the text ends first, no URL is taken.
							int imageStart = srcPos + 5;
							int imageEnd = imageStart <= tmpText.Length ? tmpText.IndexOf("\"", imageStart) : -1;
							if (imageEnd >= 0)
								imageUrl = tmpText.Substring(imageStart, imageEnd - imageStart);
						}
						if (imageUrl != "")
							imageUrl = "http://images.example" + imageUrl;

						// The image tag is removed only after its URL has been taken.
						tmpText = System.Text.RegularExpressions.Regex.Replace(tmpText, "<img[^>]*>","").Trim();


						Container myContainer;

						if (blogEntryList.Containers.Count == 0)
						{

							WriteMessage("CreateNewEntry");
							myContainer = blogEntryList.AddEntry();
							FirstTimeContent = true;
						}
						else
						{
							FirstTimeContent = false;
							WriteMessage("Get overridable Container");
							myContainer = blogEntryList.Containers[0];

						}

                        // Existing entries are overwritten only while their parent relation is
                        // still Overridable.
                        if (FirstTimeContent || myContainer.GetRelationTo(myContainer.ParentId).Status == RelationStatus.Overridable)
						{
							WriteMessage("Start Writing Entry");
							myContainer.Fields["ArtNr"].Value = rItem.Title;
							myContainer.Fields["Text"].Value = tmpText;
							myContainer.Fields["Bild"].Value = imageUrl;
							WriteMessage("End Writing Entry");
							myContainer.GetRelationTo(myContainer.ParentId).Status = RelationStatus.Overridable;

						}

						// Each entry that a feed item found or created stays; the pass below deletes the others.
						feedEntryIds.Add(myContainer.Id);

					}

				}

				ObjectSet CompareSet = new ObjectSet();
				CompareSet.Load(blogEntryList.Id);

				CompareSet.LanguageCode=myLanguage;

				// Entries whose id no feed item recorded in this run are deleted.
				foreach (Container myContainer in CompareSet.Containers)
				{
					if (!feedEntryIds.Contains(myContainer.Id))
					{
						WriteMessage(myContainer.Id + " Löschen");
						myContainer.Delete();
						
					}
					else
						
						WriteMessage(myContainer.Id + "nicht Löschen");
					
				}
		

			}
				catch(Exception e)
				{

					// An exception stops the run, and it is only reported as a message.
					WriteMessage(e.Message);
					
				}
		}

	}

}
