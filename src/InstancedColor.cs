/*
 * Applies color to the renderer through a property block and reapplies it whenever the field
 * changes.
 */
using UnityEngine;

public class InstancedColor : MonoBehaviour
{
    Renderer _rend;
    public Color color;
    /// <summary>
    /// Last applied colour; Update compares against it so the block is only rewritten after a
    /// change.
    /// </summary>
    Color _prevColor;

    MaterialPropertyBlock _rendProperties;

    public virtual void Start ()
    {
        _rend = GetComponent<Renderer>();
        _rendProperties = new MaterialPropertyBlock();

        SetColor(color);
    }
	
	public virtual void Update ()
    {
        if(color != _prevColor)
        {
            SetColor(color);
        }
	}

    /// <summary>
    /// Needs Start to have run first, since the renderer and block are created there.
    /// </summary>
    public void SetColor(Color newColor)
    {
        _rendProperties.SetColor("Color_CEE52011", newColor);
        _rend.SetPropertyBlock(_rendProperties);

        _prevColor = newColor;
    }
}
