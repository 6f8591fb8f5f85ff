using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

public class GameplayTests
{
    private static Bear bear => Bear.instance;
    private static Slime slime => Slime.instance;
    private static Mimic mimic => Mimic.instance;

    [Fact]
    public void ALeftStickWalksItsOwnCharacter()
    {
        Play.Gameplay();
        Scenes.Stick(1, -1, 1);
        Play.Frames(30);
        Assert.True(bear.transform.position.x < -1 && bear.transform.position.y < -1);
        Assert.True(bear.anim.bools["IsWalking"]);
        Assert.False(bear.renderer.flipX);
        Assert.Equal(12, mimic.transform.position.x);

        Scenes.Stick(1, 0, 0);
        Play.Frames(30);
        Assert.False(bear.anim.bools["IsWalking"]);
        Assert.Equal((int)(-bear.transform.position.y * 100), bear.renderer.sortingOrder);
    }

    [Fact]
    public void TheBearHoldingItsAbilityHidesAndCannotBeKilledUntilReleased()
    {
        Play.Gameplay();
        SphereCollider agro = bear.GetComponent<SphereCollider>();
        Scenes.Button(1, CButton.X, true);
        Play.Frames(30);
        Assert.False(bear.isKillable);
        Assert.Equal(new Color(0, 0, 0, 0.5f), bear.renderer.color);
        Assert.InRange(agro.radius, 1, 3);
        Assert.Equal(3.5f * 0.5f, bear.GetComponent<NavMeshAgent>().speed);

        Play.At("Enemy").transform.position = new Vector3(2, 0, 0);
        Play.Frames(50);
        Assert.Same(bear, Play.At<Killer>("Enemy").target);
        Assert.False(bear.isDown);

        Scenes.Button(1, CButton.X, false);
        Play.Frames(27);
        Assert.Equal(Color.white, bear.renderer.color);
        Assert.True(bear.isDown);
        Play.Frames(51);
        Assert.Equal(5, agro.radius);
    }

    [Fact]
    public void TheSlimeCarriesTheCouchWhileItsAbilityIsHeld()
    {
        Play.Gameplay();
        Transform couch = Play.At("Couch").transform;
        Play.Tap(2, CButton.X);
        Assert.False(slime.isCarrying);
        Play.WalkTo(2, slime, 24, 6.5f);
        Scenes.Button(2, CButton.X, true);
        Play.Frames(30);
        Assert.True(slime.isCarrying);
        Assert.Same(slime.transform, couch.parent);
        Assert.Contains("Squish", slime.anim.triggers);

        Play.WalkTo(2, slime, 28, 6.5f);
        Assert.Equal(new Vector3(28, 6, 0).ToString(), couch.position.ToString());
        Scenes.Button(2, CButton.X, false);
        Play.Frames(1);
        Assert.False(slime.isCarrying);
        Assert.Null(couch.parent);
        Assert.Equal(Furniture.FurnitureState.Static, couch.GetComponent<Furniture>().state);
    }

    [Fact]
    public void ACharacterPicksUpAPlainItemAndDropsIt()
    {
        Play.Gameplay();
        Transform box = Play.At("Box").transform;
        Play.WalkTo(3, mimic, 0, -7);
        Play.Frames(30);
        Assert.Same(box.GetComponent<Item>(), mimic.availableItem);
        Assert.Equal(1, Play.At<SpriteRenderer>("Box/BoxNotice").color.a);

        Play.Tap(3, CButton.A);
        Play.Frames(50);
        Play.WalkTo(3, mimic, 4, -7);
        Assert.Same(mimic.transform, box.parent);
        Assert.Equal(mimic.carryingPoint.position.ToString(), box.position.ToString());

        Play.Tap(3, CButton.B);
        Play.WalkTo(3, mimic, 8, -7);
        Assert.Null(box.parent);
        Assert.Null(mimic.heldItem);
        Assert.Equal(new Vector3(4, -6, 0).ToString(), box.position.ToString());
    }

    [Fact]
    public void TheBearEatsTheFourKeyItemsInOrderAndWins()
    {
        Play.Gameplay();
        foreach (float x in new[] { -12f, -24, -36, -48 })
        {
            Play.WalkTo(1, bear, x + 4, 0);
            Play.Tap(1, CButton.A);
        }
        Assert.All(bear.colors, (c) => Assert.Equal(Color.white, c));
        Assert.Equal("WinGame", Play.scene);
    }

