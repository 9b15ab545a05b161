// The rules of the game's data, messages and missions: loop sounds, return broadcasts, infinity gold,
// prototype saves.
using UnityEngine;
using Xunit;

public sealed partial class MenuTests
{
    [Fact]
    public void C1_ALoopSoundStopsWithTheSoundOff()
    {
        // Returning reaches the map with its music playing, so this first broadcast starts the
        // lightning loop while the sound is still on, before the options switch it off.
        Returning();
        Messenger<string, float, bool>.Broadcast("PlayLoopSound", "lightning_loop", 0.1f, true, MessengerMode.DONT_REQUIRE_LISTENER);
        world.Click("OptionsWindow.Show", "SoundController.Click");
        Messenger<string, float, bool>.Broadcast("PlayLoopSound", "lightning_loop", 0.1f, false, MessengerMode.DONT_REQUIRE_LISTENER);
        Assert.DoesNotContain(AudioManager.Link.GetComponents<AudioSource>(), s => s.isPlaying);
    }

    [Fact]
    public void AReturnBroadcastNobodyListensToEndsQuietly()
    {
        // The test has no assertion: it passes as long as this broadcast, with a return callback
        // and no listener, throws nothing.
        Messenger.Broadcast<int>("nobody_listens", n => { }, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    [Fact]
    public void M9_AnInfinityRunEndingBelowTheBestPaysTheLeastGold()
    {
        Returning();
        PlayerPrefs.SetInt(PlayGamesScript.INFINITY_TAG, 20);
        world.Click("StartInfinityWave");
        // The third argument is the level the run reached: 12 here, below the stored best of 20,
        // and the run then ends with no souls left.
        Messenger<bool, int, int>.Broadcast("force_avaleble_change_r", true, 0, 12, MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger<int, int>.Broadcast("end_game_event", 10, 0);
        Assert.Equal(30, InventoryHolder.Link.Gold);
    }

    [Fact]
    public void M1_ASlotSavedEmptyKeepsItsOwnPrototype()
    {
        Returning();
        // The second prototype's saved slot string is left empty.
        PlayerPrefs.SetString("prototype_data_1", "");
        world.Launch();
        world.Wait(0.5f);
        Assert.Equal("Laser", DataHolder.Link.prototypes[1].MyBasis.Name);
    }
}
