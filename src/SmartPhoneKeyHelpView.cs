using HeavisideCreations;
using HeavisideCreations.UI.KeyHelp;
using UnityEngine;

namespace Ccc.SmartPhone
{
	public class SmartPhoneKeyHelpView : MonoBehaviourEx
	{
		void Start()
		{
			// Shows a single key-help entry when the component starts, and needs an
			// IKeyHelpListView on the same object.
			GetComponent<IKeyHelpListView>().ShowKeyHelpListParams(new IKeyHelpViewModel[] { KeyHelpViewModelFactory.Create("MID_HELP_SMARTPHONE", new int[] { 9 }) });
		}
	}
}