    [Fact]
    public void ALockedDoorStopsTheBearUntilTheSlimeOpensIt()
    {
        Play.Gameplay();
        Door door = Play.At<Door>("Door");
        Play.WalkTo(1, bear, 40, 0, 600);
        Assert.InRange(bear.transform.position.x, 33, 35);
        Assert.Equal(1, bear.walkMask);

        Play.WalkTo(2, slime, 33, 0);
        Assert.Equal(Door.DoorState.Unlocked, door.state);
        Assert.Equal(0, Play.At<NavMeshModifierVolume>("Door/DoorVolume").area);
        Assert.Equal(9, slime.walkMask);
        Play.WalkTo(1, bear, 40, 0, 600);
        Assert.Equal(40, bear.transform.position.x);
    }

    [Fact]
    public void AnEnemyLeavingAnOpenDoorLocksItAboutHalfTheTime()
    {
        Play.Gameplay();
        Door door = Play.At<Door>("Door");
        Transform enemy = Play.At("Enemy").transform;
        int locked = 0;
        for (int i = 0; i < 40; i++)
        {
            door.OpenDoor();
            enemy.position = door.transform.position;
            Play.Frames(1);
            enemy.position = new Vector3(48, 0, 0);
            Play.Frames(1);
            locked += door.state == Door.DoorState.Locked ? 1 : 0;
        }
        Assert.InRange(locked, 5, 35);
        Assert.Equal(door.state == Door.DoorState.Locked ? 3 : 0, Play.At<NavMeshModifierVolume>("Door/DoorVolume").area);
    }

    [Fact]
    public void TheSlimeNearTheCouchSeesItAndLeavingClearsIt()
    {
        Play.Gameplay();
        SpriteRenderer notice = Play.At<SpriteRenderer>("Couch/CouchNotice");
        NavMeshObstacle obstacle = Play.At<NavMeshObstacle>("Couch");
        Play.WalkTo(2, slime, 24, 6.5f);
        Play.Frames(30);
        Assert.Equal(1, notice.color.a);
        Assert.Equal("couch", slime.eligibleAbilityObjectRenderer.sprite.name);
        Scenes.Button(2, CButton.X, true);
        Play.Frames(30);
        Scenes.Button(2, CButton.X, false);
        Assert.False(obstacle.enabled);

        Play.WalkTo(2, slime, 24, 0);
        Play.Frames(30);
        Assert.Equal(0, notice.color.a);
        Assert.Equal("none", slime.eligibleAbilityObjectRenderer.sprite.name);
        Assert.Null(slime.potentialAbilityTarget);
        Assert.True(obstacle.enabled);
    }

    [Fact]
    public void TheEnemyDownsACharacterThatMeetsItAndAllThreeDownLoses()
    {
        Play.Gameplay();
        bear.Down();
        mimic.Down();
        Reviver reviver = Play.At<Reviver>("Slime/SlimeReviver");
        Play.WalkTo(2, slime, 46.5f, 0);
        Assert.Same(slime, Play.At<Killer>("Enemy").target);
        Assert.Equal("Gameplay", Play.scene);

        Play.Frames(60);
        Assert.True(slime.isDown && slime.isFrozen);
        Assert.Contains("Die", slime.anim.triggers);
        Assert.True(reviver.isDown);
        Assert.Equal("LoseGame", Play.scene);

        // Loaded once more, the lose check reads the new scene's characters.
        SceneManager.LoadScene("Gameplay");
        Play.Frames(1);
        Object.FindObjectOfType<Slime>().Down();
        Object.FindObjectOfType<Mimic>().Down();
        Play.Frames(1);
        Assert.Equal("Gameplay", Play.scene);
        Assert.Same(Object.FindObjectOfType<Slime>(), slime);
        Assert.Same(Object.FindObjectOfType<Mimic>(), mimic);
    }

    [Fact]
    public void AStandingTeammateTouchingADownedCharacterRevivesIt()
    {
        Play.Gameplay();
        mimic.isFrozen = true;
        mimic.Down();
        Play.WalkTo(2, slime, 13, 0);
        Assert.False(mimic.isDown || mimic.isFrozen);
        Assert.False(Play.At<Reviver>("Mimic/MimicReviver").isDown);
        Assert.Contains("Revive", mimic.anim.triggers);
    }

    [Fact]
    public void TheCameraGrowsAsACharacterPassesMovePosY()
    {
        Play.Gameplay();
        Camera camera = Play.At<Camera>("Camera");
        Play.WalkTo(3, mimic, 12, 9);
        Assert.Equal(15, camera.orthographicSize);
        Play.WalkTo(3, mimic, 12, 15);
        Assert.Equal(16.5f, camera.orthographicSize, 3);
        Play.WalkTo(3, mimic, 12, 25);
        Assert.Equal(18, camera.orthographicSize);
    }
}
