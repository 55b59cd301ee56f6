/*
 * Runs the phone menu from the console. Main calls Start, then passes each typed line to Type,
 * which presses the matching button and advances the player loop sixty frames. Start registers the
 * prefabs and services, starts a BGM source and builds a key-help hint. It also adds an input
 * layer at priority 0 that, on the phone button, reads the JSON file and passes the result to
 * OpenPhone. OpenPhone builds the menu and reports its events on the console. The converters and
 * small records give the menu's interface-typed arguments concrete types, and OptionMenu is the
 * option page that opens from the menu.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Subjects;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using Ccc.Glossary.Model;
using Ccc.Option;
using Ccc.Recollection.Model;
using Ccc.SmartPhone;
using Ccc.Talk.Model;
using Ccc.UI.Dialog;
using Ccc.UserData.Model;
using Cysharp.Threading.Tasks;
using HeavisideCreations.Asset;
using HeavisideCreations.Input;
using HeavisideCreations.Message;
using HeavisideCreations.Scene;
using HeavisideCreations.ServiceLocator;
using HeavisideCreations.Sound;
using HeavisideCreations.Sts;
using HeavisideCreations.UI.KeyHelp;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// The host's part and the caller's: it registers the prefabs and the services, shows the phone hint, turns typed
	/// lines into buttons and runs a second of frames after each, and opens the phone from a JSON file of the
	/// caller's data.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Maps typed words to the button ids InputtableFactory uses; any word not listed presses
		/// nothing.
		/// </summary>
		static readonly Dictionary<string, int> s_Buttons = new Dictionary<string, int>
		{
			["up"] = 0, ["down"] = 1, ["left"] = 2, ["right"] = 3, ["decide"] = 4, ["cancel"] = 5, ["phone"] = 9,
		};

		/// <summary>
		/// Enums are read by name. Each As pair lets a property typed as the interface be read from
		/// JSON as the record beside it; for example, an IUserMetaData value is read as a Slot.
		/// </summary>
		static readonly JsonSerializerOptions s_JsonOptions = new JsonSerializerOptions
		{
			Converters =
			{
				new JsonStringEnumConverter(),
				new As<IRecollectionMaster, Chapter>(),
				new As<IGlossaryMaster, Entry>(),
				new As<IModifiableUserData, UserData>(),
				new As<IUserMetaData, Slot>(),
				new As<IMessageLog, MessageLog>(),
				new As<IViewModel, Skill>(),
			},
		};

		public static void Main(string[] args)
		{
			// The phone JSON path is the first command-line argument; without one, args[0] throws
			// before anything is registered.
			Start(args[0]);
			Console.WriteLine("Type up, down, left, right, decide, cancel or phone.");
			// Loops until standard input ends; every line, known or not, costs sixty frames.
			for (var line = Console.ReadLine(); line != null; line = Console.ReadLine())
			{
				Type(line);
			}
			// Runs 180 more frames, three times what Type runs per line, before Main returns.
			RunFrames(180);
		}

		public static void Start(string phoneFile)
		{
			// Prefabs and services are registered before anything instantiates or resolves them;
			// DialogManager, for one, resolves IAssetLoader and IMessageManager from the locator.
			SmartPhonePrefabs.Register();
			ServiceLocator.Register<IAssetLoader>(new AssetLoader());
			ServiceLocator.Register<IMessageManager>(new MessageManager());
			ServiceLocator.Register<IDialogManager>(new DialogManager());
			ServiceLocator.Register<ISceneManager>(new HeavisideCreations.Scene.SceneManager());
			var sound = new GameObject("Sound");
			var bgm = sound.AddComponent<AudioSource>();
			// The anonymous object sets SoundPlayer's m_BgmSource field to the source that is
			// started on the next line.
			ServiceLocator.Register<ISoundPlayer>(sound.AddComponent<SoundPlayer>(new { m_BgmSource = bgm }));
			bgm.Play();
			var hint = new GameObject("PhoneHint");
			hint.AddComponent<KeyHelpListView>(new { m_Text = hint.AddComponent<Text>() });
			hint.AddComponent<SmartPhoneKeyHelpView>();
			// This layer gets the phone button only when no enabled layer with a handler has a
			// higher priority. The file is read again on each press, so changes to it appear the
			// next time the phone opens.
			var phoneInput = InputtableFactory.CreateInputtable(0, 0, button =>
			{
				if (button == 9)
				{
					OpenPhone(Load(phoneFile));
				}
			}).AddTo(hint);
			// Layers start disabled, and ButtonDown only considers enabled ones.
			phoneInput.IsInputEnabled = true;
			RunFrames(1);
		}

		public static void Type(string line)
		{
			// The line is trimmed, so " decide " presses 4, but the dictionary's default comparer
			// is case-sensitive, so "Decide" presses nothing.
			if (s_Buttons.TryGetValue(line.Trim(), out var button))
			{
				InputtableFactory.ButtonDown(button);
			}
			// The frames run even when the word matched no button.
			RunFrames(60);
		}

		public static void RunFrames(int count)
		{
			for (var i = 0; i < count; i++)
			{
				PlayerLoop.RunFrame();
			}
		}

		public static SmartPhoneMenuArgs Load(string phoneFile)
		{
			var args = JsonSerializer.Deserialize<SmartPhoneMenuArgs>(File.ReadAllText(phoneFile), s_JsonOptions);
			// Assigned after deserializing, so the option page is this type whatever the file
			// holds.
			args.OptionMenuFactory = new OptionMenuFactory();
			return args;
		}

		/// <summary>
		/// Answers Cancelled with Exit, and SaveDecided with the slot's new metadata: saved in the initially
		/// selected chapter.
		/// </summary>
		public static void OpenPhone(SmartPhoneMenuArgs args)
		{
			var menu = SmartPhoneMenuFactory.CreateSmartPhoneMenu(args);
			menu.RecollectionDecided.Subscribe(master => Console.WriteLine("RecollectionDecided: " + master.Title));
			menu.LoadDecided.Subscribe(slot => Console.WriteLine("LoadDecided: " + slot));
			menu.SaveDecided.Subscribe(slot =>
			{
				Console.WriteLine("SaveDecided: " + slot);
				// Finds the key of the first master equal to the initial selection, or -1 if none
				// matches. Equals on Chapter records compares Title. For example, with masters {1:
				// "A", 2: "B"} and an initial "B", saving to slot 3 gives Slot(3, 2); with no
				// match the new Slot is empty.
				var chapter = args.RecollectionMasters.Where(pair => pair.Value.Equals(args.InitialSelectedRecollection)).Select(pair => pair.Key).DefaultIfEmpty(-1).First();
				menu.SetUserMetaData(new Slot(slot, chapter));
			});
			menu.Cancelled.Subscribe(_ =>
			{
				Console.WriteLine("Cancelled");
				// Exit is started inside the subscription and not awaited.
				menu.Exit().Forget();
			});
			menu.Enter(0).Forget();
		}

		/// <summary>
		/// Maps an interface to one record for System.Text.Json. Read builds a TRecord, and Write
		/// casts back, so writing a value of any other implementation throws InvalidCastException.
		/// </summary>
		sealed class As<TInterface, TRecord> : JsonConverter<TInterface> where TRecord : TInterface
		{
			public override TInterface Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
			{
				return JsonSerializer.Deserialize<TRecord>(ref reader, options);
			}

			public override void Write(Utf8JsonWriter writer, TInterface value, JsonSerializerOptions options)
			{
				JsonSerializer.Serialize(writer, (TRecord)value, options);
			}
		}
	}

	public sealed record Chapter(string Title) : IRecollectionMaster;

	public sealed record Entry(string Title, string Description) : IGlossaryMaster;

	/// <summary>
	/// RecollectionId defaults to -1, so Slot(2) is empty; any negative id counts as empty.
	/// </summary>
	public sealed record Slot(int SaveSlotIndex, int RecollectionId = -1) : IUserMetaData
	{
		public bool IsEmpty()
		{
			return RecollectionId < 0;
		}
	}

	public sealed record MessageLog(IReadOnlyList<string> Commands) : IMessageLog;

	public sealed record Progress(IReadOnlyDictionary<int, int> ProgressDictionary) : IProgressCollection;

	/// <summary>
	/// Both glossary properties return the same Progress object.
	/// </summary>
	public sealed record UserData(Progress Glossary, Progress Recollection) : IModifiableUserData
	{
		public IProgressCollection GlossaryProgressCollection => Glossary;
		public IProgressCollection ModifiableGlossaryProgressCollection => Glossary;
		public IProgressCollection ModifiableRecollectionProgressCollection => Recollection;
	}

	public sealed record Skill(string Text) : IViewModel
	{
		public IReadOnlyDictionary<string, object> ExposeArgs()
		{
			// Builds a new dictionary on each call, with every skill enabled.
			return new Dictionary<string, object> { ["Text"] = Text, ["IsEnabled"] = true };
		}
	}

	/// <summary>
	/// A plain option menu: it says it is open and closes on cancel.
	/// </summary>
	sealed class OptionMenuFactory : IOptionMenuFactory
	{
		public IOptionMenu OpenOptionMenu()
		{
			return new OptionMenu();
		}
	}

	/// <summary>
	/// Its input layer has priority and blocking priority 40, so while it is enabled no layer with
	/// a priority below 40 gets a button.
	/// </summary>
	sealed class OptionMenu : IOptionMenu
	{
		readonly Subject<Unit> m_ExitFinished = new Subject<Unit>();
		IControllableInputtable m_Inputtable;

		public IObservable<Unit> ExitFinished => m_ExitFinished;

		public UniTask Enter(CancellationToken cancellationToken)
		{
			Console.WriteLine("Options: open (cancel closes)");
			m_Inputtable = InputtableFactory.CreateInputtable(40, 40, button =>
			{
				if (button == 5)
				{
					// The layer is removed before ExitFinished fires, so buttons pressed after
					// that go to other layers.
					Dispose();
					Console.WriteLine("Options: closed");
					m_ExitFinished.OnNext(Unit.Default);
				}
			});
			m_Inputtable.IsInputEnabled = true;
			return UniTask.CompletedTask;
		}

		public void Dispose()
		{
			// Null before Enter, so disposing a menu that was never entered does nothing.
			m_Inputtable?.Dispose();
		}
	}
}
