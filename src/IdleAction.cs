/*
 * Runs an enemy's idle state: the enemy stops on entry, and once the player comes within eyeRange
 * the state machine gets "ToLeft". Init must supply the enemy first.
 */
using Common.FSM;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class IdleAction : FSMAction
{
	private Enemy m_Vehicle;

	public IdleAction(FSMState owner) : base(owner)
	{
	}

	public void Init(Enemy vehicle)
	{
		m_Vehicle = vehicle;
	}

	public override void OnEnter()
	{
		m_Vehicle.SetSpeed(0);
	}

	public override void OnUpdate()
	{
		var player = Singleton<GameManager>.Instance.player;
		var distance = Vector2.Distance(m_Vehicle.transform.position, player.transform.position);

		if (distance < m_Vehicle.eyeRange)
		{
			GetOwner().SendEvent("ToLeft");
		}
		
	}
}
