/*
 * Declares a component with private speed and shaking-flag fields and no methods.
 */
using UnityEngine;

public class ShakeEffet : MonoBehaviour
{
    private float speed;
    private bool isShaking;
}
