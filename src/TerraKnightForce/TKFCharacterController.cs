/*
 * Declares an empty MonoBehaviour in the TerraKnightForce namespace.
 */
using UnityEngine;


namespace TerraKnightForce
{
    public class TKFCharacterController : MonoBehaviour
    {

    }
}
