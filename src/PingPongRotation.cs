/*
 * Rocks a transform's rotation back and forth between two sets of Euler angles with an eased
 * motion, waiting waitTime at each end. It starts from fromRotation each time it is enabled.
 */
using UnityEngine;
using System.Collections;

public class PingPongRotation : MonoBehaviour
{
    public bool useLocal;
    public bool useUnscaledTime;
    public Vector3 fromRotation;
    public Vector3 toRotation;
    public float rotationTime = 1f;
    public float waitTime = 1;

    private LTDescr _dc;
    private LTDescr _rot;

    void OnEnable()
    {
        if (useLocal)
        {
            transform.localRotation = Quaternion.Euler(fromRotation);
        }
        else
        {
            transform.rotation = Quaternion.Euler(fromRotation);
        }

        StartCoroutine(PingPong());
    }

    IEnumerator PingPong()
    {
        while (true)
        {
            yield return StartCoroutine(DoFromTo(fromRotation, toRotation));
            yield return useUnscaledTime ? (object)new WaitForSecondsRealtime(waitTime) : new WaitForSeconds(waitTime);
            yield return StartCoroutine(DoFromTo(toRotation, fromRotation));
            yield return useUnscaledTime ? (object)new WaitForSecondsRealtime(waitTime) : new WaitForSeconds(waitTime);
        }
    }

    IEnumerator DoFromTo(Vector3 from, Vector3 to)
    {
        float cumTime = 0.0f;
        // to becomes the angle difference from from; the eased values are Euler angles, turned
        // into a quaternion only after easing.
        to = to - from;
        while (cumTime <= rotationTime)
        {
            float t = cumTime / rotationTime;
            Vector3 euler = MathUtils.EaseInOutSine(from, to, t);
            Quaternion rot = Quaternion.Euler(euler);

            if (useLocal)
            {
                transform.localRotation = rot;
            }
            else
            {
                transform.rotation = rot;
            }

            // Elapsed time grows after the yield, so the first frame uses t 0 and the loop ends
            // once cumTime passes rotationTime.
            yield return new WaitForEndOfFrame();

            if (useUnscaledTime)
            {
                cumTime += Time.unscaledDeltaTime;
            }
            else
            {
                cumTime += Time.deltaTime;
            }
        }
    }
}
