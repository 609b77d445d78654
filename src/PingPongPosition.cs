/*
 * Moves a transform back and forth between two positions with an eased motion, pausing waitTime at
 * each end. It runs forever when started from OnEnable, or for one round trip through DoOnce.
 */
using System.Collections;
using UnityEngine;

public class PingPongPosition : MonoBehaviour
{
    public bool useLocal;
    /// <summary>
    /// Unscaled time keeps the motion and the waits running while Time.timeScale is 0.
    /// </summary>
    public bool useUnscaledTime;
    public Vector3 fromPosition;
    public Vector3 toPosition;
    public bool activeAtStart = true;
    public float moveTime = 1f;
    public float waitTime = 1;
    
    
    public void DoOnce()
    {
        StartCoroutine(PingPongOnce());
    }

    IEnumerator PingPongOnce()
    {
        yield return StartCoroutine(DoFromTo(fromPosition, toPosition));
        yield return useUnscaledTime ? (object)new WaitForSecondsRealtime(waitTime) : new WaitForSeconds(waitTime);
        yield return StartCoroutine(DoFromTo(toPosition, fromPosition));
        yield return useUnscaledTime ? (object)new WaitForSecondsRealtime(waitTime) : new WaitForSeconds(waitTime);
    }

    void OnEnable()
    {
        if (useLocal)
        {
            // Snaps to the start point on every enable, so each loop begins from fromPosition.
            transform.localPosition = fromPosition;
        }
        else
        {
            transform.position = fromPosition;
        }
        
        if(activeAtStart)
            StartCoroutine(PingPong());
    }

    IEnumerator PingPong()
    {
        while (true)
        {
            yield return StartCoroutine(DoFromTo(fromPosition, toPosition));
            yield return useUnscaledTime ? (object)new WaitForSecondsRealtime(waitTime) : new WaitForSeconds(waitTime);
            yield return StartCoroutine(DoFromTo(toPosition, fromPosition));
            yield return useUnscaledTime ? (object)new WaitForSecondsRealtime(waitTime) : new WaitForSeconds(waitTime);
        }
    }

    IEnumerator DoFromTo(Vector3 from, Vector3 to)
    {
        float cumTime = 0.0f;
        // to becomes the offset from from, and that offset is what EaseInOutSine receives.
        to = to - from;
        while (cumTime <= moveTime)
        {
            // Time is added after each yield, so the first frame uses t 0; e.g. moveTime 2 and
            // cumTime 0.5 give t 0.25.
            float t = cumTime / moveTime;

            Vector3 pos = MathUtils.EaseInOutSine(from, to, t);

            if (useLocal)
            {
                transform.localPosition = pos;
            }
            else
            {
                transform.position = pos;
            }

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
