/*
 * Contract for an object operated through seats. It has lifecycle hooks for initialization,
 * activation, deactivation and destruction, and per-seat enter and exit hooks that carry an
 * ownership flag. Per-frame and fixed-step control methods serve a local operator, while a network
 * update takes a remote one's position, rotation and velocity. Bit-stream serialization returns a
 * bool whose meaning is left to each implementer.
 */
using UnityEngine;


public interface IOperable  {
    void OnInitialize();
    void OnActivate(OperableController o);
    void OnDeactivate();
    void OnDestruct(Vector3 velocity);
    void OnEnter(OperableSeat seat, bool isMine);
    void OnExit(OperableSeat seat, bool isMine, bool driverBail);
    void OnOperatorGUI(OperableSeat seat, bool isCameraPrimaryPosition);
    void fixedUpdateOperator(OperableSeat seat, bool isPrimaryCamera, Vector3 targetPoint, bool isAutoPilot);
    void updateOperator(OperableSeat seat, bool isPrimaryCamera, Vector3 targetPoint, bool isAutoPilot);
    void updateNetworkOperator(OperableSeat seat, Vector3 targetPosition, Quaternion targetRotation, Vector3 velocity, bool isCameraPrimaryPosition, Vector3 targetPoint);
    bool OnSerializeOperable(OperableController o, OperableSeat seat, BitSerializer stream, GameNetworkMessageInfo info, bool slowSync, int deltaID);
    bool allowExit(OperableSeat seat);
    void updateStats(OperableData data);
    void OnVisibleChanged(bool visible);
    void OnVisibleUpdate();
}
