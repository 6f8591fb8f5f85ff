/*
 * Persistent menu controller that walks a state machine from title through comic, character select
 * and controls to play. It advances one step each time the A button is released, fading the
 * matching CanvasGroup and changing state when that fade ends. It holds the per-character claim
 * flags and player names written by the select screens. Once all three characters are claimed it
 * loads the gameplay scene in the background. After that scene loads it hands each gameplay
 * character its player index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Utility;

public class GameManager : MonoBehaviour
{
    #region Internal Datatypes

    public enum ManagerState
    {
        Title,
        Comic,
        Select,
        Controls,
        Play
    }

    #endregion

    #region Serialized Fields

    [SerializeField] private CanvasGroup _titleScreen;
    [SerializeField] private CanvasGroup _comicScreen;
    [SerializeField] private CanvasGroup _controlsScreen;
    [SerializeField] private CanvasGroup _launchText;

    #endregion

    #region Public Fields

    /// <summary>
    /// Set and cleared by the select screens; the Select step advances only when all three are
    /// true.
    /// </summary>
    public bool mimicExists;
    public bool sackExists;
    public bool slimeExists;
    /// <summary>
    /// An empty string means no claim. Otherwise it holds one of the strings the select screens
    /// write and OnSceneLoaded compares against.
    /// </summary>
    public string playerOneCharacter = "";
    public string playerTwoCharacter = "";
    public string playerThreeCharacter = "";

    #endregion

    #region Private Fields

    private bool _aPressed;
    private AsyncOperation asyncLoad;

    private ManagerState _state;
    /// <summary>
    /// After each accepted A release, further presses are ignored until this Timer completes and
    /// clears _isrestricted.
    /// </summary>
    private Timer _inputRestriction;
    private bool _isrestricted;

    #endregion

    #region Public Properties

    public static GameManager instance { get; private set; }
    public ManagerState state { get { return _state; } }

    #endregion

    #region Public Methods

    public void AdvanceMenu(GameObject menu)
    {

    }

    public void ComicAnimationComplete()
    {
        _CheckState();
    }

    #endregion

    #region Unity Messages

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // Only the first GameManager becomes instance, though each one still subscribes to
        // sceneLoaded below.
        instance = instance ?? this;

        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void FixedUpdate()
    {
        Timer.Step();
        _CheckAButton();
    }

    #endregion

    /// <summary>
    /// Acts on release rather than press. A held A only sets _aPressed, and the first check with A
    /// up runs _CheckState and starts a Timer(2) lockout.
    /// </summary>
    private void _CheckAButton()
    {
        if (!_isrestricted)
        {
            if (GamePad.GetButton(CButton.A))
            {
                _aPressed = true;
            }

            if (!GamePad.GetButton(CButton.A) && _aPressed)
            {
                _isrestricted = true;
                _inputRestriction = new Timer(2);
                _inputRestriction.OnComplete = (_tmr) =>
                {
                    _isrestricted = false;
                };
                _aPressed = false;
                _CheckState();
            }
        }
    }

    private void _CheckState()
    {

        // The state changes only when a fade reaches progress 1, so until then another call
        // repeats the current case.
        switch (_state)
        {
            case (ManagerState.Title):
                Tweener _faderTitle = new Tweener(0, 1, 0, 2);
                _faderTitle.OnTick = (_twn) =>
                {
                    _titleScreen.alpha = _twn.value;
                    if (_twn.progress == 1)
                    {
                        _state = ManagerState.Comic;
                    }
                };
                break;

            case (ManagerState.Comic):
                Tweener _faderComic = new Tweener(0, 1, 0, 2);
                _faderComic.OnTick = (_twn) =>
                {
                    _comicScreen.alpha = _twn.value;
                    if (_twn.progress == 1)
                    {
                        _state = ManagerState.Select;
                    }
                };
                break;

            case (ManagerState.Select):
                // A release here with any character unclaimed does nothing, and the state stays at
                // Select.
                if (mimicExists && slimeExists && sackExists)
                {
                    Tweener _faderSelect = new Tweener(0, 0, 1, 2);
                    _faderSelect.OnTick = (_twn) =>
                    {
                        _controlsScreen.alpha = _twn.value;
                        if (_twn.progress == 1)
                        {
                            _state = ManagerState.Controls;
                            StartCoroutine(LoadGameScene());
                        }
                    };
                }
                break;

            // Controls waits for the launch-text fade in LoadGameScene to move the state to Play.
            case (ManagerState.Controls):
                break;

            case (ManagerState.Play):
                // Lets the held load finish. asyncLoad exists by now because LoadGameScene creates
                // it before its fade can set Play.
                asyncLoad.allowSceneActivation = true;
                break;
        }
    }

    // Load the gameplay scene in the background and hold it until the player confirms
    private IEnumerator LoadGameScene()
    {
        yield return null;
        asyncLoad = SceneManager.LoadSceneAsync("Gameplay");
        // With activation off, Unity holds the load before its last step and isDone stays false.
        // The loop below therefore keeps polling A until the Play case turns activation back on.
        asyncLoad.allowSceneActivation = false;
        Tweener _launchFader = new Tweener(0, 0, 1, 2);
        _launchFader.OnTick = (_twn) =>
        {
            _launchText.alpha = _twn.value;
            if (_twn.progress == 1)
            {
                _state = ManagerState.Play;
            }
        };
        while (!asyncLoad.isDone)
        {
            // A is checked every frame here as well as in FixedUpdate, so the release that
            // confirms the launch is caught while the load is waiting.
            _CheckAButton();
            yield return null;
        }
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "Gameplay")
        {
            // Each character gets the player whose stored name matches, falling back to Three.
            // With names mimic, sack and slime for players One to Three, the bear gets Two, the
            // mimic One and the slime Three.
            FindObjectOfType<Bear>().index = playerOneCharacter == "sack" ? PlayerIndex.One : (playerTwoCharacter == "sack" ? PlayerIndex.Two : PlayerIndex.Three);
            FindObjectOfType<Mimic>().index = playerOneCharacter == "mimic" ? PlayerIndex.One : (playerTwoCharacter == "mimic" ? PlayerIndex.Two : PlayerIndex.Three);
            FindObjectOfType<Slime>().index = playerOneCharacter == "slime" ? PlayerIndex.One : (playerTwoCharacter == "slime" ? PlayerIndex.Two : PlayerIndex.Three);
        }
    }
}
