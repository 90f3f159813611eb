/*
 * Lets the local player pick a ship speed by turning a dial toward the pointer during a
 * speed-setting phase. Activate stores the phase and the player's forward direction. Dragging
 * turns the dial and reselects the highlighted speed. ConfirmSelection sends the choice to every
 * client, ends the phase and deactivates the dial. setSpeedEvent fires on every activation and
 * drag, and confirmSpeedEvent fires once per confirmation.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpeedDial : MonoBehaviour, IClickable
{
    public List<SpeedInfo> speedInfos = new List<SpeedInfo>();

    public SpeedDialEvent setSpeedEvent = new SpeedDialEvent();
    public SpeedDialEvent confirmSpeedEvent = new SpeedDialEvent();

    private SetSpeedPhase _speedPhase;

    /// <summary>
    /// The speed entry whose label is currently shown; it is null until the first selection.
    /// </summary>
    public SpeedInfo _pointingAtInfo { get; set; }

    public Transform dial;
    private Vector3 _straight;

    public Animator confirmationButton;

    private void Start()
    {
        confirmationButton.gameObject.SetActive(false);
    }

    public void Activate(SetSpeedPhase phase)
    {
        _speedPhase = phase;
        // Captured once here so that Drag can refuse dial directions behind the player.
        _straight = Player.current.transform.forward;
        confirmationButton.gameObject.SetActive(true);
        RegenerateLabels();
        setSpeedEvent.Invoke(this);
    }

    private void Deactivate()
    {
        confirmationButton.gameObject.SetActive(false);
        _speedPhase = null;
    }

    public void ClickDown(Vector2 screenPt, Vector3 pt) { }

    public void ClickUp(Vector2 screenPt, Vector3 pt) { }

    public void Click(Vector2 screenPt, Vector3 pt) { }

    public void Drag(Vector2 screenPt, Vector3 worldPt, GameObject hoveringOver)
    {
        if (!_speedPhase)
            return;
        
        Vector3 ptOnDial = Vector3.Normalize(worldPt - dial.position);
        ptOnDial.y = 0;
        // Only directions within 90 degrees of the captured forward (a non-negative dot product)
        // are accepted. Pointing behind the player leaves the dial where it was, though
        // setSpeedEvent still fires below.
        if (Vector3.Dot(_straight, ptOnDial) >= 0)
        {
            dial.forward = ptOnDial;
            RegenerateLabels();
        }
        setSpeedEvent.Invoke(this);
    }

    public void RegenerateLabels(bool locally = true)
    {
        Vector3 valInLocalSpace = dial.transform.parent.InverseTransformDirection(dial.forward);

        // Picks the first entry whose xThreshold exceeds the dial's local x, so entries must be
        // ordered by rising threshold. With thresholds -0.5, 0.5 and 1.1 and an x of 0.2, the
        // second entry wins. If x exceeds every threshold, nothing changes. A new choice hides the
        // old label and, when locally is true, tells the player.
        for (int i = 0; i < speedInfos.Count; i++)
        {
            if (valInLocalSpace.x < speedInfos[i].xThreshold)
            {
                speedInfos[i].animator.gameObject.SetActive(true);
                if(_pointingAtInfo != speedInfos[i])
                {
                    if(_pointingAtInfo != null)
                        _pointingAtInfo.animator.gameObject.SetActive(false);
                    if(locally)
                        Player.current.SetSpeed(i, dial.forward);
                }
                _pointingAtInfo = speedInfos[i];
                break;
            }
        }
    }

    public void ConfirmSelection()
    {
        Player.current.photonView.RPC("SetSpeed", Photon.Pun.RpcTarget.All, speedInfos.IndexOf(_pointingAtInfo), dial.forward);
        // ConfirmSpeed must run before Deactivate, because Deactivate clears the stored phase.
        _speedPhase.ConfirmSpeed();
        Deactivate();
        confirmSpeedEvent.Invoke(this);
    }

    public void DragStart(Vector2 screenPt, Vector3 worldPt) { }

    public void DragEnd(Vector2 screenPt, Vector3 worldPt, GameObject releasingOver) { }

    public void Scroll(Vector2 screenPt, Vector3 worldPt, Vector2 amount) { }
}
