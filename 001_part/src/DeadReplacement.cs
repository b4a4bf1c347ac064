using System;
using UnityEngine;

// The ragdoll that replaces a dead player's body.
[Serializable]
public class DeadReplacement : MonoBehaviour
{
}
