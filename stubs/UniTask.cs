// Stand-in for UniTask (Cysharp.Threading.Tasks), which no registry serves: awaitable return types over Task whose
// continuations never go to a SynchronizationContext, so all that the host's frame loop sets going runs on its thread.
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Cysharp.Threading.Tasks
{
	[AsyncMethodBuilder(typeof(UniTaskMethodBuilder))]
	public readonly struct UniTask
	{
		readonly Task m_Task;

		public UniTask(Task task)
		{
			m_Task = task;
		}

		public static UniTask CompletedTask => new UniTask(Task.CompletedTask);

		public static void Void(Func<CancellationToken, UniTaskVoid> asyncAction, CancellationToken cancellationToken)
		{
			asyncAction(cancellationToken).Forget();
		}

		public UniTaskAwaiter GetAwaiter()
		{
			return new UniTaskAwaiter(m_Task ?? Task.CompletedTask);
		}

		/// <summary>
		/// Nothing awaits it; a fault is written to standard error.
		/// </summary>
		public void Forget()
		{
			// UniTask passes such a fault to its unobserved-exception handler rather than to
			// standard error.
			m_Task?.ContinueWith(task => Console.Error.WriteLine(task.Exception), TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously);
		}
	}

	[AsyncMethodBuilder(typeof(UniTaskMethodBuilder<>))]
	public readonly struct UniTask<T>
	{
		readonly Task<T> m_Task;

		public UniTask(Task<T> task)
		{
			m_Task = task;
		}

		public UniTaskAwaiter<T> GetAwaiter()
		{
			// A default UniTask<T> has no task, so awaiting it throws here, whereas UniTask
			// completes it at once with default(T).
			return new UniTaskAwaiter<T>(m_Task);
		}
	}

	[AsyncMethodBuilder(typeof(UniTaskVoidMethodBuilder))]
	public readonly struct UniTaskVoid
	{
		readonly UniTask m_Task;

		public UniTaskVoid(UniTask task)
		{
			m_Task = task;
		}

		public void Forget()
		{
			m_Task.Forget();
		}
	}

	/// <summary>
	/// Runs the continuation at once on the thread that completes the task, whatever its SynchronizationContext.
	/// </summary>
	public class UniTaskAwaiter : ICriticalNotifyCompletion
	{
		readonly Task m_Task;

		public UniTaskAwaiter(Task task)
		{
			m_Task = task;
		}

		public bool IsCompleted => m_Task.IsCompleted;

		public void GetResult()
		{
			m_Task.GetAwaiter().GetResult();
		}

		public void OnCompleted(Action continuation)
		{
			m_Task.ContinueWith(_ => continuation(), CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
		}

		public void UnsafeOnCompleted(Action continuation)
		{
			OnCompleted(continuation);
		}
	}

	public sealed class UniTaskAwaiter<T> : UniTaskAwaiter
	{
		readonly Task<T> m_Task;

		public UniTaskAwaiter(Task<T> task) : base(task)
		{
			m_Task = task;
		}

		public new T GetResult()
		{
			return m_Task.GetAwaiter().GetResult();
		}
	}

	public static class UniTaskExtensions
	{
		public static UniTask<T> AsUniTask<T>(this Task<T> task)
		{
			return new UniTask<T>(task);
		}
	}

	public sealed class UniTaskMethodBuilder
	{
		AsyncTaskMethodBuilder m_Builder = AsyncTaskMethodBuilder.Create();

		public static UniTaskMethodBuilder Create() => new UniTaskMethodBuilder();
		public UniTask Task => new UniTask(m_Builder.Task);
		public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => m_Builder.Start(ref stateMachine);
		public void SetStateMachine(IAsyncStateMachine stateMachine) => m_Builder.SetStateMachine(stateMachine);
		public void SetResult() => m_Builder.SetResult();
		public void SetException(Exception exception) => m_Builder.SetException(exception);
		public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => m_Builder.AwaitOnCompleted(ref awaiter, ref stateMachine);
		public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => m_Builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
	}

	public sealed class UniTaskVoidMethodBuilder
	{
		UniTaskMethodBuilder m_Builder = UniTaskMethodBuilder.Create();

		public static UniTaskVoidMethodBuilder Create() => new UniTaskVoidMethodBuilder();
		public UniTaskVoid Task => new UniTaskVoid(m_Builder.Task);
		public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => m_Builder.Start(ref stateMachine);
		public void SetStateMachine(IAsyncStateMachine stateMachine) => m_Builder.SetStateMachine(stateMachine);
		public void SetResult() => m_Builder.SetResult();
		/// <summary>
		/// A fault stays in the task and is written out only through Forget, whereas UniTask's void
		/// builder reports it as unobserved at once.
		/// </summary>
		public void SetException(Exception exception) => m_Builder.SetException(exception);
		public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => m_Builder.AwaitOnCompleted(ref awaiter, ref stateMachine);
		public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => m_Builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
	}

	public sealed class UniTaskMethodBuilder<T>
	{
		AsyncTaskMethodBuilder<T> m_Builder = AsyncTaskMethodBuilder<T>.Create();

		public static UniTaskMethodBuilder<T> Create() => new UniTaskMethodBuilder<T>();
		public UniTask<T> Task => new UniTask<T>(m_Builder.Task);
		public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => m_Builder.Start(ref stateMachine);
		public void SetStateMachine(IAsyncStateMachine stateMachine) => m_Builder.SetStateMachine(stateMachine);
		public void SetResult(T result) => m_Builder.SetResult(result);
		public void SetException(Exception exception) => m_Builder.SetException(exception);
		public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => m_Builder.AwaitOnCompleted(ref awaiter, ref stateMachine);
		public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => m_Builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
	}
}
