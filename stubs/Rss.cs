// Stand-in for the RSS library, which no registry serves: reads an RSS document's channels and items.
using System.Collections.Generic;
using System.Xml;

namespace Rss
{
	public class RssFeed
	{
		public List<RssChannel> Channels = new List<RssChannel>();

		public static RssFeed Read(string url)
		{
			XmlDocument document = new XmlDocument();
			document.Load(url);
			RssFeed feed = new RssFeed();
			foreach (XmlNode channelNode in document.SelectNodes("//channel"))
			{
				RssChannel channel = new RssChannel();
				foreach (XmlNode itemNode in channelNode.SelectNodes("item"))
				{
					RssItem item = new RssItem();
					if (itemNode["title"] != null)
						item.Title = itemNode["title"].InnerText;
					if (itemNode["description"] != null)
						item.Description = itemNode["description"].InnerText;
					channel.Items.Add(item);
				}
				feed.Channels.Add(channel);
			}
			return feed;
		}
	}

	public class RssChannel
	{
		public List<RssItem> Items = new List<RssItem>();
	}

	public class RssItem
	{
		public string Title;
		public string Description = "";
	}
}
