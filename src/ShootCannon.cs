/*
 * A Skill subclass whose activation just calls the base Skill activation.
 */
using UnityEngine;
public class ShootCannon : Skill
{
	public override void Active(bool isReady = true)
    {
        base.Active(isReady);

    }
}
