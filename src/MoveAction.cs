using Common.FSM;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class MoveAction : FSMAction
{
	private Enemy m_Vehice;

	private float m_Direction;

	public MoveAction(FSMState owner) : base(owner)
	{
	}

	public void Init(Enemy vehicle,float direction)
	{
		m_Vehice = vehicle;
		m_Direction = direction;
	}

	public override void OnEnter()
	{
		m_Vehice.SetSpeed(m_Vehice.motorSpeed * m_Direction);
	}

	public override void OnUpdate()
	{
		var player = Singleton<GameManager>.Instance.player;
		var distance = Vector2.Distance(m_Vehice.transform.position, player.transform.position);
		// Within aim range, the enemy attacks when the predicted hit lands within targetSize, and
		// reverses if moving left and closer than 8.
		if (distance < m_Vehice.aimSettings.max) {
            
			var direction = -m_Vehice.cannon.right;

			var angle = new Vector2 (direction.x, direction.y);
			var sendVelocity = angle * m_Vehice.bulletData.speed;

			float hitDistance = m_Vehice.PredictTrajectory (m_Vehice.bulletPos.position, sendVelocity);

			if (Mathf.Abs (hitDistance) < m_Vehice.targetSize) {
				GetOwner ().SendEvent ("ToAttack");
			} else if (IsMovingLeft () && distance < 8) {
				GetOwner ().SendEvent ("ToRight");
			}
		} else if (!IsMovingLeft () && distance > m_Vehice.eyeRange) {
			GetOwner ().SendEvent ("ToLeft");
		}
	}

	/// <summary>
	/// A positive direction counts as moving left here.
	/// </summary>
	bool IsMovingLeft()
	{
		return m_Direction > 0;
	}
}
