/*
 * Bobs the object in local space: a phase advancing hoverSpeed radians per second gives a sine
 * target height of up to hoverDiap, and each frame a deltaTime-sized lerp eases the position
 * toward it, so the motion lags the sine while local x and z stay unchanged.
 */
using UnityEngine;

public class LocalHover : MonoBehaviour 
{
    #region Variables
    public float hoverSpeed = 1f;    
    public float hoverDiap = 0.5f;

    private float currentLerpTime;
    private float offset;
    private float targetOffset;
    private Vector3 targetPosition;
    #endregion
    #region Methods
    void OnEnable()
    {
        currentLerpTime = 0;
    }
    void Update()
    {
        currentLerpTime += Time.deltaTime*hoverSpeed;
        if (currentLerpTime > Mathf.PI * 2f)
        {
            currentLerpTime = 0f;
        }
        float yOffset = Mathf.Sin(currentLerpTime) * hoverDiap;
        targetPosition = new Vector3(transform.localPosition.x, yOffset, transform.localPosition.z);
        transform.localPosition = Vector3.Lerp(transform.localPosition, targetPosition, Time.deltaTime);
    }
    #endregion
}
