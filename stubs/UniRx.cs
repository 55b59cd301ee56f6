// Stand-in for UniRx, which no registry serves: the few members the menu calls, handed on to System.Reactive.
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace UniRx
{
	public interface IReadOnlyReactiveProperty<T> : IObservable<T>
	{
		T Value { get; }
	}

	/// <summary>
	/// A subscriber gets the current value, then each change.
	/// </summary>
	public class ReactiveProperty<T> : IReadOnlyReactiveProperty<T>, IDisposable
	{
		readonly BehaviorSubject<T> m_Subject;

		public ReactiveProperty(T initialValue)
		{
			m_Subject = new BehaviorSubject<T>(initialValue);
		}

		public T Value
		{
			get => m_Subject.Value;
			set
			{
				if (!EqualityComparer<T>.Default.Equals(value, m_Subject.Value))
				{
					m_Subject.OnNext(value);
				}
			}
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			return m_Subject.Subscribe(observer);
		}

		public void Dispose()
		{
			m_Subject.OnCompleted();
		}
	}

	public static class Observable
	{
		public static IObservable<T> Never<T>()
		{
			return System.Reactive.Linq.Observable.Never<T>();
		}

		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return System.Reactive.Linq.Observable.Where(source, predicate);
		}

		public static IObservable<T> First<T>(this IObservable<T> source)
		{
			// An empty source completes here without an item, unlike UniRx's First, which raises
			// an error.
			return System.Reactive.Linq.Observable.Take(source, 1);
		}

		/// <summary>
		/// Awaits the first item; the continuation runs at once on the thread that produced it.
		/// </summary>
		public static UniTaskAwaiter<T> GetAwaiter<T>(this IObservable<T> source)
		{
			// Takes the first item here and cancels on an empty sequence; UniRx's awaiter waits
			// for completion, gives the last item and throws when the sequence is empty.
			var completion = new TaskCompletionSource<T>();
			var subscription = new SingleAssignmentDisposable();
			subscription.Disposable = source.Subscribe(value =>
			{
				subscription.Dispose();
				completion.TrySetResult(value);
			}, error => completion.TrySetException(error), () => completion.TrySetCanceled());
			return new UniTaskAwaiter<T>(completion.Task);
		}
	}

	public static class DisposableExtensions
	{
		public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable
		{
			container.Add(disposable);
			return disposable;
		}

		/// <summary>
		/// Disposed when the object is destroyed.
		/// </summary>
		public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
		{
			return disposable.AddTo(gameObject.m_OnDestroy);
		}

		public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
		{
			return disposable.AddTo(component.gameObject);
		}
	}
}

namespace UniRx.Triggers
{
	public class ObservableStateMachineTrigger : StateMachineBehaviour
	{
		public sealed class OnStateInfo
		{
			public OnStateInfo(AnimatorStateInfo stateInfo)
			{
				StateInfo = stateInfo;
			}

			public AnimatorStateInfo StateInfo { get; }
		}

		readonly Subject<OnStateInfo> m_OnStateExit = new Subject<OnStateInfo>();

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			m_OnStateExit.OnNext(new OnStateInfo(stateInfo));
		}

		public IObservable<OnStateInfo> OnStateExitAsObservable()
		{
			return m_OnStateExit;
		}
	}
}
