/*
 * Drives one player-controlled character: on each physics step it reads that player's gamepad,
 * steers a NavMeshAgent, runs a timed ability with a drain-and-recharge meter, and handles item
 * pick-up and drop. Awake binds the three ability events to overridable template methods and
 * caches components before calling _OnAwake, so subclasses such as Bear plug in by overriding the
 * protected virtual members. Pick-up and drop are armed on button press and fire on release, and
 * item motion is animated with Utility.Tweener. Down and Revive toggle the knocked-out state, and
 * the lose scene loads once the three singleton characters are all down.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(NavMeshAgent), typeof(SpriteDepthUpdater))]
public class Character : MonoBehaviour
{
    #region Delegates
    public delegate void ControllerEvent();
    /// <summary>
    /// Awake assigns each of these to the matching virtual ability method, replacing any handler
    /// set earlier.
    /// </summary>
    public ControllerEvent OnAbilityButtonPressed;
    public ControllerEvent OnAbilityButtonHeld;
    public ControllerEvent OnAbilityButtonReleased;

    public delegate void ItemEvent(Item _item);
    public ItemEvent OnItemPickedUp;
    public ItemEvent OnItemDropped;
    #endregion

    #region Components
    #region PlayerController
    [Header("Character Configurations")]
    [SerializeField]
    private PlayerIndex _index;
    private Reviver _reviver;


    private NavMeshAgent _agent;
    /// <summary>
    /// Agent speed captured in Awake; each step's speed is computed from this, so the ability
    /// multiplier never compounds.
    /// </summary>
    private float _startSpeed;
    [Header("Movement Configurations")]
    [SerializeField]
    private float _abilityButtonSpeedMultiplier = 1f;

    private float _direction = 1;

    private Animator _anim;
    private bool _wasMoving;

    private SpriteRenderer _renderer;
    #endregion

    #region ItemPickUp
    [Header("Interaction Configurations")]
    [SerializeField]
    private CButton _pickupButton;
    [SerializeField]
    private CButton _dropButton;
    private bool _pickupButtonDown, _dropButtonDown;
    [SerializeField][Range(0, 3)]
    private float _pickupAnimationDuration = 1;
    [SerializeField][Range(0,3)]
    private float _dropAnimationDuration = 1;
    [SerializeField]
    private Transform _carryingPoint;
    #endregion

    #region AbilityHandler
    [Header("Ability Configurations")]
    [SerializeField]
    private CButton _abilityButton;
    [SerializeField]
    private float _abilityMaxDuration;
    [SerializeField]
    private Image _radialProgress;
    /// <summary>
    /// Remaining ability charge in seconds; it drains while the ability runs and recharges up to
    /// _abilityMaxDuration.
    /// </summary>
    private float _abilityUseDuration;
    [SerializeField]
    private float _abilityRechargeMultipler = 2f;
    #endregion
    #endregion

    #region Properties
    public PlayerIndex index
    {
        get => _index;
        set => _index = value;
    }

    public bool isAbilityButtonHeld => GamePad.GetButton(_abilityButton, index);
    public bool abilityButtonWasHeld { get; set; }

    public bool isMoving => _agent.hasPath;
    public bool isDown { get; set; }
    public bool isFrozen { get; set; }
    public bool isKillable { get; set; } = true;

    public SpriteRenderer renderer => _renderer;
    public Animator anim => _anim;

    #region Ability
    /// <summary>
    /// 1 means fully charged; the radial meter shows one minus this value, so the meter fills as
    /// the charge drains.
    /// </summary>
    public float abilityChargePercentage => _abilityUseDuration / _abilityMaxDuration;
    public bool isAbilityCharged => _abilityUseDuration > 0;
    public bool isAbilityOnCooldown { get; set; }

    protected virtual bool _AbilityPrerequisitesMet => true;
    #endregion

    #region Inventory
    public Item availableItem { get; set; }
    public Item heldItem { get; set; }
    public Transform carryingPoint => _carryingPoint;

    public float moveMultiplier { get; set; } = 1;
    /// <summary>
    /// NavMesh area bitmask; the default 1 selects only area index 0. It is copied to the agent and
    /// used for sampling on every step.
    /// </summary>
    public int walkMask { get; set; } = 1;
    #endregion
    #endregion

    public void Down()
    {
        isDown = true;
        anim.SetTrigger("Die");
        _reviver.isDown = isDown;
        // Expects the Bear, Slime and Mimic singletons to exist; LoseGame loads when the last of
        // the three goes down.
        if (Bear.instance.isDown && Slime.instance.isDown && Mimic.instance.isDown)
        {
            SceneManager.LoadScene("LoseGame");
        }
    }
    public void Revive()
    {
        // Also clears isFrozen, so FixedUpdate resumes input handling.
        isFrozen = false;
        anim.SetTrigger("Revive");
        isDown = false;
        _reviver.isDown = false;
    }

    #region Abilities
    // TEMPLATE METHODS.
    protected virtual void _OnAwake() { }
    protected virtual void _OnFixedUpdate() { }
    protected virtual void _PressAbilityButton() { }
    protected virtual void _HoldAbilityButton() { }
    protected virtual void _ReleaseAbilityButton() { }
    #endregion

    #region Unity Methods
    private void Awake()
    {
        OnAbilityButtonPressed = _PressAbilityButton;
        OnAbilityButtonHeld = _HoldAbilityButton;
        OnAbilityButtonReleased = _ReleaseAbilityButton;

        // Starts fully charged, so the ability is usable from the first step.
        _abilityUseDuration = _abilityMaxDuration;

        _agent = GetComponent<NavMeshAgent>();
        _anim = GetComponentInChildren<Animator>();
        _startSpeed = _agent.speed;
        _renderer = GetComponentInChildren<SpriteRenderer>();
        _reviver = GetComponentInChildren<Reviver>();
        // Runs last, so subclass setup sees the cached agent, animator and reviver.
        _OnAwake();
    }

    private void FixedUpdate()
    {
        if (!isFrozen)
        {
            // The ability is checked first because its result picks the agent speed for this
            // step's movement.
            _CheckMovementInput(_CheckAbilityButton());
            _CheckPickupButton();
            _CheckDropButton();
            _OnFixedUpdate();
        }
    }

    /// <summary>
    /// Returns true while the ability is active this step. Holding the button drains the charge by
    /// the fixed step. Once the charge reaches zero, cooldown blocks the first branch, so the next
    /// step fires the release event even if the button is still down. Release always sets cooldown,
    /// and cooldown clears only when recharge reaches full. Example: with a 2 s maximum and
    /// multiplier 2, a fully drained meter refills in 1 s.
    /// </summary>
    private bool _CheckAbilityButton()
    {
        if (isAbilityButtonHeld && !isAbilityOnCooldown && _AbilityPrerequisitesMet)
        {
            if (!abilityButtonWasHeld)
            {
                _abilityUseDuration = _abilityMaxDuration;
                OnAbilityButtonPressed?.Invoke();
            }
            else
            {
                OnAbilityButtonHeld?.Invoke();
            }

            _abilityUseDuration -= Time.fixedDeltaTime;
            isAbilityOnCooldown = !isAbilityCharged;
            _radialProgress.enabled = true;
            _radialProgress.fillAmount = (1 - abilityChargePercentage);

            abilityButtonWasHeld = true;
            return true;
        }

        if (abilityButtonWasHeld)
        {
            isAbilityOnCooldown = true;
            abilityButtonWasHeld = false;
            OnAbilityButtonReleased?.Invoke();
        }

        // Recharges at _abilityRechargeMultipler times the fixed step, clamped to the maximum; a
        // full meter is left as it is.
        _abilityUseDuration = _abilityUseDuration < _abilityMaxDuration ? Mathf.Clamp(_abilityUseDuration + Time.fixedDeltaTime * _abilityRechargeMultipler, 0, _abilityMaxDuration) : _abilityUseDuration;
        _radialProgress.fillAmount = (1 - abilityChargePercentage);

        // The exact comparison works because the clamp lands on _abilityMaxDuration exactly.
        if (abilityChargePercentage == 1)
        {
            isAbilityOnCooldown = false;
        }
        return false;
    }

    private bool _CheckMovementInput(bool _pAbilityButton)
    {
        _agent.areaMask = walkMask;
        _agent.speed = _pAbilityButton ? _startSpeed * _abilityButtonSpeedMultiplier : _startSpeed;
        Vector2 _inputDirection = GamePad.GetLeftStick(_index);
        // When the stick is purely vertical, x is replaced with a tiny positive value instead of
        // exactly zero.
        _inputDirection = (_inputDirection.x == 0 && _inputDirection.y != 0) ? new Vector2(0.00001f, _inputDirection.y) : _inputDirection;

        // Zero or positive x faces right (+1), and flipX is set when facing right.
        _direction = _inputDirection.normalized.x >= 0 ? 1 : -1;
        _renderer.flipX = _direction > 0;

        // The target is one stick-length from the character, with stick y subtracted from world y,
        // snapped to the nearest walkMask NavMesh point within 1 unit. A centred stick or no
        // nearby point counts as not moving.
        if (NavMesh.SamplePosition(new Vector3(transform.position.x + _inputDirection.x, transform.position.y - _inputDirection.y, transform.position.z), out NavMeshHit _hit, 1, walkMask) && _inputDirection != Vector2.zero)
        {
            _agent.SetDestination(_hit.position);
            // IsWalking is set true only on the transition into moving, but cleared on every idle
            // step.
            if (!_wasMoving)
            {
                _wasMoving = true;
                _anim.SetBool("IsWalking", true);
            }
        }
        else
        {
            _wasMoving = false;
            _anim.SetBool("IsWalking", false);
        }

        return true;
    }

    /// <summary>
    /// Arms on press while a pick-up is allowed and fires on release, rechecking the rule. The
    /// armed flag stays set until a released step where the rule holds, so the pick-up can fire
    /// later without a new press.
    /// </summary>
    private bool _CheckPickupButton()
    {
        if (GamePad.GetButton(_pickupButton, index) && _CanPickUpItem(availableItem))
        {
            _pickupButtonDown = true;
        }

        if (!GamePad.GetButton(_pickupButton, index) && _pickupButtonDown && _CanPickUpItem(availableItem))
        {
            _pickupButtonDown = false;
            _PickUpItem();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Armed the same way as pick-up, but fires on release without rechecking _CanDropItem.
    /// </summary>
    private bool _CheckDropButton()
    {
        if (GamePad.GetButton(_dropButton, index) && _CanDropItem(heldItem))
        {
            _dropButtonDown = true;
        }

        if (!GamePad.GetButton(_dropButton, index) && _dropButtonDown)
        {
            _dropButtonDown = false;
            _DropItem();
            return true;
        }

        return false;
    }

    private void OnTriggerEnter(Collider other)
    {
        string _tag = other.tag;
        switch (_tag)
        {
            case "Enemy":
                {
                    if (!isDown)
                    {
                        // Points the enemy's Killer at this character, so the entering collider
                        // must carry a Killer component.
                        other.GetComponent<Killer>().target = this;
                    }
                }
                break;
        }
    }
    #endregion

    #region Methods
    // TEMPLATE METHODS.
    protected virtual bool _CanPickUpItem(Item _item) => availableItem != null && heldItem == null && availableItem.slot == Item.ItemSlot.None;
    /// <summary>
    /// Base rule: drop only while holding something and with no item in reach. It reads the
    /// properties rather than its argument.
    /// </summary>
    protected virtual bool _CanDropItem(Item _item) => availableItem == null && heldItem != null;

    protected virtual void _PickUpItem()
    {
        if (availableItem != null)
        {
            // A key-slot item leaves heldItem unchanged, so the lines below act on whatever was
            // already held.
            heldItem = availableItem.slot == Item.ItemSlot.None ? availableItem : heldItem;
            availableItem = null;
            heldItem.GetComponentInChildren<NavMeshObstacle>().enabled = false;
            heldItem.GetComponentInChildren<Collider>().enabled = false;
            _PickUpAnimation(heldItem);
            heldItem.isHeld = true;

            OnItemPickedUp?.Invoke(heldItem);
        }
    }
    protected virtual void _DropItem()
    {
        
            _DropAnimation(heldItem);
            // Kept so the drop event still receives the item after heldItem is cleared.
            Item _dropped = heldItem;
            heldItem.GetComponentInChildren<NavMeshObstacle>().enabled = true;
            heldItem.GetComponentInChildren<Collider>().enabled = true;
            heldItem.isHeld = false;
            heldItem = null;
            OnItemDropped?.Invoke(_dropped);
    }

    protected void _PickUpAnimation(Item _pItem, Transform _overridePoint = null)
    {
        switch (_pItem.slot)
        {
            case Item.ItemSlot.None:
                {
                    Vector3 _startPos = _pItem.transform.position;
                    // Smoothly carries the item toward _carryingPoint, reading its position on
                    // every tick so the item follows the moving character. Alpha is set to one
                    // minus half the tween value, and the item is parented to the character once
                    // the tween completes.
                    new Utility.Tweener(0, 0, 1, _pickupAnimationDuration, "", true).OnTick
                        = (Utility.Tweener _twn) =>
                        {
                            _pItem.transform.position = Utility.V3SmoothStep(_startPos, _carryingPoint.position, _twn.value);
                            _pItem.renderer.color = new Color(1, 1, 1, 1 - _twn.value / 2);
                            if (_twn.progress == 1)
                            {
                                _pItem.transform.parent = transform;
                            }
                        };
                }
                break;
            default:
                {
                    // Key items: only the renderer moves to _overridePoint while shrinking to zero
                    // scale and fading out, so callers must pass a point for these items.
                    Vector3 _startPos = _pItem.renderer.transform.position;
                    _pItem.GetComponentInChildren<NavMeshObstacle>().enabled = false;

                    new Utility.Tweener(0, 0, 1, _pickupAnimationDuration, "", true).OnTick
                        = (Utility.Tweener _twn) =>
                        {
                            _pItem.renderer.transform.position = Utility.V3SmoothStep(_startPos, _overridePoint.position, _twn.value);
                            _pItem.renderer.transform.localScale = Utility.V3SmoothStep(_pItem.rendererStartScale, Vector3.zero, _twn.value);
                            _pItem.renderer.color = new Color(1, 1, 1, _pItem.startAlpha - _twn.value * _pItem.startAlpha);
                        };
                }
                break;
        }
    }

    protected void _DropAnimation(Item _pItem)
    {
        switch (_pItem.slot)
        {
            case Item.ItemSlot.None:
                {
                    // The item is reparented at once, then faded in from transparent to its start
                    // alpha.
                    _pItem.transform.parent = _pItem.startParent;
                    new Utility.Tweener(0, 0, 1, _dropAnimationDuration, "", true).OnTick
                        = (Utility.Tweener _twn) =>
                        {
                            _pItem.renderer.color = new Color(1, 1, 1, _twn.value * _pItem.startAlpha);
                        };
                }
                break;
            default:
                {
                    // Key items fly from the character back to homePosition, regrowing to their
                    // start scale and fading in.
                    Vector3 _startPos = transform.position;
                    _pItem.GetComponentInChildren<NavMeshObstacle>().enabled = false;

                    new Utility.Tweener(0, 0, 1, _dropAnimationDuration, "", true).OnTick
                        = (Utility.Tweener _twn) =>
                        {
                            _pItem.renderer.transform.position = Utility.V3SmoothStep(_startPos, _pItem.homePosition, _twn.value);
                            _pItem.renderer.transform.localScale = Utility.V3SmoothStep(Vector3.zero, _pItem.rendererStartScale, _twn.value);
                            _pItem.renderer.color = new Color(1, 1, 1, _twn.value * _pItem.startAlpha);
                        };
                }
                break;
        }
    }
    #endregion
}
