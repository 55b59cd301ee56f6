/*
 * xUnit tests that drive the smartphone menu with simulated button input and check the text
 * transcript in Screen, which records focus changes, animations, dialogs and reported decisions.
 * Most tests call Open with option overrides or a phone file, press keys by name through Type, and
 * then search Screen for expected lines. Clear empties the transcript between phases, so later
 * asserts see only the output of later input. Hub, Page and KeyHelp are prefixes that each
 * assertion joins to the row or page it checks.
 */
using Ccc.SmartPhone;
using Example;
using HeavisideCreations.Input;
using Xunit;

namespace Tests
{
	public sealed class PhoneTests : PhoneTest
	{
		[Fact]
		public void StartShowsThePhoneHint()
		{
			// The hint is already in the transcript before any input is sent.
			Assert.Contains("PhoneHint: \"[Phone] Open the phone\"", Screen);
		}

		[Fact]
		public void PhoneOpensOnTheHubWhichTakesInputOnlyAfterTheEnterAnimation()
		{
			// All three button-down calls are queued before the single frame below runs.
			InputtableFactory.ButtonDown(9);
			InputtableFactory.ButtonDown(3);
			InputtableFactory.ButtonDown(9);
			Program.RunFrames(1);
			// IndexOf equal to LastIndexOf means the shown line appears at most once, even though
			// the phone button was pressed twice.
			Assert.Equal(Screen.IndexOf("SmartPhoneMenu: shown"), Screen.LastIndexOf("SmartPhoneMenu: shown"));
			Assert.Contains("SmartPhoneMenu/Base: play Start", Screen);
			// No hub row is focused yet, so the first input after the enter animation is what
			// moves focus onto Item1.
			Assert.DoesNotContain(Hub + "Item1: <Focused>", Screen);
			Type("right");
			Assert.Contains(Hub + "Item1: <Focused>", Screen);
			Assert.Contains(Hub + "Item7: \"Title\"", Screen);
			Assert.Contains(Hub + "Item7/Icon: <Title>", Screen);
			Assert.Contains(KeyHelp + "\"[Up/Down/Left/Right] Select  [Decide] Decide  [Cancel] Back\"", Screen);
		}

		[Fact]
		public void HubDisablesRowsWithNothingInThemAndTheCursorSkipsThem()
		{
			// With title.json, rows 1 to 3 have nothing in them, and Item7 becomes Chapter Select
			// with a Return icon.
			Open(phoneFile: "title.json");
			Assert.Contains(Hub + "Item1: <Disabled>", Screen);
			Assert.Contains(Hub + "Item2: <Disabled>", Screen);
			Assert.Contains(Hub + "Item3: <Disabled>", Screen);
			Assert.DoesNotContain(Hub + "Item5: <Disabled>", Screen);
			Assert.Contains(Hub + "Item7: \"Chapter Select\"", Screen);
			Assert.Contains(Hub + "Item7/Icon: <Return>", Screen);
			Type("right");
			// No Item0 Normal line means right did not move focus off Item0, because the rows to
			// its right are disabled.
			Assert.DoesNotContain(Hub + "Item0: <Normal>", Screen);
			Type("down", "decide");
			Assert.Contains(Page + "SaveMenu: shown", Screen);
		}

		[Fact]
		public void LoadRowIsDisabledWhileEverySlotIsEmpty()
		{
			// A single Slot(0) leaves every slot empty, so only the Load row (Item5) is disabled.
			Open(args => args.SaveSlotMetaDataList = new[] { new Slot(0) });
			Assert.Contains(Hub + "Item5: <Disabled>", Screen);
			Assert.DoesNotContain(Hub + "Item1: <Disabled>", Screen);
		}

		[Fact]
		public void CancelAtTheHubClosesThePhoneAndPhoneOpensItAgain()
		{
			Type("phone", "cancel");
			// The order matters here: the cancel report comes first, then the key help hides, then
			// the Finish animation plays.
			Assert.Contains("Cancelled\n" + KeyHelp + "hidden\nSmartPhoneMenu/Base: play Finish", Screen);
			Assert.Contains("SmartPhoneMenu: destroyed", Screen);
			// Clearing makes sure the shown line checked below comes from the second open.
			Clear();
			Type("phone");
			Assert.Contains("SmartPhoneMenu: shown", Screen);
		}

