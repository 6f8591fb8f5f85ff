/*
 * Sits on a child of a Character, whose Character Awake reads from the parent, and revives that
 * character when a standing Character's collider triggers it while isDown is set.
 */
using UnityEngine;

public class Reviver : MonoBehaviour
{
    #region Components
    private Character _character;
    #endregion

    #region Properties
    public bool isDown { get; set; }
    #endregion

    #region Unity Methods
    private void Awake()
    {
        _character = transform.parent.GetComponent<Character>();
    }

    // A standing teammate touching the reviver of a downed character revives it.
    private void OnTriggerEnter(Collider other)
    {
        Character _teammate = other.GetComponent<Character>();
        if (isDown && _teammate != null && !_teammate.isDown)
        {
            _character.Revive();
        }
    }
    #endregion
}
