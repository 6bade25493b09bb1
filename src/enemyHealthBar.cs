using UnityEngine;

/// <summary>
/// The health bar over an enemy; GameManager only turns it on. Drawing it is the renderer's.
/// </summary>
public class enemyHealthBar : MonoBehaviour
{
}
