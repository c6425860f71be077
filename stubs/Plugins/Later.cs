// Part of the service stand-ins: a store or sign-in service answers a moment later, in game time, as a real one does.
using System;
using System.Collections;
using UnityEngine;

static class Later
{
    class Runner : MonoBehaviour { }

    static Runner _runner;

    public static void Run(float seconds, Action action)
    {
        if (_runner == null)
            _runner = new GameObject("[Services]").AddComponent<Runner>();
        _runner.StartCoroutine(_Wait(seconds, action));
    }

    static IEnumerator _Wait(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }
}
