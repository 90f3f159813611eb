/*
 * Part of a player's airship: it holds the scene anchors for decks, cameras, counters and the
 * market lift, turns the ship toward rotTarget each frame, and lowers or raises it through the
 * market elevator. The owning Player is found by searching Scene.data.players rather than stored,
 * so the link depends on a Player's airship field pointing here. Callers can hook
 * onFinishedRotating and the elevator callbacks to continue once a motion has finished.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Airship : MonoBehaviour
{
    public Transform airship;
    public Transform pivot;

    // New Deck locations
    public Transform flagshipStart;
    public Transform orderDeckStart;
    public Transform advisorStart;
    public Transform defenseDeckStart;
    public Transform attackDeckStart;
    public Transform discardDeckStart;
    public Transform opponentHandStart;

    public SelectionTrigger selectionTrigger;
    public SelectionTrigger zoomTrigger;

    public MarketElevator marketElevator;
    
    public Animator speedFill;
    public Animator orderFill;
    public Animator attackFill;
    public Animator defenseFill;

    public Transform camLocParent;

    public Transform mainCamLoc;
    public Transform zoomCamLoc;
    public Transform attackerZoomCamLoc;
    public Transform defenderZoomCamLoc;
    public Transform orderCamLoc;
    public Transform speedCamLoc;
    public Transform overviewCamLoc;
    public Transform combatCamLoc;
	public Transform purchaseCamLoc;

    public TextMeshPro nameLabel;

    public List<BonusLabel> attackCounters = new List<BonusLabel>();
    public List<BonusLabel> defenseCounters = new List<BonusLabel>();
    public List<BonusLabel> constantCounters = new List<BonusLabel>();

    public SpeedDial speedDial;

    public Action onFinishedRotating;

    // Start is called before the first frame update
    void Start()
    {
        // The zoom trigger only calls Zoom after it has been primed here, so clicks before Start
        // do nothing.
        zoomTrigger.Prime(Zoom);
    }

    void Zoom()
    {
        // Toggles the camera: when already zoomed in it goes back to the phase default, otherwise
        // it goes to the phase's best zoom for this ship's owner.
        if (Scene.data.mainCamMovement.zoomedIn)
        {
            Scene.data.mainCamMovement.MoveTo(Scene.data.gameState.currentPhase.defaultZoom);
        }
        else
        {
            Scene.data.mainCamMovement.MoveTo(Scene.data.gameState.currentPhase.GetBestZoomForPlayer(owner));
        }
    }

    /// <summary>
    /// Linear search over all players each time it is read; returns null when no player has this
    /// airship assigned.
    /// </summary>
    public Player owner
    {
        get
        {
            foreach (Player player in Scene.data.players)
            {
                if (player.airship == this)
                    return player;
            }

            return null;
        }
    }

    public float rotSpeed = 4f;
    public Vector3 rotTarget = Vector3.zero;
    void Update()
    {
        Quaternion curRot = airship.rotation;
        Quaternion targetRot = airship.rotation;

        // With a single player there is no opponent to face, so the target stays at the current
        // rotation and the ship does not turn.
        if (Scene.data.players.Count > 1)
        {
            targetRot = Quaternion.LookRotation(Vector3.Normalize(rotTarget - airship.position), Vector3.up);
        }
        else
        {
            targetRot = airship.rotation;
        }

        // Unity's quaternion equality allows a small tolerance, so the repeated slerp (a fraction
        // of rotSpeed times deltaTime each frame, about 0.07 at 60 fps) eventually counts as
        // arrived.
        if (targetRot != curRot)
        {
            airship.rotation = Quaternion.Slerp(airship.rotation, targetRot, rotSpeed * Time.deltaTime);
        }
        else
        {
            // The callback runs once on the first frame the ship is at its target and is then
            // cleared, so later frames do not repeat it.
            onFinishedRotating?.Invoke();
            onFinishedRotating = null;
        }
    }

    public void DisableFills()
    {
        speedFill.SetBool("Pulse", false);
        orderFill.SetBool("Pulse", false);
        attackFill.SetBool("Pulse", false);
        defenseFill.SetBool("Pulse", false);
    }

    public void LowerToMarket(Action callbackOnComplete = null)
    {
        // The pivot is loaded onto the elevator before descending so the ship moves with it.
        marketElevator.Load(pivot);
        marketElevator.Descend();
        if (callbackOnComplete != null)
        {
            // Assignment replaces any callback already waiting on the elevator, whereas
            // RaiseFromMarket adds to it with +=.
            marketElevator.onFinishedMoving = callbackOnComplete;
        }
    }

    public void RaiseFromMarket(Action callbackOnComplete = null)
    {
        marketElevator.Ascend();
        if (callbackOnComplete != null)
        {
            marketElevator.onFinishedMoving += callbackOnComplete;
        }
    }
}
