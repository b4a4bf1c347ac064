/*
 * Moves the object directly through its transform in fixedUpdateOperator, turning toward the
 * operator camera's yaw at up to turnSpeed degrees per second and advancing along its facing at
 * maxSpeed. Both rates come from the OperableData that updateStats stores, so updateStats has to
 * run before the first step with the key held.
 */
using System;
using UnityEngine;

// A ground vehicle: while its driver holds Run Forward it drives forward, turning toward where the driver looks.
// The seat callbacks of IOperable.
[Serializable]
public class VehicleController : MonoBehaviour, IOperable
{
	[NonSerialized]
	public OperableData stats;

	public virtual void OnInitialize() { }
	public virtual void OnActivate(OperableController o) { }
	public virtual void OnDeactivate() { }
	public virtual void OnDestruct(Vector3 velocity) { }
	public virtual void OnEnter(OperableSeat seat, bool isMine) { }
	public virtual void OnExit(OperableSeat seat, bool isMine, bool driverBail) { }
	public virtual void OnOperatorGUI(OperableSeat seat, bool isCameraPrimaryPosition) { }

	public virtual void fixedUpdateOperator(OperableSeat seat, bool isPrimaryCamera, Vector3 targetPoint, bool isAutoPilot)
	{
		// With the key up nothing moves: there is no braking, reversing or coasting.
		if (!InputMapper.GetKey("Run Forward")) return;
		// For example, a turnSpeed of 90 and a deltaTime of 0.02 s allow a turn of at most 1.8
		// degrees in this step.
		transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(0f, seat.playerController.getCameraRotationY(), 0f), stats.turnSpeed * Time.deltaTime);
		// Moves along the forward direction just turned, so this step's turn already steers it; a
		// maxSpeed of 10 over 0.02 s adds 0.2 m.
		transform.position += transform.forward * (stats.maxSpeed * Time.deltaTime);
	}

	public virtual void updateOperator(OperableSeat seat, bool isPrimaryCamera, Vector3 targetPoint, bool isAutoPilot) { }
	public virtual void updateNetworkOperator(OperableSeat seat, Vector3 targetPosition, Quaternion targetRotation, Vector3 velocity, bool isCameraPrimaryPosition, Vector3 targetPoint) { }
	public virtual bool OnSerializeOperable(OperableController o, OperableSeat seat, BitSerializer stream, GameNetworkMessageInfo info, bool slowSync, int deltaID) { return false; }
	public virtual bool allowExit(OperableSeat seat) { return true; }
	public virtual void updateStats(OperableData data) { stats = data; }
	public virtual void OnVisibleChanged(bool visible) { }
	public virtual void OnVisibleUpdate() { }
}
