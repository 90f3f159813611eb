/*
 * On a market option entry: stands for the entry's enter and exit clips, which show and hide the
 * option it holds. The entry's animator calls Entered and Exited.
 */
using UnityEngine;

public class OptionClips : MonoBehaviour
{
	public GameObject option;

	public void Entered()
	{
		option.SetActive(true);
	}

	public void Exited()
	{
		option.SetActive(false);
	}
}
