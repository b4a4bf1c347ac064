/*
 * Answers every seat callback with nothing except updateOperator, which on each call sets the
 * object's rotation outright from the operator camera's yaw. Position is never written here,
 * OnSerializeOperable writes nothing and returns false, and allowExit always returns true.
 */
using System;
using UnityEngine;

// A fixed turret: it never moves, and its operator turns it to where they look. The seat callbacks of IOperable.
[Serializable]
public class StationaryController : MonoBehaviour, IOperable
{
	public virtual void OnInitialize() { }
	public virtual void OnActivate(OperableController o) { }
	public virtual void OnDeactivate() { }
	public virtual void OnDestruct(Vector3 velocity) { }
	public virtual void OnEnter(OperableSeat seat, bool isMine) { }
	public virtual void OnExit(OperableSeat seat, bool isMine, bool driverBail) { }
	public virtual void OnOperatorGUI(OperableSeat seat, bool isCameraPrimaryPosition) { }
	public virtual void fixedUpdateOperator(OperableSeat seat, bool isPrimaryCamera, Vector3 targetPoint, bool isAutoPilot) { }

	public virtual void updateOperator(OperableSeat seat, bool isPrimaryCamera, Vector3 targetPoint, bool isAutoPilot)
	{
		// Pitch and roll are zeroed and the angle is applied with no smoothing, so the turret
		// snaps to the camera's heading; for example, a camera yaw of 135 gives a rotation of (0,
		// 135, 0).
		transform.rotation = Quaternion.Euler(0f, seat.playerController.getCameraRotationY(), 0f);
	}

	public virtual void updateNetworkOperator(OperableSeat seat, Vector3 targetPosition, Quaternion targetRotation, Vector3 velocity, bool isCameraPrimaryPosition, Vector3 targetPoint) { }
	public virtual bool OnSerializeOperable(OperableController o, OperableSeat seat, BitSerializer stream, GameNetworkMessageInfo info, bool slowSync, int deltaID) { return false; }
	public virtual bool allowExit(OperableSeat seat) { return true; }
	public virtual void updateStats(OperableData data) { }
	public virtual void OnVisibleChanged(bool visible) { }
	public virtual void OnVisibleUpdate() { }
}
