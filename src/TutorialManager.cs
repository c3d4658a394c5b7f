/*
 * Shows three tutorial hint buttons until the player has pressed each matching control at least
 * once, then records the tutorial as finished in the profile. CheckTutorial sets the starting
 * visibility from the profile. Tick, called each frame, hides a hint while its UI button is down
 * and finishes once all three are hidden.
 */
using UnityEngine;

public class TutorialManager : Singleton<TutorialManager>
{

    public GameObject btnMoveLeft;
    public GameObject btnMoveRight;
    public GameObject btnShoot;


    public void CheckTutorial()
    {
        var finish = Singleton<Profile>.Instance.TutorialFinish;
        btnMoveLeft.SetActive(!finish);
        btnMoveRight.SetActive(!finish);
        btnShoot.SetActive(!finish);
    }


    public void Tick(float dt)
    {
        if (Singleton<Profile>.Instance.TutorialFinish)
        {
            return;
        }

        if (Singleton<UIManager>.Instance.btnRight.IsDown())
        {
            btnMoveRight.SetActive(false);
        }

        if (Singleton<UIManager>.Instance.btnLeft.IsDown())
        {
            btnMoveLeft.SetActive(false);
        }

        if (Singleton<UIManager>.Instance.btnShoot.IsDown())
        {
            btnShoot.SetActive(false);
        }

        // Hints are only ever hidden, so the order of presses does not matter; after
        // FinishTutorial, the early return skips all of this work.
        if (!btnMoveLeft.activeSelf && !btnMoveRight.activeSelf && !btnShoot.activeSelf)
        {
            Singleton<Profile>.Instance.FinishTutorial();
        }
    }

}
