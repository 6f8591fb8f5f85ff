/*
 * Two-state door that switches between a passable state and a blocking one. It fades its sprite
 * and changes the nav-mesh area of a child volume to do so. Trigger events decide, per character
 * tag, whether the door opens, which walkMask the character gets while inside, and whether a
 * departing enemy may lock it again.
 */
using UnityEngine;
using UnityEngine.AI;
using static Utility;

public class Door : MonoBehaviour
{
    #region Internal Datatypes

    // The idea is that the door can be in 1 of two states at all times, and character position
    // relative to the door does not affect the state.
    public enum DoorState
    {
        Locked,     // obstructed, monster(s) will escape
        Unlocked    // any actor can pass through
    }

    #endregion

    #region Serialized Fields

    [HeaderAttribute("Door Configurations")]
    [SerializeField] private DoorState _state;
    [SerializeField] private SpriteRenderer _renderer;
    [SerializeField] private float _openDoorDuration = 0.5f;
    [SerializeField] private float _closeDoorDuration = 0.5f;

    #endregion

    #region Private Fields

    /// <summary>
    /// Found in a child during Awake. LockDoor and OpenDoor both write its area, so they need Awake
    /// to have run first.
    /// </summary>
    private NavMeshModifierVolume _navMeshModifier;

    #endregion

    #region Public Properties

    public DoorState state { get { return _state; } }

    #endregion

    #region Public Methods

    /// <summary>
    /// Fades the sprite in over _closeDoorDuration and sets the child volume to area 3, while
    /// OpenDoor does the reverse with area 0. Both change _state at once, before the fade finishes.
    /// </summary>
    public void LockDoor()
    {
        _state = DoorState.Locked;
        new Tweener(0, 0, 1, _closeDoorDuration).OnTick = (_twn) =>
        {
            _renderer.color = new Color(1, 1, 1, _twn.value);
        };
        _navMeshModifier.area = 3;
    }

    public void OpenDoor()
    {
        _state = DoorState.Unlocked;
        new Tweener(0, 1, 0, _openDoorDuration).OnTick = (_twn) =>
        {
            _renderer.color = new Color(1, 1, 1, _twn.value);
        };
        _navMeshModifier.area = 0;
    }

    #endregion

    #region Unity Messages

    private void Awake()
    {
        _navMeshModifier = GetComponentInChildren<NavMeshModifierVolume>();
    }

    // This function is intended to handle the physical opening and closing of doors
    private void OnTriggerEnter(Collider other)
    {
        switch (other.tag)
        {
            case "Slime":
                // A slime gets through if the door is open, or if it is locked and the slime is
                // not carrying anything. A carrying slime at a locked door gets no walkMask
                // change.
                if (_state == DoorState.Locked && !other.GetComponent<Slime>().isCarrying
                    || _state == DoorState.Unlocked)
                {
                    Slime _character = other.GetComponent<Slime>();
                    _character.walkMask = 9;

                    // slimes use an ability to open the door
                    if (_state == DoorState.Locked)
                    {
                        _character.anim.SetTrigger("Squish");
                        _character.anim.SetTrigger("Unsquish");
                        OpenDoor();
                    }
                }
                break;

            case "Mimic":
            case "Bear":
                // Mimics and bears never open the door: they get walkMask 9 only while it is
                // unlocked and 1 otherwise.
                other.GetComponent<Character>().walkMask = _state == DoorState.Unlocked ? 9 : 1;
                break;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        switch (other.tag)
        {
            case "Slime":
                // Every slime leaving is reset to walkMask 1, whatever the door state.
                other.GetComponent<Character>().walkMask = 1;
                break;

            case "Mimic":
            case "Bear":
                other.GetComponent<Character>().walkMask = _state == DoorState.Unlocked ? 9 : 1;
                break;

            case "Enemy":
                // Random.Range over 0 to 100 exceeds 49 a little over half the time. Each enemy
                // leaving an open door therefore relocks it with roughly a 51% chance.
                if (Random.Range(0f, 100f) > 49.0f && _state == DoorState.Unlocked)
                    LockDoor();
                break;
        }
    }

    #endregion
}
