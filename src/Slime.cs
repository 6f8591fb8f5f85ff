/*
 * Slime character whose ability, allowed only while potentialAbilityTarget is set, plays Squish
 * and makes that Furniture move with it until release, which stops the move and plays Unsquish;
 * isCarrying follows that state, and the static instance holds the last Slime to awake.
 */
using UnityEngine;

public class Slime : Character
{
    #region Components
    [Header("Slime Configurations")]
    [SerializeField]
    private SpriteRenderer _eligibleAbilityObjectRenderer;

    [SerializeField]
    private Sprite _defaultEligibleAbilityObjectSprite;
    #endregion

    #region Properties
    public static Slime instance { get; private set; }

    public bool isCarrying { get; set; }
    public Furniture potentialAbilityTarget { get; set; }
    public SpriteRenderer eligibleAbilityObjectRenderer => _eligibleAbilityObjectRenderer;
    public Sprite defaultEligibleAbilityObjectSprite => _defaultEligibleAbilityObjectSprite;

    protected override bool _AbilityPrerequisitesMet => potentialAbilityTarget != null;
    #endregion

    #region Overrides
    protected override void _OnAwake()
    {
        instance = this;
    }

    protected override void _PressAbilityButton()
    {
        anim.SetTrigger("Squish");
        potentialAbilityTarget.MoveFurniture(this);
        isCarrying = true;
    }

    protected override void _ReleaseAbilityButton()
    {
        potentialAbilityTarget.StopMovingFurniture();
        anim.SetTrigger("Unsquish");
        isCarrying = false;
    }
    #endregion
}
