/*
 * Something in the world that takes pointer input forwarded by an InputHandler.
 */
using UnityEngine;

public interface IClickable
{
	void ClickDown(Vector2 screenPt, Vector3 pt);
	void ClickUp(Vector2 screenPt, Vector3 pt);
	void Click(Vector2 screenPt, Vector3 pt);
	void DragStart(Vector2 screenPt, Vector3 pt);
	void Drag(Vector2 screenPt, Vector3 pt, GameObject hoveringOver);
	void DragEnd(Vector2 screenPt, Vector3 pt, GameObject releasingOver);
	void Scroll(Vector2 screenPt, Vector3 pt, Vector2 amount);
}
