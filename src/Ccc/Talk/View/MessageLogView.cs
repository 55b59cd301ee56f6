/*
 * Shows each logged command as one row, in the log's order, using the list view's item args.
 */
using System.Linq;
using Ccc.Talk.Model;
using HeavisideCreations.UI.Menu;

namespace Ccc.Talk.View
{
	public interface IMessageLogView
	{
		void InitializeView(IMessageLog messageLog);
	}

	public sealed class MessageLogView : ListMenuView, IMessageLogView
	{
		public void InitializeView(IMessageLog messageLog)
		{
			ShowItems(messageLog.Commands.Select(command => CreateItemArgs(command)));
		}
	}
}
