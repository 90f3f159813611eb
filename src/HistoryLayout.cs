/*
 * The game history panel. Player.Log adds lines here; clicking a line runs its callback, which
 * shows what happened (a notification close-up or a camera move).
 */
public class HistoryLayout : LogLayout
{
}
