/*
 * Asset that holds an editor-filled list of GameType assets.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Game Type List", menuName = "Data/Game Type List")]
public class GameTypeList : ScriptableObject
{
	public List<GameType> gameTypes = new List<GameType>();
}
