/*
 * A drop area that ignores drops, clicks and obstacle changes. It only reports state changes to
 * the BlockBlocker listener.
 */
using System;
using UnityEngine;

public class PathBlockerDropArea : DropArea
{
    public Action<bool> BlockBlocker;

    public override void SetObstacle(bool enable, bool sendMessage)
    {
    }

    public override void Awake()
    {
    }

    public override void SetVisibleState(DropAreaViewState state)
    {
        // Repeating the current state sends nothing.
        if (state == this.myState)
            return;

        // The state is recorded before the listener check. So if no listener is attached yet, a
        // later call with the same state still sends nothing.
        this.myState = state;

        // Only UNAVALEBLE (true) and VISIBLE (false) notify; other states are only recorded.
        switch (state)
        {
            case DropAreaViewState.UNAVALEBLE:

                if (this.BlockBlocker == null)
                    return;

                this.BlockBlocker(true);
                break;
            case DropAreaViewState.VISIBLE:

                if (this.BlockBlocker == null)
                    return;

                this.BlockBlocker(false);
                break;
        }

    }

    protected override void OnClick()
    {
    }

    protected override void OnDrop()
    {
    }

   
}
