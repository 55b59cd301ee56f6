using System.Collections.Generic;
using System.IO;

namespace HeavisideCreations.Message
{
	public interface IMessageManager
	{
		string Get(string messageId);
	}

	/// <summary>
	/// Reads the message table that ships in this assembly: a line per id, the id and its text split by a tab.
	/// </summary>
	public sealed class MessageManager : IMessageManager
	{
		readonly Dictionary<string, string> m_Messages = new Dictionary<string, string>();

		public MessageManager()
		{
			using (var reader = new StreamReader(typeof(MessageManager).Assembly.GetManifestResourceStream("Messages.tsv")))
			{
				for (var line = reader.ReadLine(); line != null; line = reader.ReadLine())
				{
					var columns = line.Split('\t');
					m_Messages[columns[0]] = columns[1];
				}
			}
		}

		public string Get(string messageId)
		{
			return m_Messages[messageId];
		}
	}
}
