/*
 * Tracks one side's coal as a float stock that grows at CoalPerSecond, is capped at MaxCoal and is
 * announced on Coal_Factory_Updated together with the side number. Game_Start sets the reference
 * time and publishes the current value. After that, each UpdateValues call adds production for the
 * time elapsed since the previous call. AddCoal messages count only when their side matches this
 * factory's side.
 */
using UnityEngine;

public class CoalFactory : ICoalFactory
{
    public bool isActiv = true;
    private float timeOfTheLastUpdate;

    private float _coal;
    private float tempCoal;
    private int side;

    public CoalFactory(int coal, float coalPerSecond, int maxCoal, int side)
    {
        Messenger<int, float>.AddListener("AddCoal", AddCoal);
        Messenger.AddListener("Game_Start", OnGameStart);
        this.side = side;
        MaxCoal = maxCoal;
        // Set after MaxCoal, so the starting value is already capped.
        Coal = coal;
        CoalPerSecond = coalPerSecond;
    }

    private void AddCoal(int toSide, float amount)
    {
        if (toSide != side) return;
        Coal += amount;
    }
    private void OnGameStart()
    {
        timeOfTheLastUpdate = Time.time;
        Messenger<int, float>.Broadcast("Coal_Factory_Updated", side, Coal, MessengerMode.DONT_REQUIRE_LISTENER);
    }


    ~CoalFactory()
    {
        Messenger.RemoveListener("Game_Start", OnGameStart);
        Messenger<int, float>.RemoveListener("AddCoal", AddCoal);
    }

    public float Coal
    {
        get
        {
            return _coal;
        }

        private set
        {
            // Broadcasts only when the whole-number part changes: 2.4 to 2.9 stays silent, while
            // 2.9 to 3.1 is announced. The clamp to MaxCoal is applied after this comparison.
            if (Mathf.Floor(_coal) != Mathf.Floor(value))
            {
                _coal = value;
                if (_coal > MaxCoal)
                    _coal = MaxCoal;
                if (Coal >= 0)
                    Messenger<int, float>.Broadcast("Coal_Factory_Updated", side, Coal, MessengerMode.DONT_REQUIRE_LISTENER);

            }
            else
            {
                _coal = value;
                if (_coal > MaxCoal)
                    _coal = MaxCoal;
            }
        }
    }

    public float CoalPerSecond { get; private set; }

    public int MaxCoal { get; private set; }

    public void UpdateValues()
    {
        // Production is proportional to elapsed time, for example 0.5 per second over 4 seconds
        // adds 2.
        Coal += CoalPerSecond * (Time.time - timeOfTheLastUpdate);
        timeOfTheLastUpdate = Time.time;
    }

    private void OnGameEnd()
    {
    }

    private void OnGameResult(GameResultEnum gre)
    {
    }

}
