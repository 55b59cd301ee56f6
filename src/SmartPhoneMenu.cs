/*
 * Runs the in-game smartphone menu: it loads the phone view, opens one page (a hub list or a
 * single page such as recollection select, glossary, coffee skills, message log, save or load) and
 * swaps pages as the player decides or cancels. One page presenter at a time is held in
 * m_CurrentMenu. The current page's handle, presenter and subscriptions go into m_MenuDisposables,
 * which is cleared on each page switch, while the phone asset, the option menu and the return
 * dialogs stay in m_Disposables until Dispose. Results leave through the Cancelled, LoadDecided,
 * RecollectionDecided and SaveDecided streams. Enter must run before Exit, Dispose or
 * SetUserMetaData can do any work, since it creates the view, input and first page they use.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ccc.Coffee.Controller;
using Ccc.Coffee.Model;
using Ccc.Coffee.View;
using Ccc.Glossary.Controller;
using Ccc.Glossary.Model;
using Ccc.Option;
using Ccc.Recollection.Controller;
using Ccc.Recollection.Model;
using Ccc.Talk.Controller;
using Ccc.Talk.Model;
using Ccc.Talk.View;
using Ccc.UI.Dialog;
using Ccc.UserData.Controller;
using Ccc.UserData.Model;
using Cysharp.Threading.Tasks;
using HeavisideCreations.Asset;
using HeavisideCreations.Input;
using HeavisideCreations.Message;
using HeavisideCreations.Scene;
using HeavisideCreations.ServiceLocator;
using HeavisideCreations.Sound;
using HeavisideCreations.UI.KeyHelp;
using HeavisideCreations.UI.Menu;
using UniRx;
using UnityEngine;

namespace Ccc.SmartPhone
{
        /// <summary>
        /// The caller subscribes to the result streams and drives this presenter through Enter,
        /// SetEnabled and Exit.
        /// </summary>
        internal sealed class SmartPhoneMenu : ISmartPhoneMenuPresenter
    {
        /// <summary>
        /// Hub entries in the order the hub lists them. The numeric value is also passed to
        /// PlaySubMenuTransitionAnimation, so reordering members changes which transition the view
        /// plays.
        /// </summary>
        private enum SubMenu
        {
            RecollectionSelect,
            Glossary,
            CoffeeSkill,
            MessageLog,
            Save,
            Load,
            Option,
            Title,
        }
        /// <summary>
        /// Result streams, fed only by this class's page subscriptions and dialogs.
        /// </summary>
        public IObservable<Unit> Cancelled => m_Cancelled;
        public IObservable<int> LoadDecided => m_LoadDecided;
        public IObservable<IRecollectionMaster> RecollectionDecided => m_RecollectionDecided;
        public IObservable<int> SaveDecided => m_SaveDecided;

        /// <summary>
        /// Nothing is ever emitted here; choices come out through LoadDecided, SaveDecided and
        /// RecollectionDecided instead.
        /// </summary>
        public IObservable<int> Decided => Observable.Never<int>();

        /// <summary>
        /// Starts at -1 and is not updated by this class; each page tracks its own focus.
        /// </summary>
        public IReadOnlyReactiveProperty<int> FocusingIndex { get; } = new ReactiveProperty<int>(-1);

        /// <summary>
        /// Owns everything that belongs to the page on screen. Clear disposes those items but keeps
        /// the bag usable, which lets the next page reuse it.
        /// </summary>
        private readonly CompositeDisposable m_MenuDisposables = new CompositeDisposable();
        /// <summary>
        /// Disposing this cancels its token, which stops any pending page transition or page entry
        /// linked to it.
        /// </summary>
        private readonly CancellationDisposable m_CancellationDisposable = new CancellationDisposable();
        /// <summary>
        /// Lives as long as the whole phone: the phone asset, the option menu and the title or
        /// return dialog subscriptions.
        /// </summary>
        private readonly CompositeDisposable m_Disposables = new CompositeDisposable();

        private IControllableInputtable? m_Inputtable;
        private ISmartPhoneMenuView? m_View;
        private IMenuPresenter? m_CurrentMenu;
        /// <summary>
        /// Maps the hub's decided index to a page. Only enabled rows get a key, so a key can differ
        /// from the row's position in the list once any row is disabled.
        /// </summary>
        private Dictionary<int, SubMenu> m_HubMenuItems = new Dictionary<int, SubMenu>();
        /// <summary>
        /// Set while the save or load page is open so SetUserMetaData can reach it, and reset when
        /// a page is cancelled back to the hub.
        /// </summary>
        private IUserDataSelectMenuPresenter? m_UserDataSelectMenu;
        private readonly Subject<Unit> m_Cancelled = new Subject<Unit>();
        private readonly Subject<int> m_LoadDecided = new Subject<int>();
        private readonly Subject<IRecollectionMaster> m_RecollectionDecided = new Subject<IRecollectionMaster>();
        private readonly Subject<int> m_SaveDecided = new Subject<int>();

        private readonly SmartPhoneMenuArgs m_Args;
        /// <summary>
        /// The recollection that had focus when that page was last cancelled. It outranks the
        /// requested initial selection when the page reopens.
        /// </summary>
        private IRecollectionMaster? m_LastFocusedMaster;

        public SmartPhoneMenu(SmartPhoneMenuArgs args)
        {
            m_Args = args;
        }

                /// <summary>
                /// Opens the page chosen by OpenMode with that page disabled, then waits for the
                /// phone view to finish entering before enabling it. The page stays disabled until
                /// then.
                /// </summary>
                public async UniTask Enter(int initialFocusIndex, bool isInitialEnabled = true, IReadOnlyDictionary<string, object>? args = default, CancellationToken cancellationToken = default)
        {
            // メニューの入力を受け付ける。
            m_Inputtable = InputtableFactory.CreateInputtable(30, 30, null);
            m_Inputtable.IsInputEnabled = true;

            // アセットを読み込む。
            var handle = await ServiceLocator.Resolve<IAssetLoader>().InstantiateAsync("Menu/SmartPhoneMenu");
            // Because it is in m_Disposables, the phone asset is released only by Dispose and not
            // by page switches.
            handle.AddTo(m_Disposables);
            // UniRx AddTo on the instantiated object disposes this presenter when that object is
            // destroyed.
            this.AddTo(handle.Asset);
            m_View = handle.Asset.GetComponent<ISmartPhoneMenuView>();
            // Every open mode opens its page, so m_CurrentMenu is set when it is enabled below.
            switch (m_Args.OpenMode)
            {
                case SmartPhoneOpenMode.AppTop:
                    await OpenHubMenu(cancellationToken);
                    break;
                case SmartPhoneOpenMode.RecollectionSelect:
                    await OpenRecollectionSelectMenu(m_Args.InitialSelectedRecollection, cancellationToken);
                    break;
                case SmartPhoneOpenMode.Glossary:
                    await OpenGlossaryMenu(m_Args.InitialSelectedGlossary, cancellationToken);
                    break;
                case SmartPhoneOpenMode.Save:
                    await OpenSaveMenu(cancellationToken);
                    break;
                case SmartPhoneOpenMode.Load:
                    await OpenLoadMenu(cancellationToken);
                    break;
            }

            // If the caller cancelled while loading, stop before waiting on the view.
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            // Awaits the first true value from IsEntered, marking the end of the view's entry,
            // before passing control to the page.
            await m_View.IsEntered.Where(value => value).First();

            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            m_CurrentMenu!.SetEnabled(true);
        }

                /// <summary>
                /// Disables the page and hides key help before the exit animation. If cancellation
                /// comes during the animation, it returns without turning off input or disposing
                /// anything.
                /// </summary>
                public async UniTask Exit(CancellationToken cancellationToken = default)
        {
            m_CurrentMenu!.SetEnabled(false);

            m_View!.KeyHelpListView.Hide();

            // The animation stops when the caller cancels or when this menu is disposed, whichever
            // comes first.
            var cts = CancellationTokenSource.CreateLinkedTokenSource(m_CancellationDisposable.Token, cancellationToken);
            await m_View.PlayExitAnimation(cts.Token);
            if (cts.IsCancellationRequested)
            {
                return;
            }

            m_Inputtable!.IsInputEnabled = false;

            // Dispose runs only after the animation, because it cancels m_CancellationDisposable
            // and so the linked token the animation is using.
            Dispose();
        }

                /// <summary>
                /// Releases the current page, then the page bag, cancels pending transitions, then
                /// input and the phone asset. The hub presenter is a component that is never added
                /// to m_MenuDisposables, so this direct call is what releases it while the hub is
                /// showing.
                /// </summary>
                public void Dispose()
        {
            m_CurrentMenu!.Dispose();
            m_MenuDisposables.Dispose();
            m_CancellationDisposable.Dispose();
            m_Inputtable!.Dispose();
            m_Disposables.Dispose();
        }

                /// <summary>
                /// Forwards to whichever page is current and does nothing before any page exists.
                /// </summary>
                public void SetEnabled(bool isEnabled)
        {
            m_CurrentMenu?.SetEnabled(isEnabled);
        }

        /// <summary>
        /// With IsSingleMode set, cancelling a page closes the whole phone unless
        /// IsProhibitedToClose blocks it. Otherwise the page exits and the hub is rebuilt in its
        /// place.
        /// </summary>
        private void SubMenuCancelled()
        {
            if (m_Args.IsSingleMode)
            {
                if (!m_Args.IsProhibitedToClose)
                {
                    m_Cancelled.OnNext(Unit.Default);
                }
            }
            else
            {
                // Fire-and-forget on the menu-wide token, so disposing the menu abandons the
                // return to the hub.
                UniTask.Void(async token =>
                {
                    m_UserDataSelectMenu = null;
                    // Disabling before the exit animation keeps the old page from acting on input
                    // while it plays.
                    m_CurrentMenu!.SetEnabled(false);
                    m_View!.KeyHelpListView.Hide();
                    await m_CurrentMenu.Exit(token);
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }
                    // This disposes the old page's asset, presenter and subscriptions. It comes
                    // after Exit has completed so the page is not released during its own
                    // animation.
                    m_MenuDisposables.Clear();


                    // OpenHubMenu replaces m_CurrentMenu, so the SetEnabled below targets the new
                    // hub, not the page that just exited.
                    await OpenHubMenu(token);
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }
                    m_CurrentMenu.SetEnabled(true);
                }, m_CancellationDisposable.Token);
            }
        }

                /// <inheritdoc cref="ISmartPhoneMenuPresenter.SetUserMetaData"/>
        public void SetUserMetaData(IUserMetaData userMetaData)
        {
            // Only the save or load page accepts metadata; on any other page the update is
            // dropped.
            if (m_UserDataSelectMenu == null)
            {
                return;
            }

            m_UserDataSelectMenu.SetUserMetaData(userMetaData);
        }

        /// <summary>
        /// Shows only the cancel hint.
        /// </summary>
        private void ShowCoffeeLogHelp()
        {
            m_View!.KeyHelpListView.ShowKeyHelpListParams(
                KeyHelpViewModelFactory.Create(
                    "MID_HELP_MENU_CANCEL",
                    5));
        }

        /// <summary>
        /// Loads the coffee skill page under the view's MenuParent and makes it current. It is
        /// entered disabled and the caller enables it.
        /// </summary>
        private async UniTask OpenCoffeeSkillMenu(CancellationToken cancellationToken = default)
        {
            var handle = await ServiceLocator.Resolve<IAssetLoader>().InstantiateAsync("Menu/SmartPhone/CoffeeSkill", m_View!.MenuParent);
            handle.AddTo(m_MenuDisposables);

            var presenter = SkillListMenuFactory.CreateSkillListMenuPresenter(m_Args.CoffeeSkillViewModels, handle.Asset, m_View.KeyHelpListView);
            presenter.AddTo(m_MenuDisposables);

            m_CurrentMenu = presenter;
            m_CurrentMenu.Cancelled
                .Subscribe(_ =>
                {
                    SubMenuCancelled();
                })
                .AddTo(m_MenuDisposables);
            // Linking to the menu-wide token lets Dispose abort the page's entry even while the
            // caller's token is still live.
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(m_CancellationDisposable.Token, cancellationToken);
            await m_CurrentMenu.Enter(0, isInitialEnabled: false, cancellationToken: cts.Token);
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }
        }

        /// <summary>
        /// Opens the glossary page with progress from user data. When a master is given, focus
        /// starts on its row; otherwise it starts on the first row.
        /// </summary>
        private async UniTask OpenGlossaryMenu(IGlossaryMaster? initialSelectedMaster, CancellationToken cancellationToken = default)
        {
            var handle = await ServiceLocator.Resolve<IAssetLoader>().InstantiateAsync("Menu/SmartPhone/Glossary", m_View!.MenuParent);
            handle.AddTo(m_MenuDisposables);

            var presenter = GlossaryMenuFactory.CreateGlossaryMenuPresenter(m_Args.GlossaryMasters, m_Args.UserData.ModifiableGlossaryProgressCollection, handle.Asset, m_View.KeyHelpListView);
            presenter.AddTo(m_MenuDisposables);

            m_CurrentMenu = presenter;
            m_CurrentMenu.Cancelled
                .Subscribe(_ =>
                {
                    SubMenuCancelled();
                })
                .AddTo(m_MenuDisposables);

            var initialFocusIndex = 0;
            if (initialSelectedMaster != null)
            {
                // The presenter turns the master into its row index.
                initialFocusIndex = presenter.GetMenuItemIndexFromMaster(initialSelectedMaster);
            }
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(m_CancellationDisposable.Token, cancellationToken);
            await m_CurrentMenu.Enter(initialFocusIndex, isInitialEnabled: false, cancellationToken: cts.Token);
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }
        }

        /// <summary>
        /// Loads the hub, wires its cancel and decide streams, builds the item list and enters it
        /// disabled. Hub key help is shown only after entry completes.
        /// </summary>
        private async UniTask OpenHubMenu(CancellationToken cancellationToken = default)
        {
            var handle = await ServiceLocator.Resolve<IAssetLoader>().InstantiateAsync("Menu/SmartPhone/HubMenu", m_View!.MenuParent);
            handle.AddTo(m_MenuDisposables);

            // Unlike the other pages, the hub presenter is a component on the loaded asset rather
            // than something built by a factory.
            m_CurrentMenu = handle.Asset.GetComponent<IMenuPresenter>();
            m_CurrentMenu.Cancelled
                .Subscribe(HubMenuCancelled)
                .AddTo(m_MenuDisposables);
            m_CurrentMenu.Decided
                .Subscribe(HubMenuDecided)
                .AddTo(m_MenuDisposables);

            // Rebuilding here also refreshes m_HubMenuItems, which HubMenuDecided reads, so
            // enabled rows reflect the current user data each time the hub opens.
            var menuInitParams = ConstructHubMenuItems();

            using var cts = CancellationTokenSource.CreateLinkedTokenSource(m_CancellationDisposable.Token, cancellationToken);
            await m_CurrentMenu.Enter(0, isInitialEnabled: false, args: menuInitParams, cancellationToken: cts.Token);
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            ShowHubMenuKeyHelp();
        }

        /// <summary>
        /// Builds eight rows in SubMenu order, each a dictionary with IsEnabled, and gives each
        /// enabled row the next key in m_HubMenuItems. Example: with no glossary progress and no
        /// coffee skills but a message log and a filled slot, the list holds eight rows but the map
        /// holds six keys: 0 recollection, 1 message log, 2 save, 3 load, 4 option, 5 title.
        /// </summary>
        private IReadOnlyDictionary<string, object> ConstructHubMenuItems()
        {
            var menuListParam = new List<Dictionary<string, object>>();
            var itemCount = 0;

            // Cleared first because the hub is rebuilt each time a page returns to it.
            m_HubMenuItems.Clear();

            m_HubMenuItems.Add(itemCount++, SubMenu.RecollectionSelect);
            menuListParam.Add(new Dictionary<string, object>
            {
                ["IsEnabled"] = true,
            });
            // All is true for an empty dictionary, so glossary is disabled both when every
            // progress value is zero and when there is no progress at all.
            if (m_Args.UserData.GlossaryProgressCollection.ProgressDictionary.All(pair => pair.Value == 0))
            {
                menuListParam.Add(new Dictionary<string, object>
                {
                    ["IsEnabled"] = false,
                });
            }
            else
            {
                m_HubMenuItems.Add(itemCount++, SubMenu.Glossary);
                menuListParam.Add(new Dictionary<string, object>
                {
                    ["IsEnabled"] = true,
                });
            }

            // Coffee skills are disabled when there are no skill view models.
            if (m_Args.CoffeeSkillViewModels.Count == 0)
            {
                menuListParam.Add(new Dictionary<string, object>
                {
                    ["IsEnabled"] = false,
                });
            }
            else
            {
                m_HubMenuItems.Add(itemCount++, SubMenu.CoffeeSkill);
                menuListParam.Add(new Dictionary<string, object>
                {
                    ["IsEnabled"] = true,
                });
            }
            // The message log is disabled when it holds no commands.
            if (m_Args.MessageLog.Commands.Count == 0)
            {
                menuListParam.Add(new Dictionary<string, object>
                {
                    ["IsEnabled"] = false,
                });
            }
            else
            {
                m_HubMenuItems.Add(itemCount++, SubMenu.MessageLog);
                menuListParam.Add(new Dictionary<string, object>
                {
                    ["IsEnabled"] = true,
                });
            }

            m_HubMenuItems.Add(itemCount++, SubMenu.Save);
            menuListParam.Add(new Dictionary<string, object>
            {
                ["IsEnabled"] = true,
            });

            // Load is disabled when every slot is empty, and also when the slot list itself is
            // empty.
            if (m_Args.SaveSlotMetaDataList.All(metaData => metaData.IsEmpty()))
            {
                menuListParam.Add(new Dictionary<string, object>
                {
                    ["IsEnabled"] = false,
                });
            }
            else
            {
                m_HubMenuItems.Add(itemCount++, SubMenu.Load);
                menuListParam.Add(new Dictionary<string, object>
                {
                    ["IsEnabled"] = true,
                });
            }

            m_HubMenuItems.Add(itemCount++, SubMenu.Option);
            menuListParam.Add(new Dictionary<string, object>
            {
                ["IsEnabled"] = true,
            });

            // The last row stands for either returning to recollection select or returning to the
            // title. Only its icon and label change here, and HubMenuDecided picks the matching
            // dialog from the same flag.
            m_HubMenuItems.Add(itemCount++, SubMenu.Title);
            var titleItemParam = new Dictionary<string, object>
            {
                ["IsEnabled"] = true,
            };

            if (m_Args.CanReturnToRecollectionSelect)
            {
                titleItemParam["IconIndex"] = 0;
                titleItemParam["Text"] = ServiceLocator.Resolve<IMessageManager>().Get("MID_SMARTPHONE_APP_RETURN");
            }
            else
            {
                titleItemParam["IconIndex"] = 1;
                titleItemParam["Text"] = ServiceLocator.Resolve<IMessageManager>().Get("MID_SMARTPHONE_APP_TITLE");
            }
            menuListParam.Add(titleItemParam);

            // The hub reads its rows from the MenuItemList key.
            return new Dictionary<string, object>
            {
                ["MenuItemList"] = menuListParam,
            };
        }

        /// <summary>
        /// On the hub, cancel closes the phone unless closing is prohibited; otherwise it is
        /// ignored.
        /// </summary>
        private void HubMenuCancelled(Unit _)
        {
            if (!m_Args.IsProhibitedToClose)
            {
                m_Cancelled.OnNext(Unit.Default);
            }
        }

        /// <summary>
        /// Runs the transition on the menu-wide token. Option and Title open overlays above the hub
        /// and leave it current. Every other choice plays the view's transition, exits the hub and
        /// opens the new page.
        /// </summary>
        private void HubMenuDecided(int index)
        {
            // An index with no key throws KeyNotFoundException, for example one at or beyond the
            // count of enabled rows.
            var subMenu = m_HubMenuItems[index];

            UniTask.Void(async token =>
            {
                // The hub stays disabled for the whole transition. The overlays re-enable it
                // themselves when they close.
                m_CurrentMenu!.SetEnabled(false);
                m_View!.KeyHelpListView.Hide();
                if (subMenu == SubMenu.Option)
                {
                    await CreateOptionDialogAsync(token);
                }
                else if (subMenu == SubMenu.Title)
                {
                    if (m_Args.CanReturnToRecollectionSelect)
                    {
                        // These dialogs are not awaited; their own callbacks return control to the
                        // hub on No.
                        CreateReturnToRecollectionSelectDialog();
                    }
                    else
                    {
                        CreateReturnToTitleDialog();
                    }
                }
                else
                {
                    // The enum value chooses which transition animation the view plays.
                    await m_View.PlaySubMenuTransitionAnimation((int)subMenu, token);
                    if (token.IsCancellationRequested) 
                    {
                        return;
                    }

                    // The hub's exit is not awaited and the bag is cleared at once, so the hub's
                    // handle is disposed while the new page loads.
                    m_CurrentMenu.Exit(token).Forget();
                    m_MenuDisposables.Clear();

                    switch (subMenu)
                    {
                        case SubMenu.RecollectionSelect:
                            await OpenRecollectionSelectMenu(null,token);
                            break;
                        case SubMenu.Glossary:
                            await OpenGlossaryMenu(null, token);
                            break;
                        case SubMenu.CoffeeSkill:
                            await OpenCoffeeSkillMenu(token);
                            break;
                        case SubMenu.MessageLog:
                            await OpenMessageLog(token);
                            break;
                        case SubMenu.Save:
                            await OpenSaveMenu(token);
                            break;
                        case SubMenu.Load:
                            await OpenLoadMenu(token);
                            break;
                        default:
                            break;
                    }
                    if (token.IsCancellationRequested) 
                    {
                        return;
                    }
                    // m_CurrentMenu now refers to the page just opened.
                    m_CurrentMenu.SetEnabled(true);
                }
            }, m_CancellationDisposable.Token);
        }

        /// <summary>
        /// Returns the option menu's Enter task. The hub regains input and key help only when the
        /// option menu reports ExitFinished, not when this task completes.
        /// </summary>
        private UniTask CreateOptionDialogAsync(CancellationToken token)
        {
            // Kept in m_Disposables rather than the page bag, so it lives as long as the whole
            // phone.
            var option = m_Args.OptionMenuFactory.OpenOptionMenu().AddTo(m_Disposables);
            option.ExitFinished
                .Subscribe(_ =>
                {
                    m_CurrentMenu!.SetEnabled(true);
                    ShowHubMenuKeyHelp();
                })
                .AddTo(m_Disposables);
            return option.Enter(token);
        }

        /// <summary>
        /// Choice 0 is Yes and 1 is No, matching the array order. Yes stops the BGM, emits
        /// LoadDecided with 0 and closes the dialog. No closes the dialog and returns control to
        /// the hub.
        /// </summary>
        private void CreateReturnToRecollectionSelectDialog()
        {
            var message = ServiceLocator.Resolve<IMessageManager>();
            ServiceLocator.Resolve<IDialogManager>().CreateChoiceDialog(
                    message.Get("MID_DIALOG_LOAD_WARNING_TEXT"),
                    new[]
                    {
                        message.Get("MID_SYSTEM_YES"),
                        message.Get("MID_SYSTEM_NO"),
                    },
                    1)
                .Subscribe(result =>
                {
                    // Any other result does nothing, so the dialog stays up and the hub stays
                    // disabled.
                    switch (result)
                    {
                        case 0:
                            ServiceLocator.Resolve<ISoundPlayer>().StopBgm(2.0f);
                            m_LoadDecided.OnNext(0);
                            ServiceLocator.Resolve<IDialogManager>().ExitDialog();
                            break;
                        case 1:
                            ServiceLocator.Resolve<IDialogManager>().ExitDialog();
                            m_CurrentMenu!.SetEnabled(true);
                            ShowHubMenuKeyHelp();
                            break;
                        default:
                            break;
                    }
                })
                .AddTo(m_Disposables);
        }

        /// <summary>
        /// Same Yes/No flow as the recollection variant, but Yes starts a fire-and-forget change to
        /// the Title scene instead of emitting a result.
        /// </summary>
        private void CreateReturnToTitleDialog()
        {
            var message = ServiceLocator.Resolve<IMessageManager>();
            ServiceLocator.Resolve<IDialogManager>().CreateChoiceDialog(
                message.Get("MID_DIALOG_LOAD_WARNING_TEXT"),
                    new[]
                    {
                        message.Get("MID_SYSTEM_YES"),
                        message.Get("MID_SYSTEM_NO"),
                    },
                    1)
                .Subscribe(result =>
                {
                    switch (result)
                    {
                        case 0:
                            ServiceLocator.Resolve<ISoundPlayer>().StopBgm(2.0f);
                            ServiceLocator.Resolve<ISceneManager>().ChangeSceneAsync("Title", null).Forget();
                            ServiceLocator.Resolve<IDialogManager>().ExitDialog();
                            break;
                        case 1:
                            ServiceLocator.Resolve<IDialogManager>().ExitDialog();
                            m_CurrentMenu!.SetEnabled(true);
                            ShowHubMenuKeyHelp();
                           break;
                        default:
                            break;
                    }
                })
                .AddTo(m_Disposables);
        }

        /// <summary>
        /// Shows a single-button confirmation. Once it is acknowledged, the dialog closes and
        /// control returns to the hub.
        /// </summary>
        private void CreateUpdateDialog()
        {
            var message = ServiceLocator.Resolve<IMessageManager>();
            ServiceLocator.Resolve<IDialogManager>().CreateConfirmDialog(message.Get("MID_DIALOG_UPDATE"))
                .Subscribe(_ =>
                {
                    ServiceLocator.Resolve<IDialogManager>().ExitDialog();
                    m_CurrentMenu!.SetEnabled(true);
                    ShowHubMenuKeyHelp();
                })
                .AddTo(m_Disposables);
        }

        /// <summary>
        /// The cancel hint is left out when closing is prohibited, matching HubMenuCancelled, which
        /// ignores cancel in that case.
        /// </summary>
        private void ShowHubMenuKeyHelp()
        {
            if (m_Args.IsProhibitedToClose)
            {
                m_View!.KeyHelpListView.ShowKeyHelpListParams(
                    KeyHelpViewModelFactory.Create("MID_HELP_MENU_SELECT", 0, 1, 2, 3),
                    KeyHelpViewModelFactory.Create("MID_HELP_MENU_DECIDE", 4));
            }
            else
            {
                m_View!.KeyHelpListView.ShowKeyHelpListParams(
                    KeyHelpViewModelFactory.Create("MID_HELP_MENU_SELECT", 0, 1, 2, 3),
                    KeyHelpViewModelFactory.Create("MID_HELP_MENU_DECIDE", 4),
                    KeyHelpViewModelFactory.Create("MID_HELP_MENU_CANCEL", 5));
            }
        }

        /// <summary>
        /// Registers the page as m_UserDataSelectMenu so SetUserMetaData can reach it. A decided
        /// row is converted by the presenter into its save slot index and passed to LoadImpl.
        /// </summary>
        private async UniTask OpenLoadMenu(CancellationToken cancellationToken = default)
        {
            var handle = await ServiceLocator.Resolve<IAssetLoader>().InstantiateAsync("Menu/SmartPhone/LoadMenu", m_View!.MenuParent);
            handle.AddTo(m_MenuDisposables);

            var presenter = UserDataSelectMenuFactory.CreateLoadMenuPresenter(m_Args.SaveSlotMetaDataList, handle.Asset, m_Args.RecollectionMasters);
            m_UserDataSelectMenu = presenter;
            m_CurrentMenu = presenter;
            m_CurrentMenu.Cancelled
                .Subscribe(_ =>
                {
                    SubMenuCancelled();
                })
                .AddTo(m_MenuDisposables);

            m_CurrentMenu.Decided
                .Subscribe(index =>
                {
                    LoadImpl(presenter.GetMetaDataFromMenuItemIndex(index).SaveSlotIndex);
                })
                .AddTo(m_MenuDisposables);

            using var cts = CancellationTokenSource.CreateLinkedTokenSource(m_CancellationDisposable.Token, cancellationToken);
            await m_CurrentMenu.Enter(0, isInitialEnabled: false, cancellationToken: cts.Token);
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            ShowLoadMenuHelp();
        }

        /// <summary>
        /// Outside the title scene, a warning dialog must be confirmed before the slot is emitted.
        /// In the title scene it is emitted at once. The dialog subscription sits in the page bag,
        /// so leaving the page drops it.
        /// </summary>
        private void LoadImpl(int loadSlotIndex)
        {
            if (!m_Args.IsTitleScene)
            {
                var message = ServiceLocator.Resolve<IMessageManager>();
                ServiceLocator.Resolve<IDialogManager>().CreateChoiceDialog(
                    message.Get("MID_DIALOG_LOAD_WARNING_TEXT"),
                    new[]
                    {
                        message.Get("MID_SYSTEM_YES"),
                        message.Get("MID_SYSTEM_NO"),
                    },
                    1)
                    .Subscribe(index =>
                    {
                        switch (index)
                        {
                            case 0:
                                // The slot is emitted before the dialog closes, so subscribers see
                                // LoadDecided while the dialog is still open.
                                m_LoadDecided.OnNext(loadSlotIndex);
                                ServiceLocator.Resolve<IDialogManager>().ExitDialog();
                                break;
                            case 1:
                                ServiceLocator.Resolve<IDialogManager>().ExitDialog();
                                break;
                            default:
                                break;
                        }
                    })
                    .AddTo(m_MenuDisposables);
            }
            else
            {
                m_LoadDecided.OnNext(loadSlotIndex);
            }
        }

        /// <summary>
        /// Same hints as the recollection and save pages.
        /// </summary>
        private void ShowLoadMenuHelp()
        {
            m_View!.KeyHelpListView.ShowKeyHelpListParams(
                KeyHelpViewModelFactory.Create("MID_HELP_MENU_SELECT", 0, 1),
                KeyHelpViewModelFactory.Create("MID_HELP_MENU_DECIDE", 4),
                KeyHelpViewModelFactory.Create("MID_HELP_MENU_CANCEL", 5));
        }

        /// <summary>
        /// The log view is filled from m_Args.MessageLog before its presenter is created, and the
        /// page is then entered disabled like the others.
        /// </summary>
        private async UniTask OpenMessageLog(CancellationToken cancellationToken = default)
        {
            var handle = await ServiceLocator.Resolve<IAssetLoader>().InstantiateAsync("Menu/SmartPhone/MessageLog", m_View!.MenuParent);
            handle.AddTo(m_MenuDisposables);

            var view = handle.Asset.GetComponent<IMessageLogView>();
            view.InitializeView(m_Args.MessageLog);
            var presenter = MessageLogPresenterFactory.Create(handle.Asset, m_View.KeyHelpListView);
            presenter.AddTo(m_MenuDisposables);

            m_CurrentMenu = presenter;
            m_CurrentMenu.Cancelled
                .Subscribe(_ =>
                {
                    SubMenuCancelled();
                })
                .AddTo(m_MenuDisposables);
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(m_CancellationDisposable.Token, cancellationToken);
            await m_CurrentMenu.Enter(0, isInitialEnabled: false, cancellationToken: cts.Token);
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }
        }

        /// <summary>
        /// Initial focus is the recollection focused when this page was last cancelled, otherwise
        /// the requested initial one, otherwise the first row.
        /// </summary>
        private async UniTask OpenRecollectionSelectMenu(IRecollectionMaster? initialSelectedMaster, CancellationToken cancellationToken = default)
        {
            var handle = await ServiceLocator.Resolve<IAssetLoader>().InstantiateAsync("Menu/SmartPhone/RecollectionSelect", m_View!.MenuParent);
            handle.AddTo(m_MenuDisposables);

            var presenter = RecollectionSelectMenuFactory.CreateRecollectionSelectMenuPresenter(m_Args.RecollectionMasters, m_Args.UserData.ModifiableRecollectionProgressCollection, handle.Asset);
            presenter.AddTo(m_MenuDisposables);

            m_CurrentMenu = presenter;
            m_CurrentMenu.Cancelled
                .Subscribe(_ =>
                {
                    // Captured before returning to the hub so that reopening this page lands on
                    // the same row.
                    m_LastFocusedMaster = presenter.GetMasterFromMenuItemIndex(presenter.FocusingIndex.Value);
                    SubMenuCancelled();
                })
                .AddTo(m_MenuDisposables);

            m_CurrentMenu.Decided
                .Subscribe(index =>
                {
                    // The decided row is converted to its master and emitted. This class does not
                    // change pages in response.
                    m_RecollectionDecided.OnNext(presenter.GetMasterFromMenuItemIndex(index));
                })
                .AddTo(m_MenuDisposables);

            var initialFocusIndex = 0;
            if (m_LastFocusedMaster != null) 
            {
                initialFocusIndex = presenter.GetMenuItemFromMaster(m_LastFocusedMaster);
            }
            else if (initialSelectedMaster != null)
            {
                initialFocusIndex = presenter.GetMenuItemFromMaster(initialSelectedMaster);
            }

            using var cts = CancellationTokenSource.CreateLinkedTokenSource(m_CancellationDisposable.Token, cancellationToken);
            await m_CurrentMenu.Enter(initialFocusIndex, isInitialEnabled: false, cancellationToken: cts.Token);
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            ShowRecollectionSelectHelp();
        }

        /// <summary>
        /// Same hints as the load and save pages.
        /// </summary>
        private void ShowRecollectionSelectHelp()
        {
            m_View!.KeyHelpListView.ShowKeyHelpListParams(
                KeyHelpViewModelFactory.Create("MID_HELP_MENU_SELECT", 0, 1),
                KeyHelpViewModelFactory.Create("MID_HELP_MENU_DECIDE", 4),
                KeyHelpViewModelFactory.Create("MID_HELP_MENU_CANCEL", 5));
        }

        /// <summary>
        /// Mirrors OpenLoadMenu, but a decided row's metadata goes to SaveImpl.
        /// </summary>
        private async UniTask OpenSaveMenu(CancellationToken cancellationToken = default)
        {
            var handle = await ServiceLocator.Resolve<IAssetLoader>().InstantiateAsync("Menu/SmartPhone/SaveMenu", m_View!.MenuParent);
            handle.AddTo(m_MenuDisposables);

            var presenter = UserDataSelectMenuFactory.CreateSaveMenuPresenter(m_Args.SaveSlotMetaDataList, handle.Asset, m_Args.RecollectionMasters);
            m_UserDataSelectMenu = presenter;
            m_CurrentMenu = presenter;
            m_CurrentMenu.Cancelled
                .Subscribe(_ =>
                {
                    SubMenuCancelled();
                })
                .AddTo(m_MenuDisposables);

            m_CurrentMenu.Decided
                .Subscribe(index =>
                {
                    SaveImpl(presenter.GetMetaDataFromMenuItemIndex(index));
                })
                .AddTo(m_MenuDisposables);

            using var cts = CancellationTokenSource.CreateLinkedTokenSource(m_CancellationDisposable.Token, cancellationToken);
            await m_CurrentMenu.Enter(0, isInitialEnabled: false, cancellationToken: cts.Token);
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            ShowSaveMenuHelp();
        }

        /// <summary>
        /// An empty slot is emitted at once, while an occupied one needs overwrite confirmation
        /// first. Only SaveSlotIndex is emitted; this class performs no save itself.
        /// </summary>
        private void SaveImpl(IUserMetaData metaData)
        {
            if (!metaData.IsEmpty())
            {
                var message = ServiceLocator.Resolve<IMessageManager>();
                ServiceLocator.Resolve<IDialogManager>().CreateChoiceDialog(message.Get("MID_DIALOG_SAVE_OVERWRITE_TEXT"), new[] { message.Get("MID_SYSTEM_YES"), message.Get("MID_SYSTEM_NO") }, 1)
                    .Subscribe(index =>
                    {
                        switch (index)
                        {
                            case 0:
                                // Yes emits the slot and then closes the dialog; No just closes
                                // it.
                                m_SaveDecided.OnNext(metaData.SaveSlotIndex);
                                ServiceLocator.Resolve<IDialogManager>().ExitDialog();
                                break;
                            case 1:
                                ServiceLocator.Resolve<IDialogManager>().ExitDialog();
                                break;
                            default:
                                break;
                        }
                    })
                    .AddTo(m_MenuDisposables);
            }
            else
            {
                m_SaveDecided.OnNext(metaData.SaveSlotIndex);
            }
        }

        /// <summary>
        /// Same hints as the load and recollection pages.
        /// </summary>
        private void ShowSaveMenuHelp()
        {
            m_View!.KeyHelpListView.ShowKeyHelpListParams(
                KeyHelpViewModelFactory.Create("MID_HELP_MENU_SELECT", 0, 1),
                KeyHelpViewModelFactory.Create("MID_HELP_MENU_DECIDE", 4),
                KeyHelpViewModelFactory.Create("MID_HELP_MENU_CANCEL", 5));
        }
        public void Focus(int focusIndex)
        {
        }
    }
}
