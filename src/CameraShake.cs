/*
 * Shakes its own transform around its resting local position. Shake and ShakeShort set a strength
 * and a duration; Update jitters the position and z rotation while time remains and then restores
 * the rest pose. It freezes while timeScale is 0.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    private Transform tCon;
    private float shakeAmount = 0f;
    private float shakeAmountS = 0f;
    public float maxShakeAmount = 0.7f;
    private Vector3 shakingPos;

    public SpriteRenderer FlashFX;

    public void Shake()
    {
        // With the default 0.7, this shakes at strength 1.4 for 0.3 s, decaying 2 per second to
        // about 0.8 at the end.
        shakeAmountS = maxShakeAmount * 2;
        shakeAmount = 0.3f;
    }

    void OnEnable()
    {
        // This captures the rest pose; Awake runs before OnEnable, so tCon is already set.
        shakingPos = tCon.localPosition;
    }

    void Update()
    {
        if(Time.timeScale == 0)
        {
            return;
        }

        if (shakeAmount > 0)
        {
            tCon.localPosition = shakingPos + Random.insideUnitSphere * shakeAmountS;

            Vector3 valueVector = Vector3.zero;
            // The z tilt is a random value between 0 and the current strength, in degrees.
            valueVector.z =  Random.value * shakeAmountS;

            tCon.localEulerAngles = valueVector;

            shakeAmount -= Time.deltaTime;
            shakeAmountS -= Time.deltaTime * 2;
        }
        else
        {
            shakeAmount = 0.0f;
            tCon.localPosition = shakingPos;
            tCon.localEulerAngles = Vector3.zero;
        }
    }

    public void ShakeShort()
    {
        // With the default 0.7, this gives strength 0.35 for 0.15 s, ending near 0.05.
        shakeAmountS = maxShakeAmount / 2;
        shakeAmount = 0.15f;
    }
    private void Awake()
    {
        tCon = (Transform)GetComponent(typeof(Transform));
    }
}
