/*
 * Glides the camera toward a target transform in LateUpdate, easing position and rotation
 * separately. A one-shot callback fires once the position arrives.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{   
    public float moveSpeed;
    public float rotSpeed;

    private System.Action _onFinished;
    public System.Action onFinished
    {
        get { return _onFinished; }
        set
        {
            print("On finished is being set on camera");
            _onFinished = value;
        }
    }

    public float completeThreshold = 0.01f;

    public Transform curTarget { get; set; }

    private void Start()
    {
        // Because the camera targets itself, it stays still until MoveTo is called.
        curTarget = transform;
    }

    public void MoveTo(Transform specificLoc)
    {
        curTarget = specificLoc;
    }

    public void ForceTo(Transform specificLoc)
    {
        // Snaps straight onto the target, so any pending callback fires on the next LateUpdate.
        Position = specificLoc.position;
        Rotation = specificLoc.rotation;
        MoveTo(specificLoc);
    }

    private void LateUpdate()
    {
        // Lerping by moveSpeed * deltaTime covers a fixed share of the remaining gap each frame:
        // moveSpeed 5 at 0.02 s covers 10%. Arrival therefore depends on completeThreshold.
        if (Vector3.Distance(Position, curTarget.position) > completeThreshold)
        {
            Position = Vector3.Lerp(Position, curTarget.position, moveSpeed * Time.deltaTime);
        }
        else
        {
            // Arrival ignores rotation. The callback runs once and is then cleared.
            if (onFinished != null)
            {
                print("Finishing camera movement to target " + curTarget.gameObject.name + " so calling back");
                onFinished();
                onFinished = null;
            }
        }

        if (Rotation != curTarget.rotation)
        {
            Rotation = Quaternion.Slerp(Rotation, curTarget.rotation, rotSpeed * Time.deltaTime);
        }
    }

    public Vector3 Position { get { return transform.position; } set { transform.position = value; } }
    public Quaternion Rotation { get { return transform.rotation; } set { transform.rotation = value; } }

    public bool zoomedIn { get { return curTarget == Player.current.airship.zoomCamLoc; } }
}
