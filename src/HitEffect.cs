using System.Collections;
using UnityEngine;

/// <summary>
/// A pooled effect (explosion, fire, frost, healing, hack) that plays for maxLifeTime and then goes
/// back to its pool. With a shake force above 0 it shakes the camera when it starts, weaker the
/// farther away it is.
/// </summary>
public class HitEffect : MonoBehaviour
{
    public delegate void ExplosionCameraShake(Vector3 shakeEpicenter, float shakePowerCoeff);
    public static event ExplosionCameraShake OnExplosionCameraShake;

    public float maxLifeTime = 2f;
    public float cameraShakeForce;

    protected bool componentsFound;
    private Coroutine shootCor;

    private void OnEnable()
    {
        if (!componentsFound)
        {
            FindComponents();
        }
        if (cameraShakeForce > 0 && OnExplosionCameraShake != null)
        {
            OnExplosionCameraShake(transform.position, cameraShakeForce);
        }
        shootCor = StartCoroutine(Shoot());
    }

    /// <summary>
    /// Starts the effect's lifetime again, for an effect that is hit again while it plays.
    /// </summary>
    public void Recharge()
    {
        if (!isActiveAndEnabled)
        {
            return;
        }
        if (shootCor != null)
        {
            StopCoroutine(shootCor);
        }
        shootCor = StartCoroutine(Shoot());
    }

    protected virtual IEnumerator Shoot()
    {
        float lifetime = 0f;
        while (lifetime < maxLifeTime)
        {
            lifetime += Time.deltaTime;
            yield return null;
        }
        gameObject.Recycle();
    }

    protected virtual void FindComponents()
    {
        componentsFound = true;
    }
}
