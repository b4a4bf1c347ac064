using System;
using UnityEngine;

// A helicopter: it turns on the spot toward where its pilot looks, and while Run Forward is held flies that way,
// climbing or diving with the view; else it hovers. heloBody's roll drives the HUD's gyro horizon. The seat
// callbacks of IOperable.
[Serializable]
public class HelicopterController : MonoBehaviour, IOperable
{
	public Transform heloBody;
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
		if (InputMapper.GetKey("Run Forward"))
			transform.position += Quaternion.Euler(seat.playerController.getCameraRotationX(), transform.eulerAngles.y, 0f) * Vector3.forward * (stats.maxSpeed * Time.deltaTime);
	}

	public virtual void updateOperator(OperableSeat seat, bool isPrimaryCamera, Vector3 targetPoint, bool isAutoPilot)
	{
		transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(0f, seat.playerController.getCameraRotationY(), 0f), stats.turnSpeed * Time.deltaTime);
	}

	public virtual void updateNetworkOperator(OperableSeat seat, Vector3 targetPosition, Quaternion targetRotation, Vector3 velocity, bool isCameraPrimaryPosition, Vector3 targetPoint) { }
	public virtual bool OnSerializeOperable(OperableController o, OperableSeat seat, BitSerializer stream, GameNetworkMessageInfo info, bool slowSync, int deltaID) { return false; }
	public virtual bool allowExit(OperableSeat seat) { return true; }
	public virtual void updateStats(OperableData data) { stats = data; }
	public virtual void OnVisibleChanged(bool visible) { }
	public virtual void OnVisibleUpdate() { }
}
