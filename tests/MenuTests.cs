using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void J1_APressedAndReleasedFadesTheTitleThenTheComic()
    {
        Play.Menu();
        CanvasGroup title = Play.Find<CanvasGroup>("Title");

        Play.Tap(2, CButton.A);
        Play.Frames(49);
        Assert.InRange(title.alpha, 0.45f, 0.55f);
        Assert.Equal(GameManager.ManagerState.Title, GameManager.instance.state);
        Play.Frames(52);
        Assert.Equal(0, title.alpha);
        Assert.Equal(GameManager.ManagerState.Comic, GameManager.instance.state);

        Play.Tap(3, CButton.A);
        Play.Frames(102);
        Assert.Equal(0, Play.Find<CanvasGroup>("Comic").alpha);
        Assert.Equal(GameManager.ManagerState.Select, GameManager.instance.state);
    }
}