		[Fact]
		public void ProhibitedToCloseIgnoresCancelAndLeavesItOutOfTheKeyHelp()
		{
			Open(args => args.IsProhibitedToClose = true);
			Type("cancel");
			Assert.DoesNotContain("Cancelled", Screen);
			Assert.Contains(KeyHelp + "\"[Up/Down/Left/Right] Select  [Decide] Decide\"", Screen);
		}

		[Fact]
		public void ChapterSelectSkipsLockedChaptersAndReportsTheDecidedOne()
		{
			Open();
			Type("decide");
			// The transition icon is set before the EnterSubMenu animation plays.
			Assert.Contains("SmartPhoneMenu/TransitionIcon: <RecollectionSelect>\nSmartPhoneMenu/Base: play EnterSubMenu", Screen);
			Assert.Contains(Page + "RecollectionSelect/Item2: <Disabled>", Screen);
			Assert.Contains(KeyHelp + "\"[Up/Down] Select  [Decide] Decide  [Cancel] Back\"", Screen);
			// Item2 is disabled, so two downs from Item0 skip it and land on the fourth chapter.
			Type("down", "down", "decide");
			Assert.Contains("RecollectionDecided: Chapter 4: Last Light", Screen);
		}

		[Fact]
		public void ChapterSelectReopensOnTheChapterItWasLeftOnRatherThanTheInitialOne()
		{
			Open(args => args.OpenMode = SmartPhoneOpenMode.RecollectionSelect);
			Assert.Contains(Page + "RecollectionSelect/Item1: <Focused>", Screen);
			Type("up", "cancel");
			Assert.Contains(Page + "HubMenu: shown", Screen);
			Clear();
			Type("decide");
			// After Clear, focus returns to Item0, where the list was left, and not to the initial
			// Item1.
			Assert.Contains(Page + "RecollectionSelect/Item0: <Focused>", Screen);
			Assert.DoesNotContain("Item1: <Focused>", Screen);
		}

		[Fact]
		public void GlossaryShowsTheFocusedDescriptionWithItsOwnKeyHelp()
		{
			Open();
			Type("right", "decide");
			Assert.Contains(Page + "Glossary/Item1: <Disabled>", Screen);
			Assert.Contains(KeyHelp + "\"[Up/Down] Select  [Cancel] Back\"", Screen);
			Type("down");
			Assert.Contains(Page + "Glossary/Description: \"Tasting coffees side by side.\"", Screen);
		}

		[Fact]
		public void SingleModeOpensOnTheInitialEntryAndCancelClosesThePhone()
		{
			Open(args =>
			{
				args.OpenMode = SmartPhoneOpenMode.Glossary;
				args.IsSingleMode = true;
			});
			// Single mode starts on the requested page's initial entry and never shows the hub.
			Assert.Contains(Page + "Glossary/Item2: <Focused>", Screen);
			Type("cancel");
			Assert.Contains("Cancelled", Screen);
			Assert.DoesNotContain("HubMenu", Screen);
		}

		[Fact]
		public void SingleModeCancelIsIgnoredWhenClosingIsProhibited()
		{
			Open(args =>
			{
				args.OpenMode = SmartPhoneOpenMode.RecollectionSelect;
				args.IsSingleMode = true;
				args.IsProhibitedToClose = true;
			});
			Type("cancel");
			// Cancel is still ignored when single mode and a close prohibition are both set.
			Assert.DoesNotContain("Cancelled", Screen);
			Assert.DoesNotContain("HubMenu", Screen);
		}

		[Fact]
		public void CoffeeSkillsListEachSkillAndCancelReturnsToTheHub()
		{
			Open();
			Type("right", "right", "decide");
			Assert.Contains(Page + "CoffeeSkill/Item1: \"Fine Grind\"", Screen);
			Assert.Contains(KeyHelp + "\"[Up/Down] Select  [Cancel] Back\"", Screen);
			Type("cancel");
			Assert.Contains(Page + "CoffeeSkill: destroyed\n" + Page + "HubMenu: shown", Screen);
		}

		[Fact]
		public void MessageLogMovesThroughTheLinesAndCancelReturnsToTheHub()
		{
			Open();
			Type("right", "right", "right", "decide");
			Assert.Contains(Page + "MessageLog/Item2: \"Master: Coming right up.\"", Screen);
			// Two downs from Item0 reach Item2.
			Type("down", "down");
			Assert.Contains(Page + "MessageLog/Item2: <Focused>", Screen);
			Type("cancel");
			Assert.Contains(Page + "MessageLog: destroyed\n" + Page + "HubMenu: shown", Screen);
		}

