/*
 * Base class for phases stored as ScriptableObject assets. Subclasses override its empty lifecycle
 * hooks and reach the shared game state and prompt through Scene.data. They also choose camera
 * targets through defaultZoom and GetBestZoomForPlayer.
 */
using UnityEngine;

public abstract class Phase : ScriptableObject {

    public bool cleanupTurnArgsOnEnd = true;

    public virtual void InitializeInstance() { }
    public virtual void StartPhase() { }
    public virtual void StartTurn() { }
    public virtual void Update() { }
    public virtual void EndPhase() { }
    public virtual void EndTurn() { }
    public void CleanupInstance() { }

    protected GameState GameState { get { return Scene.data.gameState; } }
    protected PhasePrompt Prompt { get { return Scene.data.phasePrompt; } }

    private Transform _defaultZoom = null;
    /// <summary>
    /// Precedence: overrideZoom first, then the value last set, then the local player's mainCamLoc
    /// when nothing was set.
    /// </summary>
    public Transform defaultZoom {
        get {
            if (overrideZoom != null) {
                return overrideZoom;
            }
            if (_defaultZoom == null) {
                return Player.current.airship.mainCamLoc;
            }
            return _defaultZoom;
        }
        set { _defaultZoom = value; }
    }

    public Transform overrideZoom { get; set; }

    /// <summary>
    /// Moves and returns the local airship's shared zoomCamLoc, so every call repositions the same
    /// transform. For another player it copies whichever of that player's attacker or defender zoom
    /// spots is closer to the main camera; on a tie the attacker spot is kept.
    /// </summary>
    public virtual Transform GetBestZoomForPlayer(Player player) {
        if (player == Player.current) {
            zoomLoc.AlignTo(Player.current.airship.mainCamLoc);
            return zoomLoc;
        } else {
            Transform result = player.airship.attackerZoomCamLoc;
            if (Vector3.Distance(Scene.data.mainCamera.transform.position, player.airship.defenderZoomCamLoc.position) < Vector3.Distance(Scene.data.mainCamera.transform.position, result.position)) {
                result = player.airship.defenderZoomCamLoc;
            }
            zoomLoc.AlignTo(result);
        }
        return zoomLoc;
    }

    protected Transform zoomLoc {  get { return Player.current.airship.zoomCamLoc; } }


}
