/*
 * Draws a flickering lightning bolt with a LineRenderer in local space. A coroutine redraws the
 * bolt every maxLifeTime seconds as a randomly bowed curve along local z out to shootDistance, and
 * after every few redraws it turns the object to a new random heading. The wait object is built
 * once in Awake, so later changes to maxLifeTime have no effect.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class LightningEffect : MonoBehaviour 
{
    #region Variables
    public float maxLifeTime = 0.3f;
    public float shootDistance = 2.0f;

    /// <summary>
    /// Number of lightning segments to render per update.
    /// </summary>
    public int NumberOfSegments = 9;
    /// <summary>
    /// Randomize direction
    /// </summary>
    public float Randomness = 0.01f;
    /// <summary>
    /// Randomize lightning
    /// </summary>
    public float Radius = 10f;

    /// <summary>
    /// Lightning start color
    /// </summary>
    public Color StartColor = Color.white;
    /// <summary>
    /// Lightning end color
    /// </summary>
    public Color EndColor = Color.white;

    private int counter;
    private int maxCounter;
    private LineRenderer lr;

    float hitDistance;
    Vector3 endPoint;

    private WaitForSeconds rotateWait;
    private WaitForSeconds updateWait;
    #endregion

    #region Methods
    private void Awake()
    {
        lr = GetComponent<LineRenderer>();
        lr.useWorldSpace = false;
        lr.startColor = StartColor;
        lr.endColor = EndColor;

        updateWait = new WaitForSeconds(maxLifeTime);
        counter = 0;
        maxCounter = 3;
    }
    private void OnEnable()
    {
        StopAllCoroutines();
        StartCoroutine(UpdateLightning());
    }
    private void OnDisable()
    {
        StopAllCoroutines();
    }
    private void RotateLightning()
    {
        // Tilts 25 to 45 degrees about local x and spins to any heading about y; the points are in
        // local space, so the whole bolt turns with the object.
        transform.localEulerAngles = new Vector3(Random.Range(25.0f, 45.0f), Random.Range(0.0f, 360.0f), 0.0f);
    }
    IEnumerator UpdateLightning()
    {
        while (true)
        {
            RenderLightning(shootDistance);
            counter++;
            if (counter > maxCounter)
            {
                RotateLightning();
                counter = 0;
                // The integer Random.Range excludes its upper bound, so the next turn comes after
                // 4 to 7 redraws, because counter must exceed 3 to 6; the first turn comes after
                // 4.
                maxCounter = Random.Range(3, 7);
            }
            yield return updateWait;
        }
    }
    private void RenderLightning(float dist)
    {        
        lr.positionCount = NumberOfSegments;
        Vector2 a = Random.insideUnitCircle * Radius;
        for (int i = 1; i < NumberOfSegments - 1; i++)
        {
            float p = i * dist / (NumberOfSegments - 1);
            // Each axis follows a parabola that is zero at p = 0 and p = dist and peaks at p =
            // dist/2 with a value of a times dist/8; with dist 2 and a.x 10, the middle point sits
            // 2.5 units off axis before the jitter of up to Randomness is added.
            float x = -a.x * p * p / (2 * dist) + p * a.x / 2;
            float y = -a.y * p * p / (2 * dist) + p * a.y / 2;
            lr.SetPosition(i, new Vector3(x + Random.Range(Randomness, -Randomness), y + Random.Range(Randomness, -Randomness), p));
        }
        lr.SetPosition(NumberOfSegments - 1, new Vector3(0.0f, 0.0f, dist));
    }
    #endregion
}
