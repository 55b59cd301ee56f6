/*
 * Settings and data handed to the smartphone menu at creation: the screen to open first, flags
 * that limit navigation and closing, initial selections, and the user data, master tables, logs
 * and save metadata the menu works with.
 */
using System.Collections.Generic;
using Ccc.Coffee.Model;
using Ccc.Glossary.Model;
using Ccc.Option;
using Ccc.Recollection.Model;
using Ccc.Talk.Model;
using Ccc.UserData.Model;
using HeavisideCreations.Sts;

namespace Ccc.SmartPhone
{
	/// <summary>
	/// Screen the menu opens on; because AppTop is the first member, it is also the value an unset
	/// OpenMode holds.
	/// </summary>
	public enum SmartPhoneOpenMode
	{
		AppTop,
		RecollectionSelect,
		Glossary,
		Save,
		Load
	}

	/// <summary>
	/// Plain settable properties with no checks: any reference left unset stays null and every flag
	/// stays false.
	/// </summary>
	public sealed class SmartPhoneMenuArgs
	{
		public SmartPhoneOpenMode OpenMode { get; set; }
		public bool IsSingleMode { get; set; }
		public bool IsTitleScene { get; set; }
		public bool IsProhibitedToClose { get; set; }
		public bool CanReturnToRecollectionSelect { get; set; }
		public IRecollectionMaster InitialSelectedRecollection { get; set; }
		public IGlossaryMaster InitialSelectedGlossary { get; set; }
		public ICoffeeLog CoffeeLog { get; set; }
		public IOptionMenuFactory OptionMenuFactory { get; set; }
		public IModifiableUserData UserData { get; set; }
		public IReadOnlyDictionary<int, IRecollectionMaster> RecollectionMasters { get; set; }
		public IReadOnlyDictionary<int, IGlossaryMaster> GlossaryMasters { get; set; }
		public IReadOnlyList<IViewModel> CoffeeSkillViewModels { get; set; }
		public IMessageLog MessageLog { get; set; }
		public IReadOnlyList<IUserMetaData> SaveSlotMetaDataList { get; set; }
	}
}
