using UnityEngine;

/// <summary>
/// Base of the scene scripts.
/// </summary>
public class PBase : MonoBehaviour
{
}
