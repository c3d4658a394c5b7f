/*
 * Tracks one menu-or-gameplay state, defaulting to MainMenu; ChangeState ignores repeats and
 * InGamePlay reports whether gameplay is active.
 */
using UnityEngine;

public class GameStateManager : Singleton<GameStateManager>
{
    public enum State
    {
            MainMenu,
            GamePlay
    }

    public State currentState;

    public void ChangeState(State newState)
    {
        if (currentState == newState)
            return;

        currentState = newState;
    }

    public bool InGamePlay()
    {
        return currentState == State.GamePlay;
    }

}
