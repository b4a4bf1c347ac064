/*
 * Moves the jet through the operable callbacks. updateStats stores the OperableData that both
 * operator updates read, so it must run before them, since stats is not serialized and starts out
 * null. Steps passed to fixedUpdateOperator move the jet, and frames passed to updateOperator turn
 * it.
 */
using System;
using UnityEngine;

// A jet: while its pilot is in, it flies forward at full speed, turning and climbing toward where the pilot looks.
// aircraftBody's roll drives the HUD's gyro horizon. The seat callbacks of IOperable.
[Serializable]
public class AircraftController : MonoBehaviour, IOperable
{
	public Transform aircraftBody;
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
		// The distance is maxSpeed times Time.deltaTime along the nose. For example, a maxSpeed of
		// 50 over a 0.02 s step moves it 1 unit.
		transform.position += transform.forward * (stats.maxSpeed * Time.deltaTime);
	}

	public virtual void updateOperator(OperableSeat seat, bool isPrimaryCamera, Vector3 targetPoint, bool isAutoPilot)
	{
		Quaternion view = Quaternion.Euler(seat.playerController.getCameraRotationX(), seat.playerController.getCameraRotationY(), 0f);
		// RotateTowards turns at most turnSpeed degrees per second toward the pilot's view, with
		// no roll, and never overshoots. For example, a turnSpeed of 90 at 60 frames a second
		// turns it 1.5 degrees a frame.
		transform.rotation = Quaternion.RotateTowards(transform.rotation, view, stats.turnSpeed * Time.deltaTime);
	}

	public virtual void updateNetworkOperator(OperableSeat seat, Vector3 targetPosition, Quaternion targetRotation, Vector3 velocity, bool isCameraPrimaryPosition, Vector3 targetPoint) { }
	/// <summary>
	/// Writes nothing and returns false for every stream.
	/// </summary>
	public virtual bool OnSerializeOperable(OperableController o, OperableSeat seat, BitSerializer stream, GameNetworkMessageInfo info, bool slowSync, int deltaID) { return false; }
	public virtual bool allowExit(OperableSeat seat) { return true; }
	public virtual void updateStats(OperableData data) { stats = data; }
	public virtual void OnVisibleChanged(bool visible) { }
	public virtual void OnVisibleUpdate() { }
}
