/*
 * Game types, in the order of the Game Type List and the host dropdown.
 */
public enum GameTypeEnum
{
	RaceForTheThrone = 0,
	TotalWar = 1
}
