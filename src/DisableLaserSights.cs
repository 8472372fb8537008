/*
 * Holds a LineRenderer field and exposes DisableLS, whose body is empty, so calling it has no
 * effect.
 */
using UnityEngine;

public class DisableLaserSights : MonoBehaviour
{
    private LineRenderer lr;

    public void DisableLS()
    {

    }
}
