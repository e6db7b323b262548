/*
 * Wraps a float-yielding coroutine so that it stops early once any of one, two or three given
 * GameObjects is destroyed or inactive in the hierarchy. The object checks come before MoveNext,
 * so the wrapped coroutine is never advanced after the cancel.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public static class MECExtensionMethods
{
	public static IEnumerator<float> CancelWith(this IEnumerator<float> coroutine, GameObject gameObject)
        {
            // A GameObject tests false once it has been destroyed, so that test must come first;
            // activeInHierarchy would throw on a destroyed object.
            while (gameObject && gameObject.activeInHierarchy && coroutine.MoveNext())
            yield return coroutine.Current;
	}

	public static IEnumerator<float> CancelWith(this IEnumerator<float> coroutine, GameObject gameObject1, GameObject gameObject2)
        {
            while (gameObject1 && gameObject1.activeInHierarchy && gameObject2 && gameObject2.activeInHierarchy && coroutine.MoveNext())
            yield return coroutine.Current;
	}

	public static IEnumerator<float> CancelWith(this IEnumerator<float> coroutine, GameObject gameObject1, GameObject gameObject2, GameObject gameObject3)
        {
            while (gameObject1 && gameObject1.activeInHierarchy && gameObject2 && gameObject2.activeInHierarchy && gameObject3 && gameObject3.activeInHierarchy && coroutine.MoveNext())
            yield return coroutine.Current;
	}
}
