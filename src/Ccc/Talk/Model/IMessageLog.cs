using System.Collections.Generic;

namespace Ccc.Talk.Model
{
	public interface IMessageLog
	{
		/// <summary>
		/// The logged lines, oldest first.
		/// </summary>
		IReadOnlyList<string> Commands { get; }
	}
}
