/*
 * Shows the smartphone key help list on start, using parameters built from a message id.
 */
using HeavisideCreations;
using HeavisideCreations.UI.KeyHelp;
using UnityEngine;

namespace Ccc.SmartPhone
{
	public class SmartPhoneKeyHelpView : MonoBehaviourEx
	{
		void Start()
		{
			GetComponent<IKeyHelpListView>().ShowKeyHelpListParams(KeyHelpViewModelFactory.Create("MID_HELP_SMARTPHONE", 9));
		}
	}
}