		[Fact]
		public void SavingToAnEmptySlotReportsAtOnceAndTheRowShowsTheNewSave()
		{
			Open();
			Type("down", "decide", "decide");
			// Slot 0 is empty, so the decision is reported with no dialog and the row then shows
			// the new save's chapter.
			Assert.Contains("SaveDecided: 0\n" + Page + "SaveMenu/Item0: \"Chapter 2: Rain at the Counter\"", Screen);
			Assert.DoesNotContain("Dialog", Screen);
		}

		[Fact]
		public void OverwritingASlotAsksFirstWithNoFocused()
		{
			Open(args => args.OpenMode = SmartPhoneOpenMode.Save);
			Type("down", "decide");
			Assert.Contains("Dialog: \"Overwrite this save?\"", Screen);
			Assert.Contains("Dialog/Item1: <Focused>", Screen);
			// Deciding on the focused No closes the dialog without saving, and down then moves
			// focus from Item1 to Item2.
			Type("decide", "down");
			Assert.Contains("Dialog: destroyed\n" + Page + "SaveMenu/Item1: <Normal>", Screen);
			Assert.DoesNotContain("SaveDecided", Screen);
			// Item2 asks again, up selects the other dialog answer, and only then is slot 2
			// reported.
			Type("decide", "up", "decide");
			Assert.Contains("SaveDecided: 2", Screen);
		}

		[Fact]
		public void LoadingOutsideTheTitleSceneWarnsAndReportsTheSlotsOwnIndex()
		{
			Open(args => args.OpenMode = SmartPhoneOpenMode.Load);
			// Item0 is disabled, so focus starts on Item1.
			Assert.Contains(Page + "LoadMenu/Item0: <Disabled>", Screen);
			Type("decide");
			Assert.Contains("Dialog: \"Progress since your last save will be lost. Continue?\"", Screen);
			Type("up", "decide");
			// The load is reported before the dialog is destroyed.
			Assert.Contains("LoadDecided: 1\nDialog: destroyed", Screen);
		}

		[Fact]
		public void LoadingInTheTitleSceneReportsAtOnce()
		{
			Open(args =>
			{
				args.OpenMode = SmartPhoneOpenMode.Load;
				args.IsTitleScene = true;
			});
			// With the title-scene flag, down from Item1 reaches Item2 and the load is reported
			// with no warning.
			Type("down", "decide");
			Assert.Contains("LoadDecided: 2", Screen);
			Assert.DoesNotContain("Dialog", Screen);
		}

		[Fact]
		public void OptionsOpenTheCallersMenuAndTheHubTakesInputAgainAfterIt()
		{
			Open();
			Type("down", "right", "right", "decide");
			Assert.Contains("Options: open", Screen);
			Clear();
			Type("right", "cancel");
			// Exact equality shows that the right pressed while the options menu was open reached
			// nothing in the hub.
			Assert.Equal("Options: closed\n" + KeyHelp + "shown\n", Screen);
			Type("right");
			Assert.Contains(Hub + "Item7: <Focused>", Screen);
		}

		[Fact]
		public void ReturningToTitleFadesTheBgmOverTwoSecondsAndLoadsTheTitleScene()
		{
			Open();
			// Decide on this row opens the dialog, up selects the confirming answer, and decide
			// confirms it.
			Type("down", "right", "right", "right", "decide", "up", "decide");
			Assert.Contains("scene Title loaded\nDialog: destroyed", Screen);
			Assert.DoesNotContain("Sound: audio stopped", Screen);
			// The audio stops only after 61 more frames have run.
			Program.RunFrames(61);
			Assert.Contains("Sound: audio stopped", Screen);
		}

		[Fact]
		public void ReturningToChapterSelectReportsLoadOfSlotZeroAndNoGoesBackToTheHub()
		{
			Open(phoneFile: "title.json");
			// The second decide accepts the dialog's default No, which shows the hub key help
			// again.
			Type("down", "right", "right", "right", "decide", "decide");
			Assert.Contains("Dialog: destroyed\n" + KeyHelp + "shown", Screen);
			Type("decide", "up", "decide");
			// Confirming instead reports a load of slot 0.
			Assert.Contains("LoadDecided: 0", Screen);
		}
	}
}
