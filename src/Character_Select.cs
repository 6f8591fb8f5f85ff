/*
 * Drives one player's character-select column, where three panels cycle through top, center and
 * bottom slots and only the center panel can be claimed. FixedUpdate reads this player's left
 * stick and A/B buttons. From those it starts a scroll tween, claims the center character or
 * releases the current claim. Every claim or release is written into the shared GameManager, so
 * the other columns can see which characters are taken. _inputReceived lets only one scroll run at
 * a time and freezes scrolling while a character is claimed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using static Utility;

public class Character_Select : MonoBehaviour
{
    /// <summary>
    /// The three slot anchors: panels are tweened between these during a scroll and snapped onto
    /// them when it ends.
    /// </summary>
    [SerializeField] private RectTransform _centerPos;
    [SerializeField] private RectTransform _topPos;
    [SerializeField] private RectTransform _bottomPos;
    /// <summary>
    /// Index 0 is the top slot, 1 the center and 2 the bottom. _readyText, _AButtonImg and
    /// _backTips use the same order and are rotated together with this list, so index 1 of each
    /// always belongs to the center panel. Every method assumes at least three entries in each.
    /// </summary>
    [SerializeField] private List<RectTransform> _panels;
    [SerializeField] private PlayerIndex _playerIndex;
    [SerializeField] private List<GameObject> _readyText;
    [SerializeField] private List<GameObject> _AButtonImg;
    [SerializeField] private List<GameObject> _backTips;
    /// <summary>
    /// Lock overlays are never rotated, and the select methods treat index n as belonging to player
    /// n+1. A claim by player One shows entries 1 and 2 and leaves its own entry 0 alone.
    /// </summary>
    [SerializeField] private List<GameObject> _slimeLocks;
    [SerializeField] private List<GameObject> _mimicLocks;
    [SerializeField] private List<GameObject> _sackLocks;

    private GameManager _characterManager;
    private GameObject _currentSelect;
    /// <summary>
    /// Set when a scroll starts or a character is claimed. It is cleared only when a scroll
    /// finishes or B is pressed, and while it is set stick input is ignored.
    /// </summary>
    private bool _inputReceived = false;
    /// <summary>
    /// Holds the most recent scroll tween. It is null until the first stick move, and FixedUpdate
    /// treats null the same as a finished scroll.
    /// </summary>
    private Tweener _characterScroll;

    /// <summary>
    /// Scrolls the column up by one: the center panel slides to the top slot while the bottom panel
    /// slides to the center. The top panel does not move until the tween ends.
    /// </summary>
    void OnMoveUp()
    {
        _characterScroll = new Tweener(0, 0, 1, 1);

        _characterScroll.OnTick = (_twn) =>
        {
            _panels[1].anchoredPosition = Utility.V3SmoothStep(_centerPos.anchoredPosition, _topPos.anchoredPosition, _twn.value);
            _panels[2].anchoredPosition = Utility.V3SmoothStep(_bottomPos.anchoredPosition, _centerPos.anchoredPosition, _twn.value);
            // On the final tick the lists rotate left, so panels [A, B, C] become [B, C, A]. A,
            // which sat at the top, jumps to the bottom slot, and all three panels are snapped to
            // exact slot positions.
            if (_twn.progress == 1)
            {
                // The old entries are copied first because the assignments below overwrite the
                // slots they are read from.
                var _tempPanel1 = _panels[0];
                var _tempPanel2 = _panels[1];
                var _tempPanel3 = _panels[2];
                var _text1 = _readyText[0];
                var _text2 = _readyText[1];
                var _text3 = _readyText[2];
                var _aButton1 = _AButtonImg[0];
                var _aButton2 = _AButtonImg[1];
                var _aButton3 = _AButtonImg[2];
                var _back1 = _backTips[0];
                var _back2 = _backTips[1];
                var _back3 = _backTips[2];

                _panels[0] = _tempPanel2;
                _readyText[0] = _text2;
                _AButtonImg[0] = _aButton2;
                _backTips[0] = _back2;
                _panels[0].anchoredPosition = _topPos.anchoredPosition;

                _panels[1] = _tempPanel3;
                _readyText[1] = _text3;
                _AButtonImg[1] = _aButton3;
                _backTips[1] = _back3;
                _panels[1].anchoredPosition = _centerPos.anchoredPosition;

                _panels[2] = _tempPanel1;
                _readyText[2] = _text1;
                _AButtonImg[2] = _aButton1;
                _backTips[2] = _back1;
                _panels[2].anchoredPosition = _bottomPos.anchoredPosition;

                // The gate is released only here, so a held stick cannot start a second scroll
                // before this one has rotated the lists.
                _inputReceived = false;
            }
        };
    }

    /// <summary>
    /// Mirror of OnMoveUp: the center slides to the bottom and the top slides to the center. The
    /// lists then rotate right, so [A, B, C] becomes [C, A, B] and C jumps to the top slot.
    /// </summary>
    void OnMoveDown()
    {
        _characterScroll = new Tweener(0, 0, 1, 1);

        _characterScroll.OnTick = (_twn) =>
        {
            _panels[1].anchoredPosition = Utility.V3SmoothStep(_centerPos.anchoredPosition, _bottomPos.anchoredPosition, _twn.value);
            _panels[0].anchoredPosition = Utility.V3SmoothStep(_topPos.anchoredPosition, _centerPos.anchoredPosition, _twn.value);
            if (_twn.progress == 1)
            {

                var _tempPanel1 = _panels[0];
                var _tempPanel2 = _panels[1];
                var _tempPanel3 = _panels[2];
                var _text1 = _readyText[0];
                var _text2 = _readyText[1];
                var _text3 = _readyText[2];
                var _aButton1 = _AButtonImg[0];
                var _aButton2 = _AButtonImg[1];
                var _aButton3 = _AButtonImg[2];
                var _back1 = _backTips[0];
                var _back2 = _backTips[1];
                var _back3 = _backTips[2];

                _panels[0] = _tempPanel3;
                _readyText[0] = _text3;
                _AButtonImg[0] = _aButton3;
                _backTips[0] = _back3;
                _panels[0].anchoredPosition = _topPos.anchoredPosition;

                _panels[1] = _tempPanel1;
                _readyText[1] = _text1;
                _AButtonImg[1] = _aButton1;
                _backTips[1] = _back1;
                _panels[1].anchoredPosition = _centerPos.anchoredPosition;

                _panels[2] = _tempPanel2;
                _readyText[2] = _text2;
                _AButtonImg[2] = _aButton2;
                _backTips[2] = _back2;
                _panels[2].anchoredPosition = _bottomPos.anchoredPosition;

                _inputReceived = false;
            }
        };
    }

    /// <summary>
    /// Claims the slime for this player and marks it taken in GameManager. It stores the name
    /// string that OnSceneLoaded later matches and shows the lock overlays on the other two
    /// players' entries. It also swaps the center panel's A prompt for the ready and back hints.
    /// SelectMimic and SelectSack do the same with their own flag, string and lock list.
    /// </summary>
    void SelectSlime()
    {
        _currentSelect = _panels[1].gameObject;
        switch (_playerIndex)
        {
            case PlayerIndex.One:
                _characterManager.slimeExists = true;
                _characterManager.playerOneCharacter = "slime";
                _slimeLocks[1].SetActive(true);
                _slimeLocks[2].SetActive(true);
                break;
            case PlayerIndex.Two:
                _characterManager.slimeExists = true;
                _characterManager.playerTwoCharacter = "slime";
                _slimeLocks[0].SetActive(true);
                _slimeLocks[2].SetActive(true);
                break;
            case PlayerIndex.Three:
                _characterManager.slimeExists = true;
                _characterManager.playerThreeCharacter = "slime";
                _slimeLocks[0].SetActive(true);
                _slimeLocks[1].SetActive(true);
                break;
        }
        _readyText[1].SetActive(true);
        _backTips[1].SetActive(true);
        _AButtonImg[1].SetActive(false);
    }

    void SelectMimic()
    {
        _currentSelect = _panels[1].gameObject;
        switch (_playerIndex)
        {
            case PlayerIndex.One:
                _characterManager.mimicExists = true;
                _characterManager.playerOneCharacter = "mimic";
                _mimicLocks[1].SetActive(true);
                _mimicLocks[2].SetActive(true);
                break;
            case PlayerIndex.Two:
                _characterManager.mimicExists = true;
                _characterManager.playerTwoCharacter = "mimic";
                _mimicLocks[0].SetActive(true);
                _mimicLocks[2].SetActive(true);
                break;
            case PlayerIndex.Three:
                _characterManager.mimicExists = true;
                _characterManager.playerThreeCharacter = "mimic";
                _mimicLocks[0].SetActive(true);
                _mimicLocks[1].SetActive(true);
                break;
        }
        _readyText[1].SetActive(true);
        _backTips[1].SetActive(true);
        _AButtonImg[1].SetActive(false);
    }

    void SelectSack()
    {
        _currentSelect = _panels[1].gameObject;
        switch (_playerIndex)
        {
            case PlayerIndex.One:
                _characterManager.sackExists = true;
                _characterManager.playerOneCharacter = "sack";
                _sackLocks[1].SetActive(true);
                _sackLocks[2].SetActive(true);
                break;
            case PlayerIndex.Two:
                _characterManager.sackExists = true;
                _characterManager.playerTwoCharacter = "sack";
                _sackLocks[0].SetActive(true);
                _sackLocks[2].SetActive(true);
                break;
            case PlayerIndex.Three:
                _characterManager.sackExists = true;
                _characterManager.playerThreeCharacter = "sack";
                _sackLocks[0].SetActive(true);
                _sackLocks[1].SetActive(true);
                break;
        }
        _readyText[1].SetActive(true);
        _backTips[1].SetActive(true);
        _AButtonImg[1].SetActive(false);
    }

    /// <summary>
    /// Releases this player's claim by reading back the name stored in GameManager, clearing that
    /// character's taken flag and lock overlays, and then emptying the name. With no claim the
    /// stored name is empty, no inner case matches, and only the prompt reset below runs.
    /// </summary>
    void DeselectCharacter()
    {
        _currentSelect = null;
        switch (_playerIndex)
        {
            case PlayerIndex.One:
                switch (_characterManager.playerOneCharacter)
                {
                    case "slime":
                        _characterManager.slimeExists = false;
                        _slimeLocks[1].SetActive(false);
                        _slimeLocks[2].SetActive(false);
                        break;
                    case "mimic":
                        _characterManager.mimicExists = false;
                        _mimicLocks[1].SetActive(false);
                        _mimicLocks[2].SetActive(false);
                        break;
                    case "sack":
                        _characterManager.sackExists = false;
                        _sackLocks[1].SetActive(false);
                        _sackLocks[2].SetActive(false);
                        break;
                }
                _characterManager.playerOneCharacter = "";
                break;
            case PlayerIndex.Two:
                switch (_characterManager.playerTwoCharacter)
                {
                    case "slime":
                        _characterManager.slimeExists = false;
                        _slimeLocks[0].SetActive(false);
                        _slimeLocks[2].SetActive(false);
                        break;
                    case "mimic":
                        _characterManager.mimicExists = false;
                        _mimicLocks[0].SetActive(false);
                        _mimicLocks[2].SetActive(false);
                        break;
                    case "sack":
                        _characterManager.sackExists = false;
                        _sackLocks[0].SetActive(false);
                        _sackLocks[2].SetActive(false);
                        break;
                }
                _characterManager.playerTwoCharacter = "";
                break;
            case PlayerIndex.Three:
                switch (_characterManager.playerThreeCharacter)
                {
                    case "slime":
                        _characterManager.slimeExists = false;
                        _slimeLocks[0].SetActive(false);
                        _slimeLocks[1].SetActive(false);
                        break;
                    case "mimic":
                        _characterManager.mimicExists = false;
                        _mimicLocks[0].SetActive(false);
                        _mimicLocks[1].SetActive(false);
                        break;
                    case "sack":
                        _characterManager.sackExists = false;
                        _sackLocks[0].SetActive(false);
                        _sackLocks[1].SetActive(false);
                        break;
                }
                _characterManager.playerThreeCharacter = "";
                break;
        }
        // The reset always targets index 1, the center panel. That is the claimed panel, because
        // scrolling is frozen while a claim is held.
        _readyText[1].SetActive(false);
        _backTips[1].SetActive(false);
        _AButtonImg[1].SetActive(true);
    }

    /// <summary>
    /// Caches the GameManager found in the scene. The select methods write to it, so it must exist
    /// before this column receives input.
    /// </summary>
    void Awake()
    {
        _currentSelect = _panels[1].gameObject;
        _characterManager = GameObject.FindObjectOfType<GameManager>();
    }

    void FixedUpdate()
    {
        // Timer.Step is called on every physics step, before input is read.
        Timer.Step();
        var leftStickInput = GamePad.GetLeftStick(_playerIndex);

        // Up is checked first, and once it sets the gate the down check in the same step is
        // skipped.
        if (leftStickInput.y > 0 && !_inputReceived)
        {
            _inputReceived = true;
            OnMoveUp();
        }
        if (leftStickInput.y < 0 && !_inputReceived)
        {
            _inputReceived = true;
            OnMoveDown();
        }

        // A claim needs both the A button and the shared GameManager in its Select state, so A
        // pressed during the title or comic screens does nothing here.
        if (GamePad.GetButton(CButton.A, _playerIndex) && GameManager.instance.state == GameManager.ManagerState.Select)
        {
            // A claim is allowed only when no scroll has started or the last one has reached
            // progress 1. This guarantees the panel at index 1 is the settled center one.
            if (_characterScroll == null || _characterScroll != null && _characterScroll.progress == 1)
            {
                // The character is chosen by the GameObject name of the center panel, and a panel
                // with any other name is ignored.
                switch (_panels[1].name)
                {
                    case "slime_panel":
                        // The flag check stops two players from claiming the same character.
                        // Setting the gate then freezes this column's scrolling until B is
                        // pressed.
                        if (!_characterManager.slimeExists)
                        {
                            _inputReceived = true;
                            SelectSlime();
                        }
                        break;

                    case "mimic_panel":
                        if (!_characterManager.mimicExists)
                        {
                            _inputReceived = true;
                            SelectMimic();
                        }
                        break;

                    case "sack_panel":
                        if (!_characterManager.sackExists)
                        {
                            _inputReceived = true;
                            SelectSack();
                        }
                        break;
                }

            }
        }
        // B is read on every step it is held, so DeselectCharacter can run repeatedly. After the
        // first call the stored name is empty, and later calls only reset the prompts.
        if (GamePad.GetButton(CButton.B, _playerIndex))
        {
            // B uses the same settled-scroll condition as A, so B pressed mid-scroll neither
            // deselects nor reopens the gate.
            if (_characterScroll == null || _characterScroll != null && _characterScroll.progress == 1)
            {
                _inputReceived = false;
                DeselectCharacter();
            }
        }
    }
}
