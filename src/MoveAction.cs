/*
 * Runs an enemy's moving state. On entry the enemy drives at motorSpeed times the direction given
 * to Init. Within aim range it predicts the cannon shot: it sends "ToAttack" when the predicted
 * miss is within targetSize, or "ToRight" when the direction is positive and the player is nearer
 * than 8. Beyond aim range, a non-positive direction with the player past eyeRange sends "ToLeft".
 */
using Common.FSM;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class MoveAction : FSMAction
{
	private Enemy m_Vehicle;

	private float m_Direction;

	public MoveAction(FSMState owner) : base(owner)
	{
	}

	public void Init(Enemy vehicle,float direction)
	{
		m_Vehicle = vehicle;
		m_Direction = direction;
	}

	public override void OnEnter()
	{
		m_Vehicle.SetSpeed(m_Vehicle.motorSpeed * m_Direction);
	}

	public override void OnUpdate()
	{
		var player = Singleton<GameManager>.Instance.player;
		var distance = Vector2.Distance(m_Vehicle.transform.position, player.transform.position);
		if (distance < m_Vehicle.aimSettings.max) {
            
			var direction = -m_Vehicle.cannon.right;

			var aimDirection = new Vector2 (direction.x, direction.y);
			var sendVelocity = aimDirection * m_Vehicle.bulletData.speed;

			float hitDistance = m_Vehicle.PredictTrajectory (m_Vehicle.bulletPos.position, sendVelocity);

			if (Mathf.Abs (hitDistance) < m_Vehicle.targetSize) {
				GetOwner ().SendEvent ("ToAttack");
			} else if (IsMovingLeft () && distance < 8) {
				GetOwner ().SendEvent ("ToRight");
			}
		} else if (!IsMovingLeft () && distance > m_Vehicle.eyeRange) {
			GetOwner ().SendEvent ("ToLeft");
		}
	}

	/// <summary>
	/// A positive direction counts as moving left here, and the events above rely on that.
	/// </summary>
	bool IsMovingLeft()
	{
		return m_Direction > 0;
	}
}
