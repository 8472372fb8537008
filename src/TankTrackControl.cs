/*
 * Scrolls a track material's texture horizontally in proportion to Speed so the tracks appear to
 * move. Renderer.material gives this renderer its own material instance, so other objects sharing
 * the material are not changed.
 */
using UnityEngine;
using System.Collections;

public class TankTrackControl : MonoBehaviour {
    public float speedCoeff = -1;
    public Renderer rend;
    Material mat;
    float speed;
    float textureOffset;
    float textureOffsetNext;
    float startVolume;

    void Start() {
        mat = rend.material;
        StartCoroutine(RotateTracksCor());
    }

    public float Speed {
        get {
            return speed;
        }
        set {
            speed = value;
        }
    }

    IEnumerator RotateTracksCor() {
        while(true) {
            // At zero speed the offset stays where it is.
            if (speed != 0) {
                if (textureOffsetNext < -1000f)
                    textureOffsetNext = 0;
                // The target is one full step of speed*speedCoeff ahead, and Lerp by deltaTime
                // moves only that fraction of it. The offset therefore advances about
                // speed*speedCoeff*deltaTime per frame.
                textureOffsetNext = textureOffset + speed * speedCoeff;
                textureOffset = Mathf.Lerp(textureOffset, textureOffsetNext, Time.deltaTime);
                mat.mainTextureOffset = new Vector2(textureOffset, 0);
            }
            yield return null;
        }
    }
}
