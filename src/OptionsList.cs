/*
 * Asset holding a list of conditional options; Initialize replaces that list with the result of
 * CreateInstances and then initializes each entry in it.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Options List", menuName = "Data/Options List")]
public class OptionsList : ScriptableObject {
	public List<ConditionalOption> options = new List<ConditionalOption>();

	public void Initialize()
	{
		options = options.CreateInstances();
		foreach (var option in options)
		{
			option.InitializeInstance();
		}
	}
}
