/*
 * Movable furniture that a slime can pick up. Entering its trigger offers it as the slime's
 * ability target and fades in a notification, and leaving withdraws that offer. MoveFurniture
 * attaches it to the slime and glides it under the slime, and StopMovingFurniture puts it back
 * under its original parent. The nav-mesh obstacle is switched off on pickup and back on only in
 * OnTriggerExit.
 */
using UnityEngine;
using UnityEngine.AI;
using static Utility;

public class Furniture : MonoBehaviour
{
    #region Internal Datatypes

    public enum FurnitureState
    {
        Static,     // Intended to be static. This means that it's still held but nobody can interact with it.
        Moving      // mobile. This means that it can be held/collected by actors.
    }

    #endregion

    #region Serialized Fields

    [SerializeField] private float _pickupAnimationDuration = 0.5f;
    [SerializeField] [Range(0, 2)] private float _fadeInDuration = 0.5f;
    [SerializeField] [Range(0, 2)] private float _fadeOutDuration = 0.5f;
    [SerializeField] private SpriteRenderer _notificationRenderer;

    #endregion

    #region Private Fields

    private SpriteRenderer _renderer;
    private FurnitureState _state;
    private NavMeshObstacle _obstacle;
    /// <summary>
    /// Parent recorded in Awake and restored by StopMovingFurniture.
    /// </summary>
    private Transform _startParent;

    #endregion

    #region Public Properties

    public FurnitureState state { get { return _state; } }
    public bool isHeld { get; set; }

    #endregion

    #region Public Methods

    /// <summary>
    /// Disables the nav-mesh obstacle, then tweens from the current position to half a unit below
    /// the slime's position. The target is read on each tick, so the furniture follows the slime if
    /// it moves during the pickup.
    /// </summary>
    public void MoveFurniture(Slime _slime)
    {
        isHeld = true;
        transform.parent = _slime.transform;
        _state = FurnitureState.Moving;
        _obstacle.enabled = false;

        Vector3 _startPos = transform.position;
        new Tweener(0, 0, 1, _pickupAnimationDuration).OnTick = (_twn) =>
        {
            transform.position = Utility.V3SmoothStep(_startPos, _slime.transform.position - new Vector3(0, 0.5f, 0), _twn.value);
            if (_twn.progress == 1)
            {
                transform.parent = _slime.transform;
            }
        };
    }

    /// <summary>
    /// Leaves the obstacle disabled; it is re-enabled only when a slime that targets this furniture
    /// leaves its trigger.
    /// </summary>
    public void StopMovingFurniture()
    {
        isHeld = false;
        transform.parent = _startParent;
        _state = FurnitureState.Static;
    }

    #endregion

    #region Unity Messages

    private void Awake()
    {
        _obstacle = GetComponentInChildren<NavMeshObstacle>();
        _renderer = GetComponent<SpriteRenderer>();
        _startParent = transform.parent;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Slime" && !isHeld)
        {
            Slime _character = other.GetComponentInChildren<Slime>();
            // Only the first furniture a slime enters becomes its target. Later ones still fade in
            // their notification but are not targeted until the slime leaves the first.
            if (_character.potentialAbilityTarget == null)
            {
                _character.potentialAbilityTarget = this;
                _character.eligibleAbilityObjectRenderer.sprite = _renderer.sprite;
            }

            // show UI notification that this object is moveable (fade in)
            Tweener _fader = new Tweener(0, 0, 1, _fadeInDuration);
            _fader.OnTick = (_twn) => { _notificationRenderer.color = new Color(1, 1, 1, _twn.value); };
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Held furniture ignores exits, so the carrying slime keeps its target while walking.
        if (other.tag == "Slime" && !isHeld)
        {
            Slime _character = other.GetComponentInChildren<Slime>();

            // A slime whose target is a different object passes out without any change here.
            if (_character.potentialAbilityTarget == this)
            {
                if (!isHeld) // ie. if another slime is carrying it (maybe), and the original slime moves away
                {
                    Tweener _fader = new Tweener(0, 1, 0, _fadeOutDuration);
                    _fader.OnTick = (_twn) => { _notificationRenderer.color = new Color(1, 1, 1, _twn.value); };
                }

                _character.potentialAbilityTarget = null;
                _character.eligibleAbilityObjectRenderer.sprite = _character.defaultEligibleAbilityObjectSprite;

                // reactivate the navmeshobs
                _obstacle.enabled = true;
                // Unsquish is set and any pending Squish is cleared, so the slime's animation
                // leaves the squished state.
                _character.anim.SetTrigger("Unsquish");
                _character.anim.ResetTrigger("Squish");
            }
        }
    }

    #endregion
}
