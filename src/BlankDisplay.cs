/*
 * Card view that shows a single face material and cannot be dragged; clicks still reach the
 * inherited examine logic.
 */
using UnityEngine;
 
public class BlankDisplay : CardDisplay
{
    public Renderer front;

    /// <summary>
    /// These empty overrides bypass the base drag handling, so blank cards never join the dragged
    /// list.
    /// </summary>
    public override void ClickDown(Vector2 screenPt, Vector3 pt) { }

    public override void Drag(Vector2 screenPt, Vector3 worldPt, GameObject overObj) { }

    public override void DragStart(Vector2 screenPt, Vector3 worldPt) { }

    public override void DragEnd(Vector2 screenPt, Vector3 worldPt, GameObject releasingOver) { }

    protected override void OnLoadCard()
    {
        front.material = ((BlankCard)Card).face;
        Show();
    }
    protected override void OnShow()
    {
        base.OnShow();
        front.enabled = true;
    }
    protected override void OnHide()
    {
        base.OnHide();
        front.enabled = false;
    }

    /// <summary>
    /// Only the front renderer's shadows change here; the back keeps its current setting.
    /// </summary>
    public override void DisableShadow()
    {
        front.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
    }

    public override void EnableShadow()
    {
        front.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
    }
}
