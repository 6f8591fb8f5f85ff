using UnityEngine;
using Xunit;
using State = GameManager.ManagerState;

public class MenuTests
{
    private static GameManager manager => GameManager.instance;

    private static bool Active(string path) => Play.At(path).activeSelf;

    [Fact]
    public void APressedAndReleasedFadesTheTitleThenTheComic()
    {
        Play.Menu();
        CanvasGroup title = Play.At<CanvasGroup>("Title");

        // Pad 2, not pad 1, starts the title fade, so an A from any pad is taken here.
        Play.Tap(2, CButton.A);
        // Counting the tap's release frame, 50 frames in leaves the title about half faded. The 52
        // more frames below take it to 0 and the state to Comic, so the fade spans about 100
        // frames.
        Play.Frames(49);
        Assert.InRange(title.alpha, 0.45f, 0.55f);
        Assert.Equal(State.Title, manager.state);
        Play.Frames(52);
        Assert.Equal(0, title.alpha);
        Assert.Equal(State.Comic, manager.state);

        // Pad 3 ends the comic, and its fade also takes about 100 frames before Select.
        Play.Tap(3, CButton.A);
        Play.Frames(102);
        Assert.Equal(0, Play.At<CanvasGroup>("Comic").alpha);
        Assert.Equal(State.Select, manager.state);
    }

    [Fact]
    public void APadClaimsItsCentreCharacterAndBGivesItBack()
    {
        Play.ToSelect();
        // One roll up puts the sack at the centre of pad 2's panels. Left unrolled, the centre is
        // the slime.
        Play.Roll(2, 1);
        Play.Tap(2, CButton.A);
        Assert.True(manager.sackExists);
        Assert.Equal("sack", manager.playerTwoCharacter);
        Assert.True(Active("Select2/sack_panel/ready") && Active("Select2/sack_panel/back") && !Active("Select2/sack_panel/prompt"));
        // A claimed character shows a lock on the other two pads' panels and never on its own.
        Assert.True(Active("Select1/sack_panel/lock") && Active("Select3/sack_panel/lock") && !Active("Select2/sack_panel/lock"));

        Play.Tap(2, CButton.B);
        Assert.False(manager.sackExists);
        Assert.Equal("", manager.playerTwoCharacter);
        Assert.True(!Active("Select2/sack_panel/ready") && !Active("Select2/sack_panel/back") && Active("Select2/sack_panel/prompt"));
        Assert.True(!Active("Select1/sack_panel/lock") && !Active("Select3/sack_panel/lock"));
    }

    [Fact]
    public void WithAllThreeClaimedAOpensGameplayOnThePadsThatPickedThem()
    {
        Play.ToSelect();
        // Pad 1 rolls to the sack, pad 2 keeps the slime and pad 3 rolls down to the mimic,
        // matching the player indices asserted at the end.
        Play.Roll(1, 1);
        Play.Tap(1, CButton.A);
        Play.Frames(101);
        Play.Tap(2, CButton.A);
        Play.Frames(101);
        Play.Roll(3, -1);
        Play.Tap(3, CButton.A);
        Play.Frames(102);
        Assert.Equal(1, Play.At<CanvasGroup>("Controls").alpha);
        Assert.Equal(State.Controls, manager.state);
        Play.Frames(102);
        Assert.Equal(1, Play.At<CanvasGroup>("LaunchText").alpha);
        // The launch text showing is not enough: the scene stays Menu until an A press.
        Assert.Equal("Menu", Play.scene);

        Play.Tap(1, CButton.A);
        Assert.Equal("Gameplay", Play.scene);
        Assert.Equal(PlayerIndex.One, Bear.instance.index);
        Assert.Equal(PlayerIndex.Two, Slime.instance.index);
        Assert.Equal(PlayerIndex.Three, Mimic.instance.index);
    }

    [Fact]
    public void CharacterSelect_RefusesATakenCharacterUntilBFreesIt()
    {
        Play.ToSelect();
        Play.Tap(1, CButton.A);
        // Pad 2's centre is also the slime, so this A is refused while pad 1 holds it.
        Play.Tap(2, CButton.A);
        Assert.Equal("slime", manager.playerOneCharacter);
        Assert.Equal("", manager.playerTwoCharacter);
        Assert.False(Active("Select2/slime_panel/ready"));

        Play.Tap(1, CButton.B);
        Play.Tap(2, CButton.A);
        Assert.Equal("", manager.playerOneCharacter);
        Assert.Equal("slime", manager.playerTwoCharacter);
        Assert.True(Active("Select1/slime_panel/lock"));
    }

    [Fact]
    public void CharacterSelect_RollingUpAndDownTurnsThePanelsAndWhatGoesWithThem()
    {
        Play.ToSelect();
        Play.Roll(1, 1);
        Play.Roll(3, -1);
        float Y(string path) => ((RectTransform)Play.At(path).transform).anchoredPosition.y;
        Assert.Equal(new[] { 100f, 0, -100 }, new[] { Y("Select1/slime_panel"), Y("Select1/sack_panel"), Y("Select1/mimic_panel") });
        Assert.Equal(new[] { 100f, 0, -100 }, new[] { Y("Select3/sack_panel"), Y("Select3/mimic_panel"), Y("Select3/slime_panel") });

        Play.Tap(1, CButton.A);
        Play.Tap(3, CButton.A);
        Assert.Equal("sack", manager.playerOneCharacter);
        Assert.Equal("mimic", manager.playerThreeCharacter);
        Assert.True(Active("Select1/sack_panel/ready") && Active("Select3/mimic_panel/ready"));
    }

    [Fact]
    public void GameManager_LocksInputForTwoSecondsAndSelectWaitsForAllThree()
    {
        Play.Menu();
        CanvasGroup title = Play.At<CanvasGroup>("Title");
        Play.Tap(1, CButton.A);
        Play.Frames(58);
        // This A comes about 60 frames into the fade. An alpha near 0.2 shows it changed nothing.
        Play.Tap(1, CButton.A);
        Play.Frames(20);
        Assert.InRange(title.alpha, 0.15f, 0.25f);
        Play.Frames(25);
        Assert.Equal(State.Comic, manager.state);

        // Ends the comic directly rather than by a pad press.
        manager.ComicAnimationComplete();
        Play.Frames(102);
        Assert.Equal(State.Select, manager.state);

        Play.Tap(1, CButton.A);
        Play.Frames(101);
        // A second A from the same pad is not another claim, so Select keeps waiting for all
        // three.
        Play.Tap(1, CButton.A);
        Play.Frames(102);
        Assert.Equal(State.Select, manager.state);
        Assert.Equal(0, Play.At<CanvasGroup>("Controls").alpha);
    }
}
