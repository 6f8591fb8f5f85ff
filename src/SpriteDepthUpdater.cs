/*
 * Sets the first active SpriteRenderer on this object or its children to a sorting order from
 * height: y 1.5 gives -150.
 */
using UnityEngine;

public class SpriteDepthUpdater : MonoBehaviour
{
    #region Components
    private SpriteRenderer _renderer;
    #endregion

    #region Unity Methods
    private void Awake()
    {
        _renderer = GetComponentInChildren<SpriteRenderer>();
    }

    // The lower on screen, the further in front.
    private void FixedUpdate()
    {
        _renderer.sortingOrder = (int)(-transform.position.y * 100);
    }
    #endregion
}
