/*
 * An option menu is entered asynchronously, reports through ExitFinished when it closes, and is
 * disposable.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;

namespace Ccc.Option
{
	public interface IOptionMenuFactory
	{
		IOptionMenu OpenOptionMenu();
	}

	public interface IOptionMenu : IDisposable
	{
		IObservable<Unit> ExitFinished { get; }
		UniTask Enter(CancellationToken cancellationToken);
	}
}
