/*
 * The tests build the pet room through Room.Build, whose optional setup action adds or changes
 * objects before they wake, then step frames with Host. They check the coins economy, the coins
 * bar, trophies, popups, sounds and two world formulas. Coins are counted on Room.coinsBar,
 * written to SavedData under "Coins" and shown in the bar's text. Shop items and hats turn
 * interactable once the balance reaches their price. Saved values outlive Host.Restart, which the
 * restore test relies on. Most tests step one frame after Build so start-up code has run before
 * the checks.
 */
using System.Reflection;
using CalneNor;
using TORVILOR;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameServiceTests : EngineTest
{
    static GameObject Trash()
    {
        // Takes the first item of the world's trash list; the tests rely on the built room holding
        // at least one.
        return Room.world.listTrash.list[0].go;
    }

    [Fact]
    public void CoinsTappedOutOfTrashFlyToTheBarAreSavedAndRefreshTheShop()
    {
        Room.Build();
        Host.Step();
        ShopItem[] items = Room.world.shopController.items;
        // At a zero balance the first item cannot be bought and the something-to-buy marker is
        // hidden.
        Assert.False(items[0].canvasGroup.interactable);
        Assert.False(Room.world.somethingToBuy.activeSelf);
        GameObject trash = Trash();
        Room.Tap(trash.transform.position);
        // The destroyed object is compared with ==, so UnityEngine.Object's null check applies;
        // the reference itself is not null.
        Assert.True(trash == null);
        Assert.Empty(Room.world.listTrash.list);
        // The trash is gone at once, but the balance stays 0 until the flying coins reach the bar
        // about half a second later.
        Assert.Equal(0, Room.coinsBar.value);
        Host.Run(0.5f);
        // The 25 coins then reach the value, the text and the save together. The first item
        // becomes interactable and the second does not, so their prices lie on either side of 25.
        Assert.Equal(25, Room.coinsBar.value);
        Assert.Equal("25", Room.coinsBar.text.text);
        Assert.Equal(25, SavedData.GetInt("Coins"));
        Assert.True(items[0].canvasGroup.interactable);
        Assert.False(items[1].canvasGroup.interactable);
        Assert.True(Room.world.somethingToBuy.activeSelf);
    }

    [Fact]
    public void ARestartRestoresTheCoinsAndKeepsCollectedTrashGone()
    {
        Room.Build();
        Host.Step();
        Room.Tap(Trash().transform.position);
        Host.Run(0.5f);
        // After a restart the room is rebuilt from saved data. The balance is 25 again, and the
        // collected trash is neither listed nor recreated as a TrashBehaviour.
        Host.Restart();
        Room.Build();
        Host.Step();
        Assert.Equal(25, Room.coinsBar.value);
        Assert.Empty(Room.world.listTrash.list);
        Assert.Empty(Object.FindObjectsOfType<TrashBehaviour>());
    }

    [Fact]
    public void CoinsSpawnOnTheCanvasOfTheMiniGameThatExists()
    {
        SequenceController sequence = null;
        Room.Build(() =>
        {
            // With the World still present, AddCoin spawns its coins on this SequenceController's
            // own canvas, using the room's coin prefab.
            sequence = Room.Make("Sequence", null).AddComponent<SequenceController>();
            sequence.canvas = Room.Make("SequenceCanvas", null);
            sequence.prefabCoin = Room.world.prefabCoin;
        });
        Host.Step();
        Room.coinsBar.AddCoin(23, Vector3.zero);
        Host.Run(0.2f);
        // After 0.2 s two coin objects sit on the sequence canvas for the 23 coins. By 1.2 s they
        // have arrived, the balance is 23 and the canvas is empty.
        Assert.Equal(2, sequence.canvas.transform.childCount);
        Host.Run(1f);
        Assert.Equal(23, Room.coinsBar.value);
        Assert.Equal(0, sequence.canvas.transform.childCount);
    }

    /// <summary>A mini-game scene: the room's coins bar, UI and sounds with no World, and the game's controller.</summary>
    static T MiniGame<T>() where T : MiniGameController<T>
    {
        T game = null;
        Room.Build(() =>
        {
            // Deactivating World inside the setup action keeps it from waking. The controller gets
            // its own canvas, and one frame runs before it is returned.
            Room.world.gameObject.SetActive(false);
            game = Room.Make(typeof(T).Name, null).AddComponent<T>();
            game.canvas = Room.Make("GameCanvas", null);
        });
        Host.Step();
        return game;
    }

    [Fact]
    public void AMiniGameAddsItsCoinsToTheSavedBalanceAndThePostcardRefreshesItsHats()
    {
        // Traced: saved 28 plus 5 from the basketball game gives 33 saved. After a restart the
        // postcard loads 33, and 5 more gives 38, the hat's price, so the hat turns interactable.
        SavedData.SetInt("Coins", 28);
        // prefabCoin is set after MiniGame has stepped its frame, but before any coin is added.
        MiniGame<BasketballGameController>().prefabCoin = Room.world.prefabCoin;
        Assert.Equal("28", Room.coinsBar.text.text);
        Room.coinsBar.AddCoins(5, Vector3.zero);
        Host.Run(0.6f);
        Assert.Equal(33, SavedData.GetInt("Coins"));
        Host.Restart();
        PostcardController postcard = MiniGame<PostcardController>();
        postcard.prefabCoin = Room.world.prefabCoin;
        CanvasGroup hat = Room.Make("Hat", null).AddComponent<CanvasGroup>();
        hat.interactable = false;
        postcard.hats = new[] { new ShopItem { price = 38, canvasGroup = hat } };
        Room.coinsBar.AddCoins(5, Vector3.zero);
        Host.Run(0.6f);
        Assert.Equal(38, Room.coinsBar.value);
        Assert.True(hat.interactable);
    }

    [Fact]
    public void RemovingCoinsSavesAndNotEnoughFlashesTheBar()
    {
        Room.Build();
        Host.Step();
        Room.coinsBar.value = 30;
        // RemoveCoins takes effect at once: 30 − 12 = 18 in both text and save, without stepping a
        // frame.
        Room.coinsBar.RemoveCoins(12);
        Assert.Equal("18", Room.coinsBar.text.text);
        Assert.Equal(18, SavedData.GetInt("Coins"));
        // CoinsNotEnough tints the bar image and starts its scale pulse. 1.2 s later the color is
        // white again and the pulse is back to Neutral.
        Room.coinsBar.CoinsNotEnough();
        Host.Run(0.2f);
        Assert.NotEqual(Color.white, Room.coinsBar.image.color);
        Assert.Equal(LerpState.Lerp, Room.coinsBar.lerpScale.lerpState);
        Host.Run(1f);
        Assert.Equal(Color.white, Room.coinsBar.image.color);
        Assert.Equal(LerpState.Neutral, Room.coinsBar.lerpScale.lerpState);
    }

    [Fact]
    public void TheCoinsBarShowsWhetherAdsAreRemoved()
    {
        // The flag is set before Build, and after one frame the bar shows the no-ads sprite with
        // both its Button and its UIAnimatedButton disabled.
        PlayerPrefs.SetInt("AdsRemoved", 1);
        Room.Build(() => Room.coinsBar.noAdsSprite = new Sprite());
        Host.Step();
        CoinsBar bar = Room.coinsBar;
        Assert.Same(bar.noAdsSprite, bar.image.sprite);
        Assert.False(bar.GetComponent<UIAnimatedButton>().enabled);
        Assert.False(bar.GetComponent<Button>().enabled);
        bar.adsSprite = new Sprite();
        // SetCoinbar(false) switches back to the ads sprite and re-enables the Button.
        bar.SetCoinbar(false);
        Assert.Same(bar.adsSprite, bar.image.sprite);
        Assert.True(bar.GetComponent<Button>().enabled);
    }

    static Vector3 EndPoint()
    {
        // Reads the private endPoint field by reflection, so renaming that field breaks the banner
        // test.
        return (Vector3)typeof(CoinsBar).GetField("endPoint", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Room.coinsBar);
    }

    [Fact]
    public void TheCoinsBarKeepsClearOfAVisibleBanner()
    {
        // Start must precede ShowBanner, or the bridge asks to quit.
        WJUtils.Instance.Start(Application.identifier, "");
        WJUtils.Instance.ShowBanner("banner", '1', 0, 0);
        Room.Build();
        Host.Step();
        // 50 px of a 720 px screen, at a 1920 reference height.
        Assert.Equal(680f - 50f / 720f * 1920f, EndPoint().y, 3);
        Host.Restart();
        WJUtils.Instance.Start(Application.identifier, "");
        Room.Build();
        Host.Step();
        // Without a banner the end point stays at 680.
        Assert.Equal(680f, EndPoint().y, 3);
    }

    [Fact]
    public void TheTrophiesShelfWidensTheRoomAndThePopupShowsTheLastTrophy()
    {
        // At level 2 the first two trophies show and the third is hidden. Yet roomWidthRight takes
        // 14, the value given for the hidden third, while GetMinMax ends at 8, the value of the
        // last shown one.
        SavedData.SetInt("trophieLevel", 2);
        Trophies shelf = null;
        TrophyForPopUp popup = null;
        Room.Build(() =>
        {
            shelf = Room.Make("Shelf", null).AddComponent<Trophies>();
            shelf.trophies = new[] { Room.Make("T1", null, 4f), Room.Make("T2", null, 8f), Room.Make("T3", null, 14f) };
            Room.world.trophies = shelf;
            GameObject icon = Room.Make("Icon", null);
            icon.SetActive(false);
            popup = icon.AddComponent<TrophyForPopUp>();
            popup.trophy = icon.AddComponent<Image>();
            popup.trophies = new[] { new Sprite(), new Sprite(), new Sprite() };
        });
        Host.Step();
        Assert.Equal(14f, Room.world.roomWidthRight);
        Assert.Equal(new[] { true, true, false }, System.Array.ConvertAll(shelf.trophies, t => t.activeSelf));
        Assert.Equal(new Vector2(0f, 8f), shelf.GetMinMax());
        // The popup picks sprite level − 1 each time it is enabled: index 1 at level 2, and index
        // 2 after the level is raised to 3.
        popup.gameObject.SetActive(true);
        Assert.Same(popup.trophies[1], popup.trophy.sprite);
        SavedData.SetInt("trophieLevel", 3);
        popup.gameObject.SetActive(false);
        popup.gameObject.SetActive(true);
        Assert.Same(popup.trophies[2], popup.trophy.sprite);
        popup.gameObject.SetActive(false);
        // Enabling again at level 3 leaves the object inactive.
        popup.gameObject.SetActive(true);
        Assert.False(popup.gameObject.activeSelf);
    }

    static int Playing(Sounds sound)
    {
        int n = 0;
        // Counts the sound controller's children whose name matches the sound and whose
        // AudioSource is playing. This relies on each played sound getting a child named after its
        // enum value.
        foreach (Transform t in SoundController.instance.transform)
        {
            n += t.name == sound.ToString() && t.GetComponent<AudioSource>().isPlaying ? 1 : 0;
        }
        return n;
    }

    [Fact]
    public void TheCloseButtonHidesItsPopupAndADisabledItemSoundsNotEnough()
    {
        Room.Build();
        PopupBase popup = Make<PopupBase>();
        // Make sets the button's popup field before the button wakes. Close then hides the popup
        // and plays ButtonExit.
        Make<UIButtonClosePopupOnClick>(c => c.popup = popup).Close();
        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal(1, Playing(Sounds.ButtonExit));
        UIClickDisabled item = Make<UIClickDisabled>(c => c.gameObject.AddComponent<CanvasGroup>());
        // A click on an item whose CanvasGroup is interactable makes no sound; NotEnough plays
        // only once interactable is false.
        item.OnPointerClick(null);
        Assert.Equal(0, Playing(Sounds.NotEnough));
        item.GetComponent<CanvasGroup>().interactable = false;
        item.OnPointerClick(null);
        Assert.Equal(1, Playing(Sounds.NotEnough));
    }

    [Fact]
    public void SoundsLoopUntilStoppedBySourceOrBySoundAndPanWithX()
    {
        Room.Build();
        SoundController sound = SoundController.instance;
        AudioSource once = sound.PlaySound(Sounds.EarnCoin);
        // An x of 8 pans this source right, past 0.5; the second treadmill loop sits at x −8.
        AudioSource a = sound.PlayLoopSound(Sounds.TreadmillRun, true, 8f);
        sound.PlayLoopSound(Sounds.TreadmillRun, true, -8f);
        AudioSource other = sound.PlayLoopSound(Sounds.AnimalSleeping, true, 0f);
        Assert.True(a.panStereo > 0.5f);
        Host.Run(1.2f);
        // Within 1.2 s the one-shot source is destroyed, while both looped treadmill sources keep
        // playing.
        Assert.True(once == null);
        Assert.Equal(2, Playing(Sounds.TreadmillRun));
        // Stopping by source ends one loop. Stopping by sound then ends the remaining treadmill
        // loop but leaves AnimalSleeping playing.
        sound.StopLoopSound(a);
        Assert.Equal(1, Playing(Sounds.TreadmillRun));
        sound.StopLoopSound(Sounds.TreadmillRun);
        Assert.Equal(0, Playing(Sounds.TreadmillRun));
        Assert.True(other.isPlaying);
        sound.PlaySoundCustomPitch(Sounds.TreadmillTurnOn, 1.3f);
        // The pitched sound is added as the newest child, so the last child holds pitch 1.3.
        Assert.Equal(1.3f, sound.transform.GetChild(sound.transform.childCount - 1).GetComponent<AudioSource>().pitch);
    }

    [Fact]
    public void JumpsAndTheFloorFollowTheirCurves()
    {
        Vector3 start = new Vector3(0f, 0f, 0f);
        Vector3 end = new Vector3(4f, 2f, 0f);
        Assert.Equal(start, World.Parabola(start, end, 3f, 0f));
        Assert.Equal(end, World.Parabola(start, end, 3f, 1f));
        // At t 0.5 the straight line gives (2, 1), and the height 3 added there gives (2, 4). At t
        // 0 and t 1 the start and end come back unchanged.
        Assert.Equal(new Vector3(2f, 4f, 0f), World.Parabola(start, end, 3f, 0.5f));
        // A higher z gives a higher floor y.
        Assert.True(World.GetYFromZ(2f) > World.GetYFromZ(-3f));
    }

    [Fact]
    public void AnimalsAreFoundByTheirId()
    {
        Room.Build();
        // Ids count from 1 here: animals[1] has id 2, and an id that no animal has returns null.
        Assert.Same(Room.animals[1], Room.world.FindAnimalByID(2));
        Assert.Null(Room.world.FindAnimalByID(7));
    }
}
