/*
 * Logs the reaction force and torque of a 2D joint on this object when the joint breaks.
 */
using UnityEngine;

public class DetectBreakJoint : MonoBehaviour
{
    void OnJointBreak2D(Joint2D brokenJoint)
    {
        Debug.Log("The broken joint exerted a reaction force of " + brokenJoint.reactionForce);
        Debug.Log("The broken joint exerted a reaction torque of " + brokenJoint.reactionTorque);
    }
}
