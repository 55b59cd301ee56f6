/*
 * Unity component behind the smartphone menu view: it exposes serialized scene references, raises
 * an entered flag once the base animator leaves its Start state, and plays exit and sub-menu
 * transition animations on that animator. Awake resolves the key help list and ties the flag's
 * lifetime to the component, and Start then subscribes to the animator's state machine trigger.
 * Each animation links the caller's token with the destroy token, so destroying the object cancels
 * it.
 */
using System.Threading;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using HeavisideCreations.UI.KeyHelp;
using System;
using Cysharp.Threading.Tasks;
using HeavisideCreations.Graphics;
using UnityEngine.UI;

namespace Ccc.SmartPhone
{
	internal sealed class SmartPhoneMenuView :
		HeavisideCreations.MonoBehaviourEx ,
		ISmartPhoneMenuView
	{
		public Transform MenuParent => m_MenuParent;
		public IKeyHelpListView KeyHelpListView { get; private set; }
		public IReadOnlyReactiveProperty<bool> IsEntered => m_isEntered;

		[SerializeField]
		private Transform m_MenuParent;
		[SerializeField]
		private Animator m_BaseAnimator;
		[SerializeField]
		private GameObject m_KeyHelpListViewObject;
		[SerializeField]
		private Image m_TransitionAnimationIconImage;
		[SerializeField]
		private Sprite[] m_SubMenuIcons;

		private ReactiveProperty<bool> m_isEntered = new(false);

		private void Awake()
		{
			this.m_isEntered.AddTo(this);
			this.KeyHelpListView = this.m_KeyHelpListViewObject.GetComponent<IKeyHelpListView>();
		}

		private void Start()
		{
			// Needs an ObservableStateMachineTrigger behaviour on the animator controller, since
			// GetBehaviour returns null without one.
			this.m_BaseAnimator.GetBehaviour<ObservableStateMachineTrigger>()
				.OnStateExitAsObservable()
				.Where(info => info.StateInfo.IsName("Start"))
				.Subscribe(_ =>
				{
					// Nothing here sets the flag back to false, so it only moves from false to
					// true.
					this.m_isEntered.Value = true;
				})
				.AddTo(this);
		}

		public async UniTask PlayExitAnimation(CancellationToken cancellationToken = default)
		{
			using var cts = CancellationTokenSource.CreateLinkedTokenSource(this.CancellationTokenOnDestroy, cancellationToken);
			await this.m_BaseAnimator.PlayAnimation("Finish", null, cts.Token);
		}

		public async UniTask PlaySubMenuTransitionAnimation(int subMenuIndex, CancellationToken cancellationToken = default)
		{
			// subMenuIndex must lie within m_SubMenuIcons, or the array access throws before any
			// animation starts.
			m_TransitionAnimationIconImage.sprite = m_SubMenuIcons[subMenuIndex];
			using var cts = CancellationTokenSource.CreateLinkedTokenSource(this.CancellationTokenOnDestroy, cancellationToken);
			await this.m_BaseAnimator.PlayAnimation("EnterSubMenu", "HubMenuToCoffee", cts.Token);
		}
	}
}
