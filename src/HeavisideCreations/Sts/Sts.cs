/*
 * A view model exposes named arguments; a sink receives such arguments.
 */
using System.Collections.Generic;

namespace HeavisideCreations.Sts
{
	public interface IViewModel
	{
		IReadOnlyDictionary<string, object> ExposeArgs();
	}

	public interface ISink
	{
		void ReceiveArgs(IReadOnlyDictionary<string, object> args);
	}
}
