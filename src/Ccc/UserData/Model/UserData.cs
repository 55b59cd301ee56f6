using System.Collections.Generic;

namespace Ccc.UserData.Model
{
	public interface IUserMetaData
	{
		int SaveSlotIndex { get; }

		/// <summary>
		/// The key of the chapter the slot was saved in.
		/// </summary>
		int RecollectionId { get; }

		bool IsEmpty();
	}

	public interface IProgressCollection
	{
		IReadOnlyDictionary<int, int> ProgressDictionary { get; }
	}

	public interface IModifiableUserData
	{
		IProgressCollection GlossaryProgressCollection { get; }
		IProgressCollection ModifiableGlossaryProgressCollection { get; }
		IProgressCollection ModifiableRecollectionProgressCollection { get; }
	}
}
