using Common.FSM;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class IdleAction : FSMAction
{
	private Enemy m_Vehice;

	public IdleAction(FSMState owner) : base(owner)
	{
	}

	public void Init(Enemy vehicle)
	{
		m_Vehice = vehicle;
	}

	public override void OnEnter()
	{
		m_Vehice.SetSpeed(0);
	}

	public override void OnUpdate()
	{
		var player = Singleton<GameManager>.Instance.player;
		var distance = Vector2.Distance(m_Vehice.transform.position, player.transform.position);

		// The enemy wakes once the player is within eyeRange.
		if (distance < m_Vehice.eyeRange)
		{
			GetOwner().SendEvent("ToLeft");
		}
		
	}
}
